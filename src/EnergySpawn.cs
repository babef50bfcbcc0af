/*
 * Keeps up to mEnergyNum energy pickups in a rectangle centred on this object, using one countdown
 * slot for each pickup not on the field. Each frame, slots that would pass mSpawnTime spawn a
 * pickup at a random local point and are removed, while the other slots add the frame time. PickUp
 * destroys the pickup and adds a fresh slot at 0, so a replacement appears about mSpawnTime
 * seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

/** 能量道具生成器 */
public class EnergySpawn : MonoBehaviour {

    public float mWidth;
    public float mHeight;

	/** 场上道具数量 */
    public int mEnergyNum;
	/** 道具重生时间 */
    public float mSpawnTime;
    
    bool mIsFirstInit = true;
    List<float> mSpawnList = new List<float>();
    
    void Awake() {
    }
    
	/** 可视化友好工具辅助 */
    void OnDrawGizmos() {

        Color preColor = Gizmos.color;
        Gizmos.color = Color.blue;

        // Outlines the same centred mWidth by mHeight area that pickups spawn in, passed through
        // this object's transform.
        Vector3 up_left = transform.TransformPoint(new Vector3(-mWidth / 2, -mHeight / 2, 0));
        Vector3 up_right = transform.TransformPoint(new Vector3(mWidth / 2, -mHeight / 2, 0));
        Vector3 down_left = transform.TransformPoint(new Vector3(mWidth / 2, mHeight / 2, 0));
        Vector3 down_right = transform.TransformPoint(new Vector3(-mWidth / 2, mHeight / 2, 0));

        Gizmos.DrawLine(up_left, up_right);
        Gizmos.DrawLine(up_right, down_left);
        Gizmos.DrawLine(down_left, down_right);
        Gizmos.DrawLine(down_right, up_left);

        Gizmos.color = preColor;
    }

    void Update() {
        
        // This runs once. Every slot starts at mSpawnTime, so the first frame spawns the full
        // count.
        if (mIsFirstInit) {
            for (int i = 0; i < mEnergyNum; i++) {
                mSpawnList.Add(mSpawnTime);
            }
            mIsFirstInit = false;
        }

        List<float> spawnList = new List<float>();
        for (int i = 0; i < mSpawnList.Count; i++) {
            // For example, with mSpawnTime 5, a slot at 4.98 and delta 0.033 gives 5.013, which is
            // over 5, so it spawns this frame without adding the time.
            if (mSpawnList[i] + Time.deltaTime > mSpawnTime) {
                spawnList.Add(mSpawnList[i]);
            } 
            else {
                mSpawnList[i] += Time.deltaTime;
            }
        }

        for (int i = 0; i < spawnList.Count; i++) {

            GameObject energySmall = ResourceMgr.LoadScenePrefab("energy_small");
            GameObject energyGo = GameObject.Instantiate(energySmall);
            float random_x = Random.Range(-mWidth / 2, mWidth / 2);
            float random_y = Random.Range(-mHeight / 2, mHeight / 2);
            // The local position is set before SetParent with worldPositionStays false, so the
            // random point ends up relative to this spawner.
            energyGo.transform.localPosition = new Vector3(random_x, random_y, 0f);
            energyGo.name = string.Format("energy({0}, {1})", random_x, random_y);
            energyGo.transform.SetParent(transform, false);
            EnergyGameObject energy = energyGo.GetComponent<EnergyGameObject>();
            energy.Init(CsvEnergy.GetCsvData(1), this);

            // Slots are removed by value. Slots with equal values are interchangeable, so removing
            // the first match is enough.
            mSpawnList.Remove(spawnList[i]);
        }
    }

	/** 道具被拾取 */
    public void PickUp(EnergyGameObject energyGo) {
        Destroy(energyGo.gameObject);
        // A slot starting at 0 brings a replacement after about mSpawnTime seconds.
        mSpawnList.Add(0);
    }
}
