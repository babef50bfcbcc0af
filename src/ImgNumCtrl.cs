/*
 * Shows a non-negative integer as digit images. It hides every slot, then fills from slot 0 upward
 * starting with the lowest digit, taking each sprite from the kill-number or countdown set
 * according to mNumType.
 */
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

        int index = 0;
        // A do-while loop, so 0 still shows one digit; 205 fills slot 0 with 5, slot 1 with 0 and
        // slot 2 with 2. There must be at least as many slots as digits.
        do
        {
            int digit = num % 10;
            num /= 10;

            Sprite spr;
            if (mNumType == NumType.White)
            {
                spr = ResourceMgr.LoadKillNum(digit.ToString());
            }
            else
            {
                spr = ResourceMgr.LoadCountDownNum(digit.ToString());
            }

            mImgNums[index].gameObject.SetActive(true);
            mImgNums[index].sprite = spr;

            ++index;

        } while (num != 0);
    }
}
