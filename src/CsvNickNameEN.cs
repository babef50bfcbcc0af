/*
 * Returns the English nickname table as a freshly shuffled list. On first call the names in
 * CsvFileMgr.mNickNameENs are copied into a cache, and each call shuffles a new copy, so callers
 * can change their list without affecting the cache.
 */
using System.Collections.Generic;

/** 英文名表对应的实体类 */
public class CsvNickNameEN : CsvFile {

	public int id;
	public string name;

	private static List<string> mAllNames = null;
	
	/** 根据id获取实体类对象 */
	public static CsvNickNameEN GetCsvData(int id) {
		if (CsvFileMgr.mNickNameENs.ContainsKey(id)) {
			return CsvFileMgr.mNickNameENs[id];
		}
		return null;
	}

	/** 获取表中所有的英文名 */
	public static List<string> GetAllName() {
		/** 读取缓存 */
		if (mAllNames == null) {
			mAllNames = new List<string>();
			foreach (KeyValuePair<int, CsvNickNameEN> kv in CsvFileMgr.mNickNameENs) {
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
		// The seed comes from the time's ticks, so two calls in the same second give different
		// orders.
		int seed = now.Ticks.GetHashCode();
		System.Random ran = new System.Random(seed);
		int count = list.Count;
		for (int i = 0; i < count; i++) {
			// This swaps with a slot from itself to the end, so every order is as likely, and
			// changes the caller's list in place.
			int num = ran.Next(i, count);
			string str = list[num];
			list[num] = list[i];
			list[i] = str;
		}
		return list;
	}
}
