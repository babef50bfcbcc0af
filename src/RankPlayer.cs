/*
 * Plain record of one leaderboard entry: player id, score and name.
 */
using UnityEngine;

/** 排行榜玩家的数据接口 */
public class RankPlayer {

    public int mPlayerId;
    public int mScore;
    public string mName;

    public RankPlayer(int playerId, int score, string name){
        mPlayerId = playerId;
        mScore = score;
        mName = name;
    }
}
