/*
 * Energy attribute that starts full and is held between 0 and mMaxVal.
 */
using UnityEngine;

/** 能量属性 */
public class AttribEnergy : Attrib {

    public int mMaxVal;

    public AttribEnergy(int maxEnergy) {
        mMaxVal = maxEnergy;
        Set(maxEnergy);
    }

    /** 能量是否满足减少属性的条件 */
    public bool CanSub(int subVal) {
        // A cost larger than Val is refused entirely and leaves Val unchanged.
        if (Val >= subVal) {
            return true;
        } else {
            return false;
        }
    }

    /** 能量是否满足增加属性的条件 */
    public bool CanAdd(int addVal) {
        // CanAdd ignores addVal and only checks for room, then Add clamps the result, e.g. with
        // max 100, Val 95 plus 20 gives 100.
        if (Val < mMaxVal) {
            return true;
        } else {
            return false;
        }
    }

    public override void Add(int addVal) {
        if (CanAdd(addVal)) {
            int temp = Mathf.Min(Val + addVal, mMaxVal);
            Set(temp);
        }
    }

    public override void Sub(int subVal) {
        if (CanSub(subVal)) {
            int temp = Mathf.Max(Val - subVal, 0);
            Set(temp);
        }
    }
}
