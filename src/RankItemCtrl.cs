/*
 * One leaderboard row: ranks up to 3 show a medal sprite named rank_ followed by the number,
 * higher ranks show the number as text, and the name and score are tinted with the given colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankItemCtrl : MonoBehaviour
{
    public GameObject mGoImgRank;
    public GameObject mGoTxtRank;

    public Text mTxtRank;
    public Text mTxtName;
    public Text mTxtScore;

    public Image mRankImg;

    public void SetVal(int rank, string name, int score, string color)
    {
        mGoImgRank.SetActive(false);
        mGoTxtRank.SetActive(false);

        // Ranks of 0 or below also take the sprite branch.
        if (rank <= 3)
        {
            mGoImgRank.SetActive(true);

            string spriteName = string.Format("rank_{0}", rank);

            Sprite spr = ResourceMgr.LoadRankImg(spriteName);
            mRankImg.sprite = spr;
        }
        else
        {
            mGoTxtRank.SetActive(true);
            mTxtRank.text = rank.ToString();
        }

        mTxtName.text = Game.ColorFormat(name, color);
        mTxtScore.text = Game.ColorFormat(score.ToString(), color);
    }
}
