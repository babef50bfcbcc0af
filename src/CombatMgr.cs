/*
 * Runs a battle as a singleton that is driven each frame while registered with Deamon. Init must
 * run before Start: it registers the manager and builds the lists and the name pool. Start loads
 * the scene tile and creates one actor per battle-actor row, each with a rank entry and an initial
 * invulnerability. Each Drive then advances living actors, resolves collisions, collects energy
 * and spawns queued relives. End kills all actors, stops their death coroutines, clears state and
 * unregisters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CombatMgr : Singleton<CombatMgr>,IDrivedAction
{
	public bool mIsInCombat;
	public System.Action<ActorSword> mOnAddSword;
	public System.Action<ActorSword> mOnRemoveSword;
	public int mSceneId;
	public string mMyName;
	public ActorSword mActorSword;
	public SceneEditor mScene;
	public List<ActorSword> mActorSwords = new List<ActorSword>();
	public List<ReliveActorData> mReliveList;
	public List<RankPlayer> mRankPlayers;
	private List<string> mAllNames;
	/// <summary>
	/// For each actor, the opponents it was already touching at the last check, so the bump sound
	/// plays once per contact rather than every frame.
	/// </summary>
	private Dictionary<ActorSword, List<ActorSword>> mLastCollideDict;
	public int mReliveTimes;

	public void Init()
	{
		Singleton<Deamon>.instance.RegisterAsDrivedAction(this);
		mReliveList = new List<ReliveActorData>();
		mRankPlayers = new List<RankPlayer>();
		mAllNames = Singleton<LanguageMgr>.instance.GetAllNames();
		mActorSwords.Clear();
		mLastCollideDict = new Dictionary<ActorSword, List<ActorSword>>();
		mReliveTimes = 0;
	}

	/// <summary>
	/// The pending flag is simply the inverse of mIsInCombat.
	/// </summary>
	public bool IsPending()
	{
		return !mIsInCombat;
	}

	public void Drive(float elapseSec)
	{
		// Dead actors can remain listed until removed, but they are not driven.
		for(int i = 0; i < mActorSwords.Count; i++)
		{
			if(mActorSwords[i].IsAlive)
			{
				mActorSwords[i].Drive(elapseSec);
			}
		}

		CollisionCheck();
		PickUp();
		DriveRelive(elapseSec);
	}
		
	public void Start()
	{
		Singleton<SoundMgr>.instance.PlayAudio("start", false, true);
		mIsInCombat = true;
		CsvScene csvScene = CsvScene.GetCsvData(mSceneId);
		if(csvScene != null)
		{
			GameObject prefab = ResourceMgr.LoadSceneTile(csvScene.ground_name);
			GameObject go = GameObject.Instantiate(prefab);
			go.name = csvScene.ground_name;
			go.transform.position = Vector3.zero;
			mScene = go.GetComponent<SceneEditor>();
			mScene.Init();
		}

		List<CsvBattleActor> allActors = CsvBattleActor.GetAllActors();
		for(int i = 0; i < allActors.Count; i++)
		{
			CsvBattleActor act = allActors[i];
			// Names are taken by row index, so mAllNames needs at least as many entries as there
			// are actor rows.
			ActorSword actorSword = CreateActor(act, mAllNames[i]);
			RankPlayer rankPlayer = new RankPlayer(act.id, 0, mAllNames[i]);
			if(act.is_me)
			{
				rankPlayer.mName = mMyName;
			}
			mRankPlayers.Add(rankPlayer);

			float unbeatableTime;
			// The player and the other actors get separate invulnerability durations from the
			// general table.
			if(act.is_me)
			{
				unbeatableTime = CsvGeneral.GetFloat((int)GeneralKey.CodePlayerUnBeatableTime);
			}
			else
			{
				unbeatableTime = CsvGeneral.GetFloat((int)GeneralKey.CodeOtherUnBatableTime);
			}


			StatusUnBeatable statusBeat = new StatusUnBeatable(actorSword, unbeatableTime); 
			actorSword.AddStatus(statusBeat);
		}
	}

	public void End()
	{
		mIsInCombat = false;
		mOnAddSword = null;
		mOnRemoveSword = null;
		// Die runs with mIsInCombat already false, so no new death sequence starts, and any death
		// sequence already running is stopped by its name key.
		for(int i = 0; i < mActorSwords.Count; i++)
		{
			mActorSwords[i].Die(string.Empty);
			Coroutine.StopCoroutine(string.Format("Co_Die_{0}", mActorSwords[i].mName));
		}
		mActorSwords.Clear();
		mReliveList.Clear();
		// The name pool is cleared here, so Init must run again before another Start.
		mAllNames.Clear();
		mLastCollideDict.Clear();
		Singleton<Deamon>.instance.UnRegisterAsDrivedAction(this);
	}

	/// <summary>
	/// Returns a new list of living, non-invulnerable actors from other teams, which callers may
	/// change freely.
	/// </summary>
	public List<ActorSword> GetEnemys(int teamId)
	{
		List<ActorSword> swords = new List<ActorSword>();
		swords.AddRange(mActorSwords);
		swords.RemoveAll((e) => 
			{
				if(!e.IsAlive || e.mTeamId == teamId || e.IsUnBeatable())
				{
					return true;
				}
				return false;
			});

		return swords;
	}

	/// <summary>
	/// Only an actor that is still listed is removed and reported, so a repeated call does nothing.
	/// </summary>
	public void RemoveSword(ActorSword actorSword)
	{
		if(mActorSwords.IndexOf(actorSword) != -1)
		{
			mActorSwords.Remove(actorSword);
			if(mOnRemoveSword != null)
			{
				mOnRemoveSword(actorSword);
			}
		}
	}

	/// <summary>
	/// Keeps at most one pending relive per battle-actor row; a duplicate is logged and ignored.
	/// </summary>
	public void ReliveActor(ReliveActorData reliveActorData)
	{
		for(int i = 0; i < mReliveList.Count; i++)
		{
			if(mReliveList[i].mCsvBattleActor == reliveActorData.mCsvBattleActor)
			{
				LogMgr.Log(ClientLogType.Error, "已经在复活列表中, name = {0}", reliveActorData.mCsvBattleActor.name);
				return;
			}
		}
		mReliveList.Add(reliveActorData);
	}

	/// <summary>
	/// Each unordered pair is checked once, skipping dead, invulnerable and same-team actors. On
	/// contact, a sped-up actor kills one that is not sped up; if both or neither are sped up they
	/// only bump. Example: A is sped up and touches B at normal speed, so A's kill count rises and
	/// B dies.
	/// </summary>
	public void CollisionCheck()
	{
		for(int i = 0; i < mActorSwords.Count; i++)
		{
			ActorSword me = mActorSwords[i];

			// The entry is added before the alive check so that the lookups below always find it.
			if(!mLastCollideDict.ContainsKey(me))
			{
				mLastCollideDict.Add(me, new List<ActorSword>());
			}

			if(!me.IsAlive || me.IsUnBeatable())
			{
				continue;
			}
			for(int j = i + 1; j < mActorSwords.Count; j++)
			{
				if(!me.IsAlive)
				{
					break;
				}
				ActorSword you = mActorSwords[j];
				if(!you.IsAlive || you.IsUnBeatable())
				{
					continue;
				}
				if(you.mTeamId == me.mTeamId)
				{
					continue;
				}

				if(me.IsTouching(you))
				{
					if(me.IsInSpeedUp && !you.IsInSpeedUp)
					{
						me.Kill();
						you.Die(me.mName);
					}
					else if(!me.IsInSpeedUp && you.IsInSpeedUp)
					{
						you.Kill();
						me.Die(you.mName);
						break;
					}
					else
					{
						Vector2 myPos = me.GetLocalPosition();
						// The sound plays only when the spot is visible and the pair was not
						// already touching.
						if(Singleton<CombatMgr>.instance.mScene.IsInViewPort(myPos) && mLastCollideDict[me].IndexOf(you) == -1){
							me.PlayCollisionAudio();
						}
						if(mLastCollideDict[me].IndexOf(you) == -1)
						{
							mLastCollideDict[me].Add(you);
						}
					}
				}
				else
				{
					// Clearing the pair on separation lets the next contact play the sound again.
					if(mLastCollideDict[me].IndexOf(you) != -1)
					{
						mLastCollideDict[me].Remove(you);
					}
				}
			}
		}
	}

	/// <summary>
	/// Coarse test first: an actor is near a spawn when it is within half the spawn's diagonal plus
	/// its pick_up_radius. Example: a 6 by 8 spawn has a half-diagonal of 5, so with radius 1 it is
	/// skipped beyond distance 6.
	/// </summary>
	public void PickUp()
	{
		for(int i = 0; i < mActorSwords.Count; i++)
		{
			ActorSword actor = mActorSwords[i];
			if(!actor.IsAlive)
				continue;
			List<EnergySpawn> spawns = mScene.mEnergySpawns;
			for(int j = 0; j < spawns.Count; j++)
			{
				EnergySpawn spawn = spawns[j];
				float dis = Vector3.Distance(actor.GetLocalPosition(), spawn.transform.localPosition);
				float halfDia = Mathf.Sqrt(spawn.mWidth * spawn.mWidth + spawn.mHeight * spawn.mHeight) / 2;
				float actorRadius = actor.mBindRobot.pick_up_radius;
				if(dis > halfDia + actorRadius)
				{
					continue;
				}
				PickUpInSpawn(actor, spawn);
			}
		}
	}

	private void PickUpInSpawn(ActorSword actor, EnergySpawn spawn)
	{
		Vector3 actorPos = actor.GetLocalPosition();
		// Each child closer than pick_up_radius adds its energy, and PickUp is called afterwards
		// on the collected children.
		List<int> pickUpedCubeIndexes = new List<int>();
		for(int i = 0, iMax = spawn.transform.childCount; i < iMax; i++)
		{
			GameObject go = spawn.transform.GetChild(i).gameObject;
			float dis = Vector3.Distance(actorPos, go.transform.position);
			if(dis < actor.mBindRobot.pick_up_radius)
			{
				EnergyGameObject energyGo = go.GetComponent<EnergyGameObject>();
				actor.mEnergy.Add(energyGo.mBindEnergy.add_energy);
				pickUpedCubeIndexes.Add(i);
			}
		}
		for(int i = 0; i < pickUpedCubeIndexes.Count; i++)
		{
			GameObject go = spawn.transform.GetChild(pickUpedCubeIndexes[i]).gameObject;
			EnergyGameObject energyGo = go.GetComponent<EnergyGameObject>();
			energyGo.PickUp();
		}
	}

	/// <summary>
	/// Counts down every queued relive and collects the finished ones first, so mReliveList is not
	/// changed while it is iterated. Each finished entry is recreated with its saved name and
	/// kills, given the player's invulnerability time. Example: a 3.0 wait with 0.5 per frame
	/// finishes on the sixth frame.
	/// </summary>
	private void DriveRelive(float elapseTime)
	{
		List<ReliveActorData> reliveList = new List<ReliveActorData>();
		for(int i = 0, iMax = mReliveList.Count; i < iMax; i++)
		{
			mReliveList[i].mWaitTime -= elapseTime;
			if(mReliveList[i].mWaitTime <= 0.0f)
			{
				reliveList.Add(mReliveList[i]);
			}
		}

		for(int i = 0; i < reliveList.Count; i++)
		{
			mReliveList.Remove(reliveList[i]);
			CsvBattleActor csvBattleActor = reliveList[i].mCsvBattleActor;
			ActorSword actorSword = CreateActor(csvBattleActor, reliveList[i].mName);
			actorSword.mKillNum = reliveList[i].mScore;

			Vector2 pos = Singleton<CombatMgr>.instance.mScene.RandomPosInScene();
			// This also moves the player's actor, which CreateActor leaves in place.
			actorSword.LocalMoveTo(pos);

			StatusUnBeatable statusBeat = new StatusUnBeatable(actorSword, CsvGeneral.GetFloat((int)GeneralKey.CodePlayerUnBeatableTime)); 
			actorSword.AddStatus(statusBeat);
		}

		reliveList.Clear();
	}

	/// <summary>
	/// The player's actor is stored in mActorSword and named mMyName, ignoring the passed name, and
	/// keeps its position. Other actors are named, placed at random, and start their tactics after
	/// mOnAddSword fires.
	/// </summary>
	private ActorSword CreateActor(CsvBattleActor csvBattleActor, string name)
	{
		ActorSword actorSword = new ActorSword(csvBattleActor);
		actorSword.mTeamId = csvBattleActor.team_id;
		if(csvBattleActor.is_me)
		{
			mActorSword = actorSword;
			mActorSword.SetName(mMyName);
		}
		else
		{
			actorSword.SetName(name);
			Vector2 pos = Singleton<CombatMgr>.instance.mScene.RandomPosInScene();
			actorSword.LocalMoveTo(pos);
		}
		mActorSwords.Add(actorSword);
		if(mOnAddSword != null)
		{
			mOnAddSword(actorSword);
		}
		if(!csvBattleActor.is_me)
		{
			actorSword.StartTactics();
		}
		return actorSword;
	}

	/// <summary>
	/// Linear search by table id; returns null when no entry matches.
	/// </summary>
	public RankPlayer GetRankPlayer(int id)
	{
		for(int i = 0; i < mRankPlayers.Count; i++)
		{
			if(mRankPlayers[i].mPlayerId == id)
			{
				return mRankPlayers[i];
			}
		}
		return null;
	}
}
