/*
 * Experience attribute that tracks a level and the experience within it. Each level's cap is that
 * level's CsvExp coefficient times sword 1's energy, and Add carries any overflow into the next
 * level.
 */
using UnityEngine;

/** 经验属性 */
public class AttribExp : Attrib {

    public int mMaxLevel;
    public int mLevel;
    
    public AttribExp() : base(){
        mMaxLevel = CsvExp.GetMaxLevel();
        mLevel = 1;
        Set(0);
    }

	/** 增加经验 */
    public override void Add(int addVal) {
        int expMax = GetExpMax();
        // Only one level-up can happen per call, e.g. with cap 50, Val 40 plus 100 gives the next
        // level with Val 90, even if 90 exceeds the new cap.
        if (Val + addVal >= expMax) {
            int level = mLevel + 1;
            if (CsvExp.GetCsvData(level) != null) {
                mLevel = level;
                int newVal = (Val + addVal) - expMax;
                Set(newVal);
            } else {
                // At the last level in CsvExp, the value is held at the cap.
                Set(expMax);
            }
        } else {
            base.Add(addVal);
        }
    }

	/** 减少经验 */
    public override void Sub(int subVal) {
        // The value never goes below 0.
        if (Val - subVal <= 0) {
            Set(0);
        } else {
            base.Sub(subVal);
        }
    }

	/** 直接设置经验值 */
    public override void Set(int val) {
        base.Set(val);
    }

	/** 获取当前所在等级的经验上限 */
    public int GetExpMax() {
        CsvExp csvExp = CsvExp.GetCsvData(mLevel);
        if (csvExp == null) {
            LogMgr.Log(ClientLogType.Error, "csvExp is null, level = {0}", mLevel);
            return 1;
        }
        CsvSword csvSword = CsvSword.GetCsvData(1);
        if (csvSword == null) {
            LogMgr.Log(ClientLogType.Error, "csvSword is null, level = {0}", 1);
            return 1;
        }
        // For example, a coefficient of 3 with sword energy 10 gives a cap of 30. A missing row
        // logs an error and gives 1.
        return csvExp.exp_coefficent * csvSword.energy;
    }

    /** 是否是最高等级的经验 */
    public bool IsTopLevel() {
        return mLevel == mMaxLevel;
    }

    /** 经验条满了没有 */
    public bool IsExpFull() {
        int expMax = GetExpMax();
        if (Val == expMax) {
            return true;
        }
        return false;
    }
}
