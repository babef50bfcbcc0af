/*
 * Returns the Chinese nickname table as a freshly shuffled list. On first call the names in
 * CsvFileMgr.mNickNameCNs are copied into a cache, and each call then shuffles a new copy, so
 * callers can change their list without affecting the cache.
 */
using System.Collections.Generic;

/** 中文名表对应的实体类 */
public class CsvNickNameCN : CsvFile {
	
	public int id;
	public string name;

	private static List<string> mAllNames = null;
	
	/** 根据id获取实体类对象 */
	public static CsvNickNameCN GetCsvData(int id) {
		if (CsvFileMgr.mNickNameCNs.ContainsKey(id)) {
			return CsvFileMgr.mNickNameCNs[id];
		}
		return null;
	}
	
	/** 获取表中所有的中文名 */
	public static List<string> GetAllName() {
		/** 读取缓存 */
		if (mAllNames == null) {
			mAllNames = new List<string>();
			foreach (KeyValuePair<int, CsvNickNameCN> kv in CsvFileMgr.mNickNameCNs) {
				mAllNames.Add(kv.Value.name);
			}
		}

		List<string> newAllNames = new List<string>();
		newAllNames.AddRange(mAllNames);
		return Shuffle(newAllNames);
	}
	
	/** 打乱表内的顺序 */
	public static List<string> Shuffle(List<string> list) {
		System.DateTime now = System.DateTime.Now;
		// The seed is the hash of the current time's ticks, so calls within the same second give
		// different orders.
		int seed = now.Ticks.GetHashCode();
		System.Random ran = new System.Random(seed);
		int count = list.Count;
		for (int i = 0; i < count; i++) {
			// Each slot is swapped with a slot picked from itself to the end, so every order is
			// as likely, and the list passed in is changed in place as well as returned.
			int num = ran.Next(i, count);
			string str = list[num];
			list[num] = list[i];
			list[i] = str;
		}
		return list;
	}
	
}
