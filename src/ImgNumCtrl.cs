using UnityEngine;
using UnityEngine.UI;

public class ImgNumCtrl : MonoBehaviour
{
    public enum NumType : int
    {
        White = 0,

        Black = 1
    }

    public Image[] mImgNums;
    public NumType mNumType;

    public void SetNum(int num)
    {
        for (int i = 0; i < mImgNums.Length; ++i)
        {
            mImgNums[i].gameObject.SetActive(false);
        }

        int i1 = 0;
        do
        {
            int i = num % 10;
            num /= 10;

            Sprite spr;
            if (mNumType == NumType.White)
            {
                spr = ResourceMgr.LoadKillNum(i.ToString());
            }
            else
            {
                spr = ResourceMgr.LoadCountDownNum(i.ToString());
            }

            mImgNums[i1].gameObject.SetActive(true);
            mImgNums[i1].sprite = spr;

            ++i1;

        } while (num != 0);
    }
}
