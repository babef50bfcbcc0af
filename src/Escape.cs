/*
 * Decides whether an escaping actor keeps fleeing or returns to wandering, based on the distance
 * to the nearest enemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class Escape
{
	/// <summary>
	/// Unlike Attack.Next this does not wait for the tactic to end: while an enemy is within
	/// alert_radius, a fresh TacticsEscape replaces the current one on every heartbeat.
	/// </summary>
	public static void Next(ActorSword actorSword)
	{
		if(!typeof(TacticsEscape).IsInstanceOfType(actorSword.mCurTactics))
		{
			LogMgr.Log(ClientLogType.Error, "当前策略不是escape, {0}", actorSword.mCurTactics.ToString());
			return;
		}

		List<ActorSword> enemys = Singleton<CombatMgr>.instance.GetEnemys(actorSword.mTeamId);
		if(enemys.Count == 0)
		{
			Wander.DoWander(actorSword);
			return;
		}
		Vector2 myPos = actorSword.GetLocalPosition();
		float minDis = float.MaxValue;
		for(int i = 0; i < enemys.Count; i++)
		{
			float dis = Vector3.Distance(myPos, enemys[i].GetLocalPosition());
			if(dis < minDis)
			{
				minDis = dis;
			}
		}
		if(minDis < actorSword.mBindRobot.alert_radius)
		{
			DoEscape(actorSword);
		}
		else
		{
			Wander.DoWander(actorSword);
		}
	}

	/// <summary>
	/// Replaces the current tactic without ending the old one.
	/// </summary>
	public static void DoEscape(ActorSword actorSword)
	{
		TacticsEscape tacticsEscape = new TacticsEscape(actorSword);
		actorSword.mCurTactics = tacticsEscape;
	}
}
