/*
 * Looks up ground and decoration names by scene id in CsvFileMgr.mScenes. It also caches the list
 * of every scene id on first request.
 */
using System.Collections.Generic;

/** 场景对应的实体类 */
public class CsvScene : CsvFile {

	public int scene_id;
	public string ground_name;
	public string decorate_name;

	private static List<int> mAllSceneIds = null;

	/** 根据id获取实体类对象 */
	public static CsvScene GetCsvData(int id) {
		if (CsvFileMgr.mScenes.ContainsKey(id)) {
			return CsvFileMgr.mScenes[id];
		}
		return null;
	}

	/** 获取想用列表中所有的场景id */
	public static List<int> GetAllSceneIds() {
		if (mAllSceneIds == null) {
			mAllSceneIds = new List<int>();
			foreach (KeyValuePair<int, CsvScene> kv in CsvFileMgr.mScenes) {
				mAllSceneIds.Add(kv.Key);
			}
		}
		// The cached list itself is returned, so a caller who changes it changes what later
		// callers get.
		return mAllSceneIds;
	}
}
