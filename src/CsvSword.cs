/** 剑对应的实体类 */
public class CsvSword : CsvFile {

	public int id;
	public int energy;
	public float max_distance;
	public int attack;
	public int cost;
	public int change_appearence_cost;
	public int speed_cost;

	/** 根据id获取实体类对象 */
	public static CsvSword GetCsvData(int id) {
		// An id missing from CsvFileMgr.mSwords gives null. AttribExp reads sword 1's energy
		// through this method.
		if (CsvFileMgr.mSwords.ContainsKey(id)) {
			return CsvFileMgr.mSwords[id];
		}
		return null;
	}
}
