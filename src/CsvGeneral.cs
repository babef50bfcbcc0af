using System.Globalization;

/** 游戏通用配置表对应的实体类 */
public class CsvGeneral : CsvFile {

	public int id;
	public string content;
	public string meno;
	
	/** 根据id获取实体类对象 */
	public static CsvGeneral GetCsvData(int id) {
		// A missing id gives null here, and each typed getter below turns that null into its own
		// fallback.
		if (CsvFileMgr.mGenerals.ContainsKey(id)) {
			return CsvFileMgr.mGenerals[id];
		}
		return null;
	}
	
	/** 根据id获取整形的游戏通用配置配置值 */
    public static int GetInt(int id) {
        CsvGeneral csvGeneral = GetCsvData(id);
        if (csvGeneral != null) {
            int val = 0;
            // A missing id and content that is not a whole number both give 0, e.g. "12" gives 12
            // but "1.5" gives 0.
            bool isSucceed = int.TryParse(csvGeneral.content, out val);
            if (isSucceed) {
                return val;
            }
            return 0;
        }
        return 0;
    }
	
	/** 根据id获取浮点类型的游戏通用配置值 */
	public static float GetFloat(int id) {
		CsvGeneral csvGeneral = GetCsvData(id);
		if (csvGeneral != null) {
			float val = 0;
			// The table writes decimals with a dot in every culture, and a failed parse or a
			// missing id gives 0.
			bool isSucceed = float.TryParse(csvGeneral.content, NumberStyles.Float, CultureInfo.InvariantCulture, out val);
			if (isSucceed) {
				return val;
			}
			return 0;
		}
		return 0;
	}
	
	/** 根据id获取字符串类型的游戏通用配置值 */
	public static string GetString(int id) {
		CsvGeneral csvGeneral = GetCsvData(id);
		if (csvGeneral != null) {
			// The raw text is returned without parsing, and null means the id is absent.
			return csvGeneral.content;
		}
		return null;
	}
	
}
