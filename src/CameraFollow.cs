/*
 * Each frame while the player is alive, moves this object to the player's x and y, keeping its own
 * z, and places the sound manager's audio source at that x and y with z 0.
 */
using UnityEngine;

/** 相机跟随玩家 */
public class CameraFollow : MonoBehaviour {
	
	private Transform mCacheTrans;
	private ActorSword mPlayer; 
	
	void Awake() {
		mCacheTrans = transform;
	}

	void Update () {
		mPlayer = Singleton<CombatMgr>.instance.mActorSword;
		if (mPlayer != null && mCacheTrans != null && mPlayer.IsAlive) {		
			Vector3 pos = mPlayer.GetWorldPosition();
			pos.z = mCacheTrans.position.z;
			mCacheTrans.position = pos;
			
			pos.z = 0f;
			Singleton<SoundMgr>.instance.mAudioSource.transform.localPosition = pos;
		}
	}
}
