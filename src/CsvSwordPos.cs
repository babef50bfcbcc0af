/*
 * Holds each sword slot's position, rotation and resource name, looked up by sword_index in
 * CsvFileMgr.mSwordPos. Unlike the other tables, a missing index is logged as an error before null
 * is returned. GetAllSword fills a cache on first call and returns that same list every time.
 */
using System.Collections.Generic;
using UnityEngine;
/** [描述] 一个Csv类必要的字段和方法: 
	1.字段需要跟Csv表中第一行的主键一致
    2.static GetCsvData(id)方法 */
public class CsvSwordPos : CsvFile {

    public int sword_index;		
    public Vector3 position;
    public Vector3 rotation;
    public string resource_name;

    private static List<CsvSwordPos> mAllSwords = null;

    public static CsvSwordPos GetCsvData(int index) {

        if (CsvFileMgr.mSwordPos.ContainsKey(index)) {
            return CsvFileMgr.mSwordPos[index];
        }
        LogMgr.Log(ClientLogType.Error, "CsvFileMgr.mSword 不包含key = {0}", index);
        return null;
    }
	
    /** 获取表中所有剑的配置*/
    public static List<CsvSwordPos> GetAllSword() {
        if (mAllSwords == null) {
            mAllSwords = new List<CsvSwordPos>();
            foreach (KeyValuePair<int, CsvSwordPos> kv in CsvFileMgr.mSwordPos) {
                mAllSwords.Add(kv.Value);
            }
        }
        return mAllSwords;
    }
}
