/*
 * Leaderboard refreshed at most every 0.5 s. It copies CombatMgr's rank players, sorts them by
 * score from highest to lowest and fills rows up to the number of row slots. It then finds the
 * local player's entry by matching its bound battle actor id and shows it in mMyRank. The viewer
 * count is the number of sword actors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankPanelCtrl : MonoBehaviour
{
    public RankItemCtrl[] mRankItems;
    public RankItemCtrl mMyRank;
    public Text mTxtViewNum;

    private const float REFRESH_TIME = 0.5f;
    /// <summary>
    /// Starts above REFRESH_TIME so the first Update refreshes at once.
    /// </summary>
    private float mTimer = 1;

    void Update()
    {
        mTimer += Time.deltaTime;

        if (mTimer > REFRESH_TIME)
        {
            mTimer = 0;

            List<RankPlayer> players = new List<RankPlayer>();
            // Sorting a copy leaves the order of CombatMgr's list untouched.
            players.AddRange(Singleton<CombatMgr>.instance.mRankPlayers);

            // List.Sort is not stable, so players with equal scores may swap places between
            // refreshes.
            players.Sort((RankPlayer r1, RankPlayer r2) =>
            {
                if (r1.mScore > r2.mScore)
                {
                    return -1;
                }
                else if (r1.mScore == r2.mScore)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            });

            // Row slots beyond the player count are not cleared and keep their previous values.
            int len = Mathf.Min(mRankItems.Length, players.Count);
            for (int i = 0; i < len; ++i)
            {
                CsvBattleActor csvData = CsvBattleActor.GetCsvData(players[i].mPlayerId);
                mRankItems[i].SetVal(i + 1, players[i].mName, players[i].mScore, csvData.rank_color);
            }

            RankPlayer myRank = null;
            int nRank = -1;
            // 检查是否在榜上
            for (int i = 0; i < players.Count; ++i)
            {
                if (players[i].mPlayerId == Singleton<CombatMgr>.instance.mActorSword.mBindBattleActor.id)
                {
                    myRank = players[i];
                    nRank = i + 1;
                    break;
                }
            }

            // If the local player is not in the list, mMyRank keeps its previous contents.
            if (myRank != null)
            {
                CsvBattleActor myCsvData = CsvBattleActor.GetCsvData(myRank.mPlayerId);
                mMyRank.SetVal(nRank, myRank.mName, myRank.mScore, myCsvData.rank_color);
            }
            mTxtViewNum.text = "观战人数: " + Singleton<CombatMgr>.instance.mActorSwords.Count.ToString();
        }
    }
}
