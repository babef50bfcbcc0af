/*
 * Escape tactic that, on each call, moves its actor straight away from the nearest enemy and
 * speeds up when energy allows. It ends only when its actor dies; until then Escape.Next decides
 * whether to replace it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticsEscape : Tactics
{
	public TacticsEscape(ActorSword actorSword)
	{
		mActor = actorSword;
	}

	public override void DoTactics(float elapseSec)
	{
		if(!mActor.IsAlive)
		{
			IsEnd = true;
			return;
		}
		List<ActorSword> enemys = Singleton<CombatMgr>.instance.GetEnemys(mActor.mTeamId);
		Vector2 myPos = mActor.GetLocalPosition();
		// Sorts enemies nearest first; dead ones would sort last with maximal distance.
		enemys.Sort((s1, s2) => 
			{
				float d1;
				if(s1.IsAlive)
				{
					d1 = Vector3.Distance(s1.GetLocalPosition(), myPos);
				}
				else
				{
					d1 = float.MaxValue;
				}
				float d2;
				if(s2.IsAlive)
				{
					d2 = Vector3.Distance(s2.GetLocalPosition(), myPos);
				}
				else
				{
					d2 = float.MaxValue;
				}

				if(d1 > d2)
				{
					return 1;
				}
				else if(d1 == d2)
				{
					return 0;
				}
				else
				{
					return -1;
				}
				
			});
		Vector2 escapeDirection = FindEscapeDirection(enemys);
		mActor.AddMove(escapeDirection);
		// Clearing mWillSpeed lets a running Co_SpeedUp stop after its next wait.
		if(mActor.mEnergy.Val >= CsvGeneral.GetInt((int)GeneralKey.CodeSpeedUpCost))
		{
			mActor.mWillSpeed = true;
			mActor.SetSpeedUp(true);
		}
		else
		{
			mActor.mWillSpeed = false;
		}
	}

	/// <summary>
	/// With no enemies the actor keeps its facing; otherwise it heads straight away from the
	/// nearest enemy. Example: at (0,0) with the enemy at (3,4), the direction is (-0.6,-0.8).
	/// </summary>
	private Vector2 FindEscapeDirection(List<ActorSword> enemys)
	{
		if(enemys.Count == 0)
		{
			return mActor.GetFaceDiretion().normalized;
		}
		Vector2 direction = mActor.GetLocalPosition() - enemys[0].GetLocalPosition();
		return direction.normalized;
	}

}
