/*
 * Attack tactic that, on each call, steers its actor toward the target while sped up.
 */
using UnityEngine;

public class TacticsAttack : Tactics
{
	private ActorSword mTarget;

	public TacticsAttack(ActorSword me, ActorSword target)
	{
		mTarget = target;
		mActor = me;
	}

	/// <summary>
	/// Ends and clears mWillSpeed when either side is dead or energy is below one speed-up tick.
	/// Otherwise it requests speed-up and moves along the unnormalized vector to the target;
	/// mWillSpeed keeps Co_SpeedUp running.
	/// </summary>
	public override void DoTactics(float elapseSec)
	{
		if(!mActor.IsAlive || !mTarget.IsAlive)
		{
			mActor.mWillSpeed = false;
			IsEnd = true;
			return;
		}
		if(mActor.mEnergy.Val < CsvGeneral.GetInt((int)GeneralKey.CodeSpeedUpCost))
		{
			mActor.mWillSpeed = false;
			IsEnd = true;
			return;
		}
		mActor.SetSpeedUp(true);
		mActor.mWillSpeed = true;
		Vector2 direction = mTarget.GetLocalPosition() - mActor.GetLocalPosition();
		mActor.AddMove(direction);
	}
}
