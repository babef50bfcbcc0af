/** 玩家存档对应的实体类 */
public class CsvUserRecord : CsvFile {
	
	/// <summary>
	/// The whole player save is held here as one string, which LocalPrefab builds and parses.
	/// </summary>
	public string player_prefab;
}
