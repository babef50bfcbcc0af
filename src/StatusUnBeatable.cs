/*
 * Invulnerability status that, once started, adds an alpha-changing action to its actor and tracks
 * elapsed time; ending it stops that action and restores full opacity.
 */
using UnityEngine;

public class StatusUnBeatable : Status
{
	private ActorSword mActorSword;
	private ActionChangeAlpha mActionChangeAlpha;
	public float mElapseTime;

	public StatusUnBeatable(ActorSword actorSword, float lastTime): base(lastTime)
	{
		mActorSword = actorSword;
	}

	public override void Start()
	{
		base.Start();
		// ActorSword.SetSpeedUp reads mElapseTime and requires at least 1 second of protection
		// before a speed-up may cancel it.
		mElapseTime = 0.0f;

		mActionChangeAlpha = new ActionChangeAlpha(0.8f, 0.2f, 0.8f);
		mActorSword.AddAction(mActionChangeAlpha);
	}

	public override void Drive(float elapseTime)
	{
		base.Drive(elapseTime);
		mElapseTime += elapseTime;
	}

	public override void End()
	{
		// When the status is ended before its first Drive, no alpha action exists yet, so only the
		// flag is set.
		if(IsStart)
		{
			mActionChangeAlpha.End();
			mActorSword.SetAlpha(1.0f);
		}

		base.End();
	}
}
