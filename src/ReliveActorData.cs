/*
 * Plain record of what is needed to revive an actor: battle config, score, wait time, name and 2D
 * position.
 */
using UnityEngine;

/** 复活角色的数据接口 */
public class ReliveActorData {
    public CsvBattleActor mCsvBattleActor;
    public int mScore;
    public float mWaitTime;
    public string mName;
    public Vector2 mPos;
    public ReliveActorData(CsvBattleActor csv, int score, float waitTime, string name, Vector2 pos) { 
        mCsvBattleActor = csv;
        mScore = score;
        mWaitTime = waitTime;
        mName = name;
        mPos = pos;
    }
}
