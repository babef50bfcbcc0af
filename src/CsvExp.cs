/*
 * Row type for the level table, keyed by level, with a lookup and a maximum-level scan.
 */
using UnityEngine;
public class CsvExp : CsvFile {
    public int level;					// 等级
    public int exp_coefficent;			// 血腥指数系数
    public int blood_fix;				// 特效修正

	// 通过等级索引配置数据
	public static CsvExp GetCsvData(int level) {
        if (CsvFileMgr.mExps.ContainsKey(level)) {
            return CsvFileMgr.mExps[level];
        }

        return null;
    }

	// 获得最大等级
	public static int GetMaxLevel() {
        // Starts at 0, so an empty table returns 0.
        int maxLevel = 0;
        foreach(CsvExp exp in CsvFileMgr.mExps.Values) {
            if (exp.level > maxLevel) {
                maxLevel = exp.level;
            }
        }
        return maxLevel;
    }
}
