/*
 * Implements a combat actor that combines an energy pool, a movement queue, an AI tactic and a
 * timed speed-up, and is driven each frame by the combat manager. Drive runs the base update, the
 * heartbeat, the current tactic and then Move, and finally recomputes the appearance tier from
 * energy. StartTactics registers a heartbeat whose handler picks the next tactic through the
 * Wander, Attack and Escape helpers. Death records who killed the actor and where. During combat
 * it then plays a death effect and either offers the player a relive window or queues the actor
 * for a timed relive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ActorSword : Actor
{
	public string mName;
	public int mTeamId;
	public AttribEnergy mEnergy;
	public Tactics mCurTactics;
	public bool mWillSpeed;
	public int mKillNum;
	public CsvBattleActor mBindBattleActor;
	public CsvRobot mBindRobot;
	public Move mMove;
	public string mKiller;
	public Vector2 mDiePos;
	public Vector3 mDieAngle;
	public ActorAbility mCurAbility;

	/// <summary>
	/// Energy charged per speed-up tick and the seconds between ticks, read once from the general
	/// table at construction.
	/// </summary>
	private int mSpeedUpCost;
	private float mSpeedUpTime;

	public ActorSword(CsvBattleActor csvBattleActor)
		:base()
	{
		OnCreate(csvBattleActor.prefab_name, ActorType.Role);
		mBindBattleActor = csvBattleActor;
		mBindRobot = CsvRobot.GetCsvData(mBindBattleActor.robot_template);
		mEnergy = new AttribEnergy(mBindRobot.max_energy);
		mKillNum = 0;
		mMove = new Move(this);
		mKiller = string.Empty;
		// The tier is seeded here so that Drive only calls SetAppearance when the tier later
		// changes; it needs mEnergy, so the energy pool must be built first.
		mCurAbility = CalcActorAbility();
		SetAppearance(mCurAbility);

		mSpeedUpCost = CsvGeneral.GetInt((int)GeneralKey.CodeSpeedUpCost);
		mSpeedUpTime = CsvGeneral.GetFloat((int)GeneralKey.CodeSpeedUpTime);
	}

	public void AddMove(Vector2 direction)
	{
		mMove.AddMove(direction);
	}

	public override void SetName(string name)
	{
		mName = name;
		base.SetName(name);
	}

	/// <summary>
	/// Order matters: the tactic queues a direction through AddMove before Move.Drive consumes it
	/// in the same frame, and the tier is checked last so energy gained or spent this frame shows
	/// in the appearance.
	/// </summary>
	public override void Drive(float elapseSec)
	{
		base.Drive(elapseSec);

		if(mHeartbeat != null)
		{
			mHeartbeat.Drive();
		}

		if(mCurTactics != null)
		{
			mCurTactics.DoTactics(elapseSec);
		}

		if(mMove != null)
		{
			mMove.Drive(elapseSec);
		}

		ActorAbility abilityLevel = CalcActorAbility();

		if(abilityLevel != mCurAbility)
		{
			mCurAbility = abilityLevel;
			SetAppearance(mCurAbility);
		}
	}

	/// <summary>
	/// Needs mHeartbeat to be set, and Die sets it to null; each beat calls OnHeartbeat_Tactics at
	/// the interval from the general table.
	/// </summary>
	public void StartTactics()
	{
		mHeartbeat.RegisterHeartbeat(HeartbeatType.Tactics, OnHeartbeat_Tactics);
		mHeartbeat.SetHeartbeatInterval(HeartbeatType.Tactics, CsvGeneral.GetFloat((int)GeneralKey.CodeTacticsTime));
	}

	/// <summary>
	/// Dispatches on the tactic's concrete type. With no tactic the actor starts wandering;
	/// otherwise the matching helper keeps, switches or replaces the tactic. Other Tactics
	/// subclasses fall through unchanged.
	/// </summary>
	private void OnHeartbeat_Tactics()
	{
		if(mCurTactics == null)
		{
			Wander.DoWander(this);
		} 
		else if(typeof(TacticsWander).IsInstanceOfType(mCurTactics)) 
		{
			Wander.Next(this);
		}
		else if(typeof(TacticsAttack).IsInstanceOfType(mCurTactics)) 
		{
			Attack.Next(this);
		}
		else if(typeof(TacticsEscape).IsInstanceOfType(mCurTactics)) 
		{
			Escape.Next(this);
		}
	}

	/// <summary>
	/// Calls made after death are ignored. Position and angle are captured before base.Die, so the
	/// death effect and relive data use the spot where the actor fell. Clearing the heartbeat and
	/// tactic stops further AI work, and the speed-up coroutine is stopped by its name key.
	/// </summary>
	public override void Die(string killer)
	{
		if(!IsAlive)
		{
			return;
		}
		mKiller = killer;
		mDiePos = GetLocalPosition();
		mDieAngle = GetLocalEulerAngles();
		base.Die(killer);
		mHeartbeat = null;
		mCurTactics = null;
		Coroutine.StopCoroutine(string.Format("{0}_SpeedUp", mName));

		// Outside combat, for example when CombatMgr.End kills every actor, no death sequence
		// starts.
		if(Singleton<CombatMgr>.instance.mIsInCombat)
		{
			Coroutine.DispatchService(Co_Die(), null, null, string.Format("Co_Die_{0}", mName));
		}
	}

	/// <summary>
	/// Runs when the player declines to relive. The best kill count in local prefs is raised if
	/// this run beat it, then the battle UI closes, combat ends and the lobby scene loads.
	/// </summary>
	private void OnDie()
	{
		int hisKillNum = LocalPrefab.GetInt(LocalPrefab.Key.HisKillNum.ToString(), 0);
		if(mKillNum > hisKillNum)
		{
			LocalPrefab.SetInt(LocalPrefab.Key.HisKillNum.ToString(), mKillNum);
		}

		UIWindowMgr.CloseWnd<BattleWnd>(false);
		UIWindowMgr.OpenWnd<GameLobbyWnd>(null);
		Singleton<CombatMgr>.instance.End();
		UnityEngine.SceneManagement.SceneManager.LoadScene("gamelobby");
	}

	/// <summary>
	/// Runs when the player accepts a relive: the actor is queued with zero wait and keeps its kill
	/// count, name and death position.
	/// </summary>
	private void OnRelive()
	{
		ReliveActorData data = new ReliveActorData(mBindBattleActor, mKillNum, 0.0f, mName, mDiePos);
		Singleton<CombatMgr>.instance.RemoveSword(this);
		Singleton<CombatMgr>.instance.ReliveActor(data);
	}


	/// <summary>
	/// Spawns the death effect at the stored pose and plays sound only when that spot is visible.
	/// After one second the player's own actor gets the relive window, while any other actor is
	/// removed and queued with its table relive_time.
	/// </summary>
	private IEnumerator Co_Die()
	{
		GameObject diePrefab = ResourceMgr.LoadActor("suijian2");
		GameObject dieGo = GameObject.Instantiate(diePrefab);
		dieGo.transform.localPosition = mDiePos;
		dieGo.transform.localEulerAngles = mDieAngle;
		Animator animator = dieGo.GetComponent<Animator>();
		animator.Play("die");

		if(Singleton<CombatMgr>.instance.mScene.IsInViewPort(mDiePos))
		{
			AudioSource audio = dieGo.GetComponent<AudioSource>();
			audio.clip = ResourceMgr.LoadAudio("die");
			audio.Play();
		}

		yield return new WaitForSeconds(1.0f);
			
		if(Singleton<CombatMgr>.instance.mActorSword == this)
		{
			ReliveWndBiz biz = new ReliveWndBiz(OnDie, OnRelive);
			UIWindowMgr.OpenWnd<ReliveWnd>(biz);
		}
		else
		{
			Singleton<CombatMgr>.instance.RemoveSword(this);
			ReliveActorData data = new ReliveActorData(mBindBattleActor, mKillNum, mBindBattleActor.relive_time, mName, mDiePos);
			Singleton<CombatMgr>.instance.ReliveActor(data);
		}
	}

	/// <summary>
	/// Refused when dead, when turning on with less energy than one tick costs, or when already in
	/// the requested state. Turning on also needs any invulnerability to have run at least 1
	/// second, and then ends it early. Example: a status at 0.4 s elapsed blocks the speed-up; at
	/// 1.2 s the status ends and the speed-up starts.
	/// </summary>
	public override void SetSpeedUp(bool speedUp)
	{
		if(!IsAlive)
		{
			return;
		}
		if(speedUp && mEnergy.Val < mSpeedUpCost)
		{
			return;
		}

		if(IsInSpeedUp == speedUp)
		{
			return;
		}

		if(speedUp)
		{
			StatusUnBeatable status = GetUnBeatableStatus();
			if(status == null || (status != null && status.mElapseTime >= 1.0f))
			{
				EndUnBeatableStatus();
				Coroutine.DispatchService(Co_SpeedUp(), null, null, string.Format("{0}_SpeedUp", mName));
			}
			else
			{
				return;
			}
		}
		else
		{
			Coroutine.StopCoroutine(string.Format("{0}_SpeedUp", mName));
		}

		base.SetSpeedUp(speedUp);
	}

	/// <summary>
	/// Each loop charges one tick. If no move is running or queued, it pushes one along the facing
	/// direction so the actor keeps moving while sped up. It exits through SetSpeedUp(false) when
	/// energy runs short, or when mWillSpeed was cleared during the wait.
	/// </summary>
	private IEnumerator Co_SpeedUp()
	{
		if(Singleton<CombatMgr>.instance.mScene.IsInViewPort(GetLocalPosition()))
		{
			PlaySpeedUpAudio();
		}
		while(true)
		{
			if(mEnergy.CanSub(mSpeedUpCost))
			{
				mEnergy.Sub(mSpeedUpCost);

				if(mMove.mMove == null || (mMove.mMove.IsEnd && !mMove.mWillMove))
				{
					AddMove(GetFaceDiretion().normalized);
				}
			}
			else
			{
				SetSpeedUp(false);
				break;
			}

			yield return new WaitForSeconds(mSpeedUpTime);

			if(!mWillSpeed)
			{
				SetSpeedUp(false);
				break;
			}
		}
	}

	/// <summary>
	/// Mirrors the new kill count into this actor's rank entry as its score, matched by table id.
	/// </summary>
	public void Kill()
	{
		mKillNum++;
		RankPlayer rankPlayer = Singleton<CombatMgr>.instance.GetRankPlayer(mBindBattleActor.id);
		rankPlayer.mScore = mKillNum;
	}

	public bool IsUnBeatable()
	{
		for(int i = 0; i < mStatus.Count; i++)
		{
			Status status = mStatus[i];
			if(typeof(StatusUnBeatable).IsInstanceOfType(status))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Ends every unbeatable status in the list, not just the first one.
	/// </summary>
	public void EndUnBeatableStatus()
	{
		if(IsUnBeatable())
		{
			for(int i = 0; i < mStatus.Count; i++)
			{
				Status status = mStatus[i];
				if(typeof(StatusUnBeatable).IsInstanceOfType(status))
				{
					status.End();
				}
			}
		}
	}

	/// <summary>
	/// Unlike Co_Die, this uses the actor's live pose rather than the stored death pose.
	/// </summary>
	public void PlayDie(string name)
	{
		GameObject prefab = ResourceMgr.LoadActor(name);
		GameObject go = GameObject.Instantiate(prefab);
		go.transform.localPosition = GetLocalPosition();
		go.transform.localEulerAngles = GetLocalEulerAngles();
		Animator animator = go.GetComponent<Animator>();
		animator.Play("die");
	}

	public StatusUnBeatable GetUnBeatableStatus()
	{
		if(IsUnBeatable())
		{
			for(int i = 0; i < mStatus.Count; i++)
			{
				if(typeof(StatusUnBeatable).IsInstanceOfType(mStatus[i]))
				{
					return mStatus[i] as StatusUnBeatable;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Thresholds are tested in ascending order and the first one at or above the energy wins.
	/// Energy above the Strong threshold falls back to the initial Weak. Example with thresholds
	/// 100/200/300/400: 150 gives Normal, 400 gives Strong and 450 gives Weak.
	/// </summary>
	public ActorAbility CalcActorAbility()
	{
		ActorAbility ability = ActorAbility.Weak;

		if(mEnergy.Val <= CsvGeneral.GetInt((int)GeneralKey.CodeActorWeak))
		{
			ability = ActorAbility.Weak;
		}
		else if(mEnergy.Val <= CsvGeneral.GetInt((int)GeneralKey.CodeActorNormal))
		{
			ability = ActorAbility.Normal;
		}
		else if(mEnergy.Val <= CsvGeneral.GetInt((int)GeneralKey.CodeActorMedium))
		{
			ability = ActorAbility.Medium;
		}
		else if(mEnergy.Val <= CsvGeneral.GetInt((int)GeneralKey.CodeActorStrong))
		{
			ability = ActorAbility.Strong;
		}

		return ability;
	}
}

/// <summary>
/// Holds one pending direction and at most one running move action; a later AddMove overwrites a
/// direction that has not been used yet.
/// </summary>
public class Move
{
	private ActorSword mBindActor;
	public ActionSwordMove mMove;
	public bool mWillMove;
	private Vector2 mDirection;

	public Move(ActorSword actorSword)
	{
		mBindActor = actorSword;
	}

	public void AddMove(Vector2 direction)
	{
		mWillMove = true;
		mDirection = direction;
	}

	public void StopMove()
	{
		mWillMove = false;
	}

	/// <summary>
	/// A new action starts only after the current one has ended, and it is driven in the frame it
	/// is created. While an action runs, a queued direction waits.
	/// </summary>
	public void Drive(float elapseSec)
	{
		if(mMove == null || mMove.IsEnd)
		{
			if(mWillMove)
			{
				mMove = new ActionSwordMove(mDirection);
				mWillMove = false;
				mMove.DriveAction(mBindActor, elapseSec);
			}
		}
		else
		{
			mMove.DriveAction(mBindActor, elapseSec);
		}
	}
}
