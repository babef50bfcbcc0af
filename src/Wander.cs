/*
 * Chooses the next tactic for a wandering actor and creates wander tactics with random directions.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wander
{
	/// <summary>
	/// On each heartbeat it finds the nearest living enemy. Within alert_radius the actor attacks
	/// with energy above 100 and escapes otherwise; beyond that radius it keeps wandering. Example:
	/// nearest enemy 5 away, radius 8, energy 80 gives escape.
	/// </summary>
	public static void Next(ActorSword actorSword)
	{
		if(!typeof(TacticsWander).IsInstanceOfType(actorSword.mCurTactics))
		{
			LogMgr.Log(ClientLogType.Error, "当前不是wander, {0}", actorSword.mCurTactics.ToString());
			return;
		}

		List<ActorSword> enemys = Singleton<CombatMgr>.instance.GetEnemys(actorSword.mTeamId);
		if(enemys.Count == 0)
		{
			DoWander(actorSword);
			return;
		}
		Vector2 myPos = actorSword.GetLocalPosition();
		float minDis = float.MaxValue;
		ActorSword minSword = null;
		for(int i = 0; i < enemys.Count; i++)
		{
			if(!enemys[i].IsAlive)
			{
				continue;
			}
			float dis = Vector3.Distance(myPos, enemys[i].GetLocalPosition());
			if(dis < minDis)
			{
				minDis = dis;
				minSword = enemys[i];
			}
		}
		if(minDis < actorSword.mBindRobot.alert_radius)
		{
			if(actorSword.mEnergy.Val > 100)
			{
				Attack.DoAttack(actorSword, minSword);
			}
			else
			{
				Escape.DoEscape(actorSword);
			}
		}
		else
		{
			DoWander(actorSword);
		}
	}

	/// <summary>
	/// An unfinished wander is kept, so its direction persists across heartbeats. Otherwise a
	/// random unit direction replaces whatever tactic was current.
	/// </summary>
	public static void DoWander(ActorSword actorSword)
	{
		if(typeof(TacticsWander).IsInstanceOfType(actorSword.mCurTactics) && !actorSword.mCurTactics.IsEnd)
		{
			return;
		}
		Vector2 direction = UnityEngine.Random.insideUnitCircle.normalized;
		TacticsWander tacticsWander = new TacticsWander(direction, actorSword);
		actorSword.mCurTactics = tacticsWander;
	}
}
