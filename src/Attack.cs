/*
 * Chooses what an attacking actor does next: once its attack tactic ends, the actor attacks the
 * nearest enemy, escapes or wanders.
 */
using UnityEngine;
using System.Collections.Generic;

public class Attack
{
	/// <summary>
	/// An unfinished attack is left running. Within alert_radius the actor attacks only with energy
	/// above 100 and escapes otherwise; beyond that radius, or with no enemies, it wanders.
	/// </summary>
	public static void Next(ActorSword actorSword)
	{
		if(!typeof(TacticsAttack).IsInstanceOfType(actorSword.mCurTactics))
		{
			LogMgr.Log(ClientLogType.Error, "当前策略不是attack, {0}", actorSword.mCurTactics.ToString());
			return;
		}

		TacticsAttack attack = actorSword.mCurTactics as TacticsAttack;
		if(!attack.IsEnd)
		{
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
		ActorSword minSword = null;
		for(int i = 0; i < enemys.Count; i++)
		{
		    float dis = Vector3.Distance(new Vector3(myPos.x, myPos.y, 0), enemys[i].GetLocalPosition());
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
				DoAttack(actorSword, minSword);
			}
			else
			{
				Escape.DoEscape(actorSword);
			}
		}
		else
		{
			Wander.DoWander(actorSword);
		}
	}

	/// <summary>
	/// Replaces the current tactic outright; the old one is dropped without being ended.
	/// </summary>
	public static void DoAttack(ActorSword actorSword, ActorSword target)
	{
		TacticsAttack attack = new TacticsAttack(actorSword, target);
		actorSword.mCurTactics = attack;
	}
}
