/** 机器人对应的实体类 */
public class CsvRobot : CsvFile {
	
	public int id;
	public string type;
	public int max_energy;
	public float alert_radius;
	public float chase_radius;
	public float move_speed;
	public	float speed_up_move_speed;
	public float rotate_speed;
	public	float speed_up_rotate_speed;
	public float pick_up_radius;
	public bool rebirth;

	/** 根据id获取实体类对象 */
	public static CsvRobot GetCsvData(int id) {
		// An id missing from CsvFileMgr.mRobots gives null, so callers must check before reading
		// fields such as move_speed.
		if (CsvFileMgr.mRobots.ContainsKey(id)) {
			return CsvFileMgr.mRobots[id];
		}
		return null;
	}
}
