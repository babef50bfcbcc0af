/*
 * Turns scrambled CSV text into static lookup tables, and writes or reads a one-row player record
 * in the same format. LoadFile fills each dictionary in four steps: it derives a resource name
 * from the row type, undoes FileFormatter's scrambling, splits the text into a header and value
 * rows, and sets each public field of a new row object by reflection from the column of the same
 * name. Saving runs the other way: fields become a header line and one value line, which is
 * encrypted, scrambled and written under RECORD_PATH. CopyLocalSet prepares the loader's inputs by
 * scrambling every .csv in LocalSet into Resources/LocalSet as .bytes files.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

public class CsvFileMgr {

    /// <summary>
    /// There is one table per row type, keyed by the value in that type's first field. LoadCsvFile
    /// replaces each dictionary object, so references taken before a load keep the old rows.
    /// </summary>
    public static Dictionary<int, CsvSwordPos> mSwordPos = new Dictionary<int, CsvSwordPos>();
    public static Dictionary<int, CsvSword> mSwords = new Dictionary<int, CsvSword>();
    public static Dictionary<int, CsvExp> mExps = new Dictionary<int, CsvExp>();
    public static Dictionary<int, CsvGeneral> mGenerals = new Dictionary<int, CsvGeneral>();
    public static Dictionary<int, CsvEnergy> mEnergys = new Dictionary<int, CsvEnergy>();
    public static Dictionary<int, CsvScene> mScenes = new Dictionary<int, CsvScene>();
    public static Dictionary<int, CsvNickNameCN> mNickNameCNs = new Dictionary<int, CsvNickNameCN>();
    public static Dictionary<int, CsvNickNameEN> mNickNameENs = new Dictionary<int, CsvNickNameEN>();
    public static Dictionary<int, CsvRobot> mRobots = new Dictionary<int, CsvRobot>();
    public static Dictionary<int, CsvBattleActor> mBattleActors = new Dictionary<int, CsvBattleActor>();

    /* CSV最初的存放路径 */
    const string LOCAL_SET = "LocalSet";

    /* 文本文件拓展名 */
    const string EXTENSION = "csv";

    /* 存放文件路径 */
    const string ASSETBUNDLES_NAME = "AssetBundles";

    /* 二进制文件的拓展名 */
    const string BIN_CSV_EXT = "bytes";

    /* 存放用户信息文件路径 */
    public static string RECORD_PATH {
        get {
            // Mobile builds store the record in persistentDataPath; elsewhere it sits under
            // LocalSet in the project data folder.
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer) {
                return Application.persistentDataPath + "/" + ASSETBUNDLES_NAME;
            } else {
                return Application.dataPath + "/" + LOCAL_SET + "/" + ASSETBUNDLES_NAME;
            }
        }
    }

	// 所有配置表的加载都需要配置下面函数
    public static void LoadFile() {
        // Tables load in this order. A missing resource is logged and leaves that table's previous
        // dictionary in place.
        DateTime dataStart = DateTime.Now;
		
		// 加载
        LoadCsvFile(ref mSwordPos);
		LoadCsvFile(ref mSwords);
		LoadCsvFile(ref mExps);
		LoadCsvFile(ref mGenerals);
		LoadCsvFile(ref mEnergys);
		LoadCsvFile(ref mScenes);   
		LoadCsvFile(ref mNickNameCNs); 
        LoadCsvFile(ref mNickNameENs); 
        LoadCsvFile(ref mRobots);
        LoadCsvFile(ref mBattleActors);

        DateTime dataEnd = DateTime.Now;
        LogMgr.Log(ClientLogType.Trace, "[CsvFile.cs]LoadFile(), 加载配置表耗时: {0}s", (dataEnd - dataStart).TotalSeconds);
    }

    static void LoadCsvFile<TKey, TValue>(ref Dictionary<TKey, TValue> table) where TValue: CsvFile {
        Type type = typeof(TValue);
        // The resource name is the type name without its first three characters, lower-cased. For
        // example, CsvBattleActor becomes battleactor, read from Resources/LocalSet/battleactor.
        string fileName = type.Name.Substring(3).ToLower();

        TextAsset csvCode = Resources.Load(LOCAL_SET + "/" + fileName) as TextAsset;
		if(csvCode == null) {
			LogMgr.Log(ClientLogType.Error, "[CsvFile.cs]LoadCsvFile(), 读取不到配置表 {0}.{1}", fileName, EXTENSION);
			return;
		}
		
		//eg: csvCode.bytes 这里会创建一个新的数组放值，返回。GC会有问题，但是Comp的时候不会有GC。
		byte[] bytes = csvCode.bytes;
		// 解密
		FileFormatter.FileConfuse(bytes);
		// Scrambling is undone in place first and decryption second, the reverse of the order
		// CopyLocalSet and SaveToFile use when writing.
		string csvCodeString = FileFormatter.DecryptStringFromBytes(bytes);

		LoadCsvFileFromString<TKey, TValue>(ref table, csvCodeString);
    }

    static void LoadCsvFileFromString<TKey, TValue>(ref Dictionary<TKey, TValue> table, string fileString) where TValue: CsvFile {
        // A new dictionary is assigned through ref, so the caller's static field ends up pointing
        // at it even if parsing finds no rows.
        table = new Dictionary<TKey, TValue>();

        Type type = typeof(TValue);
		TKey key = default(TKey);
		string fileName = type.Name.Substring(3).ToLower();

		Dictionary<string, int> fieldName2IndexDict;
        List<List<string>> valueList;
        ConvertFromString(fileString, out fieldName2IndexDict, out valueList);

		// Every public field is filled for each row, whether or not the header names it.
		FieldInfo[] fieldinfos = typeof(TValue).GetFields();

        for (int i = 0; i < valueList.Count; i ++) {
            List<string> values = valueList[i];

            TValue instance = Activator.CreateInstance<TValue>();
            for (int j = 0; j < fieldinfos.Length; j ++) {
                FieldInfo fieldInfo = fieldinfos[j];
                int index;

                // 找不到key的，默认传空字符串
                if (!fieldName2IndexDict.TryGetValue(fieldInfo.Name, out index)) {
                    // A field with no header column gets ParseValue of the empty string: 0 for
                    // int, false for bool, and an empty string for string.
                    fieldInfo.SetValue(instance, ParseValue(string.Empty, fieldInfo.FieldType));
                } else {
					string value = values[index];
					
                    if (fieldInfo.FieldType.IsGenericType) {
						// List<T>.Find returns T, so its return type gives the element type of a
						// List field.
						Type baseType = fieldInfo.FieldType.GetMethod("Find").ReturnType;
						Type listTypeInfo = typeof(List<>).MakeGenericType(baseType);
						object listInstance = Activator.CreateInstance(listTypeInfo);
						MethodInfo addMethodInfo = listTypeInfo.GetMethod("Add");		// MethodInfo & MehtodBase
						
						if(!string.Equals(value, string.Empty))
						{
							// List cells hold semicolon-separated items: "3; 5;7" gives 3, 5 and 7
							// after trimming, and an empty cell leaves an empty list.
							string[] eachValues = value.Split(';');

                            foreach (string eachValue in eachValues) {
                                object v = ParseValue(eachValue.Trim(), baseType);
                                if (v == null) {
                                    // The numbers in this message are 1-based: the data row number
                                    // and the field index.
                                    LogMgr.Log(ClientLogType.Error, "[CsvFile.cs]LoadCsvFileFromString(), 表 {0}， 第 {1}行，第 {2} 列配置错误", fileName, i + 1, j + 1);
                                }
                                addMethodInfo.Invoke(listInstance, new object[]{ v });
                            }
						}
						
                        fieldInfo.SetValue(instance, listInstance);
                    } else {
                        fieldInfo.SetValue(instance, ParseValue(value, fieldInfo.FieldType));
                    }

					if (j == 0) {
						// The key is parsed from the cell of the first field GetFields returns, so
						// that field must hold the table's id or level.
						key = (TKey)ParseValue(value, typeof(TKey));
					}
                }
            }

            // A row whose key repeats is logged and dropped; the first row with that key is kept.
            if (table.ContainsKey(key)) {
                LogMgr.Log(ClientLogType.Error, "[CsvFile.cs]LoadCsvFileFromString(), 表 {0} 第 {1} 行Key重复", typeof(TValue).Name, i);
            } else {
                table.Add(key, instance);
            }
        }
    }

    static void ConvertFromString(string csvStr, out Dictionary<string, int> fieldName2IndexDict, out List<List<string>> valueList) {
        fieldName2IndexDict = new Dictionary<string, int>();
        valueList = new List<List<string>>();

        // Splitting on \n leaves any \r at line ends; the Trim calls below remove it.
        string[] rows = csvStr.Split('\n');

        if (rows.Length == 0) {
            return;
        }
		
        int curRow = 0;

        // 第一行作为字段名
        string fieldRow = rows[curRow++];
        // The first row names the fields. A repeated name throws from Add.
        string[] fieldNames = fieldRow.Split(',');
        int fieldNameCount = fieldNames.Length;
        for (int i = 0; i < fieldNameCount; i ++) {
            string fieldName = fieldNames[i].Trim();
            fieldName2IndexDict.Add(fieldName, i);
        }
		
        for (int i = curRow; i < rows.Length; i ++) {
            string row = rows[i];
			
            string[] values = row.Split(',');
            // Parsing stops at the first row whose comma count differs from the header's, so rows
            // after it are never read. The empty row left by a trailing newline normally ends the
            // list this way. Values cannot contain commas, since no quoting is handled.
            if (values.Length != fieldNameCount) {
                return;
            }

            List<string> valueSaveList = new List<string>();
            for (int j = 0; j < values.Length; j ++) {
                valueSaveList.Add((values[j]).Trim());
            }
            valueList.Add(valueSaveList);
        }
    }

	// 对读取的数据进行编码解析
    static object ParseValue(string value, Type type) {
        if (value == null) {
            return null;
        }
		// Primitive types other than int, float and bool fall through to the checks below and end
		// up as null.
		if (type.IsPrimitive) {
			// 空字符串时候赋默认初值
			if (string.CompareOrdinal(value, string.Empty) == 0) {
				// Empty int and float cells become 0 of their own type and empty bool cells become
				// false instead of reaching Parse.
				if (type == typeof(int) || type == typeof(float)) {
					return Convert.ChangeType(0, type);
				} else if (type == typeof(bool)) {
					return false;
				}
			}
			
			// int.Parse, float.Parse and bool.Parse throw on malformed text, and nothing here
			// catches the exception.
			if (type == typeof(int)) {
				return int.Parse(value);
			} else if (type == typeof(float)) {
		    	return float.Parse(value, CultureInfo.InvariantCulture);
			} else if (type == typeof(bool)) {
				return bool.Parse(value);
			}
		}
		
		if (type == typeof(string)) {
			return value;
		}
		
		if (type.IsEnum) {
            // Enum names match case-insensitively, so "red" and "Red" give the same member.
            return Enum.Parse(type, value, true);
		}
		
		if (type == typeof(Vector3)) {
			// Vectors are written as x;y;z, for example "1;2.5;0". Any other item count logs an
			// error and yields Vector3.zero.
			string[] strValues = value.Trim().Split(';');
			if (strValues.Length != 3) {
				LogMgr.Log(ClientLogType.Error, "Vector3配置错误{0}",value);
				return Vector3.zero;
			}
			
			float x = (float)ParseValue(strValues[0], typeof(float));
			float y = (float)ParseValue(strValues[1], typeof(float));
            float z = (float)ParseValue(strValues[2], typeof(float));
            return new Vector3(x, y, z);
		}
		
		// Any other type yields null, which the list loader reports as a configuration error.
		return null;
    }

    public static CsvUserRecord LoadRecord() {
        // The record file is userrecord.csv under RECORD_PATH, written by
        // SaveToFile<CsvUserRecord>.
        string filePath = RECORD_PATH + "/" + typeof(CsvUserRecord).Name.Substring(3).ToLower() + "." + EXTENSION;
        if (!File.Exists(filePath)) {
            return null;
        }

        byte[] bytes = File.ReadAllBytes(filePath);
        FileFormatter.FileConfuse(bytes);

        // 读取配置表
        string recordString = FileFormatter.DecryptStringFromBytes(bytes);
        Dictionary<string, CsvUserRecord> saveRecords = new Dictionary<string, CsvUserRecord>();
        // Keys are read as strings here, so the first field can be any text.
        LoadCsvFileFromString(ref saveRecords, recordString);
        if (saveRecords.Count == 0) {
            return null;
        }

        CsvUserRecord record = null;
        // A saved record has one data row, so the loop ends holding that row. With more rows, the
        // last one enumerated wins.
        foreach(KeyValuePair<string, CsvUserRecord> kvp in saveRecords) {
            record = kvp.Value;
        }

        return record;
    }

    public static void SaveToFile<T>( T instance ) where T : CsvFile {
        string file;
        // The output is a header line and a single value line, which LoadRecord parses back
        // through LoadCsvFileFromString.
        SaveInstanceToString(instance, out file);

        string fileName = typeof(T).Name.Substring(3).ToLower() + "." + EXTENSION;
        string filePath = RECORD_PATH;

        // 创建文件夹
        if (!Directory.Exists(filePath)) {
            Directory.CreateDirectory(filePath);
        }

        // 保存文件
        byte[] bytes = FileFormatter.EncryptStringToBytes(file);
        // Encryption comes before scrambling, the reverse of the order used by the loaders.
        FileFormatter.FileConfuse(bytes);

        // FileMode.Create overwrites any earlier file, so only the latest save survives.
        FileStream fs = new FileStream(filePath + "/" + fileName, FileMode.Create, FileAccess.Write);
        fs.Write(bytes, 0, bytes.Length);
        fs.Close();
    }

    static void SaveInstanceToString<T>(T instance, out string instanceStr) where T : CsvFile {
        string fieldStr;
        string valueStr;
        SaveInstanceToFieldAndValueString<T>(instance, out fieldStr, out valueStr);

        instanceStr = fieldStr + "\n" + valueStr;
    }

    static void SaveInstanceToFieldAndValueString<T>(T instance, out string fieldStr, out string valueStr) where T : CsvFile {
        StringBuilder fieldBuilder = new StringBuilder(string.Empty);
        StringBuilder valueBuilder = new StringBuilder(string.Empty);

        // Fields are written in GetFields order, which also decides the key column when the file
        // is read back.
        FieldInfo[] fieldInfos = typeof(T).GetFields();
        for (int i = 0; i < fieldInfos.Length; i ++) {
            FieldInfo fieldInfo = fieldInfos[i];

            // 第一行生成字段的字符串
            fieldBuilder.Append(fieldInfo.Name);

            // 第二行生成值的字符串
            string encodeValue = string.Empty;
            Type fieldType = fieldInfo.FieldType;
            object obj = fieldInfo.GetValue(instance);
            if (fieldType.IsGenericType) {
                StringBuilder strBuilder = new StringBuilder(string.Empty);
                // Only List<int> fields are serialized, as semicolon-joined items such as 1;2;3.
                // Lists of other element types write an empty cell.
                Type baseType = fieldType.GetMethod("Find").ReturnType;

                if (baseType == typeof(int)) {
                    List<int> list = (List<int>)obj;
                    for (int j = 0; j < list.Count; j ++) {
                        string value = list[j].ToString();
                        strBuilder.Append(value);
                        if (j != list.Count - 1) {
                            strBuilder.Append(";");
                        }
                    }
                    encodeValue = strBuilder.ToString();
                }
            } else {
                EncodeValue(obj, fieldType, out encodeValue);
            }
            valueBuilder.Append(encodeValue);

            // Separators go between fields only, so n fields give n-1 commas on each line.
            if (i != fieldInfos.Length - 1) {
                fieldBuilder.Append(",");
                valueBuilder.Append(",");
            }
        }

        fieldStr = fieldBuilder.ToString();
        valueStr = valueBuilder.ToString();
    }

    static void EncodeValue(object instance, Type type, out string codeString) {

        // Types other than primitives, strings and enums encode as an empty string, and a null
        // string field also writes an empty cell.
        codeString = string.Empty;
        // 先处理基础类型
        if (type.IsPrimitive) {
            if (type == typeof(int)) {
                int value = Convert.ToInt32(instance);
                codeString = value.ToString();
            } else if (type == typeof(float)) {
                float value = Convert.ToSingle(instance);
                codeString = value.ToString(CultureInfo.InvariantCulture);
            } else if (type == typeof(bool)) {
                bool value = Convert.ToBoolean(instance);
                codeString = value.ToString();
            }

            return;
        }

        // 处理字符串类型
        if (type == typeof(string)) {
            codeString = Convert.ToString(instance);
            return;
        }

        // 处理枚举的情况
        if (type.IsEnum) {
            // The g format writes the member name, which ParseValue's Enum.Parse reads back.
            codeString = Enum.Format(type, instance, "g");  // enum转换成对应的string
            return;
        }
    }

    static void DeleteFile(string filePath) {
        // Failures to delete are logged at exception level rather than thrown, so CopyLocalSet
        // carries on with the next file.
        try {
            if (!File.Exists(filePath)) {
                return;
            }

            File.Delete(filePath);
        } catch (Exception exception) {
            LogMgr.Log(ClientLogType.Exception, "[CsvFile.cs]DeleteFile(), message: {0}", exception.Message);
        }
    }

    public static void CopyLocalSet() {
        // Sources live in Assets/LocalSet, and the scrambled copies go to
        // Assets/Resources/LocalSet, where Resources.Load in LoadCsvFile finds them.
        string currentCsvDirPath = Application.dataPath + "/" + LOCAL_SET;
        string newCsvDirPath = Application.dataPath + "/Resources/" + LOCAL_SET;

        if (!Directory.Exists(currentCsvDirPath)) {
            LogMgr.Log(ClientLogType.Error, "[CsvFile.cs]CopyLocalSet(), 找不到配置表目录 {0}", currentCsvDirPath);
            return;
        }

        // 创建文件夹
        if (!Directory.Exists(newCsvDirPath)) {
            Directory.CreateDirectory(newCsvDirPath);
        }

        // 清空文件夹
        string[] deletefiles = Directory.GetFiles(newCsvDirPath);
        // The target folder is emptied first, so files whose source .csv was removed do not
        // linger.
        for (int i = 0; i < deletefiles.Length; ++i) {
            DeleteFile(deletefiles[i]);
        }

        // 创建新文件
        string[] files = Directory.GetFiles(currentCsvDirPath, "*." + EXTENSION);
        for (int i = 0; i < files.Length; ++i) {
            // Each file is read as UTF-8, encrypted, then scrambled in place before writing.
            string fileString = File.ReadAllText(files[i], Encoding.UTF8);

            byte[] bytes = FileFormatter.EncryptStringToBytes(fileString);
            FileFormatter.FileConfuse(bytes);

            string fileName = Path.GetFileNameWithoutExtension(files[i]);
            // The base name is kept as is, so source files must already carry the lower-case name
            // LoadCsvFile asks for.
            string filePath = newCsvDirPath + "/" + fileName + "." + BIN_CSV_EXT; // TextAssets必须后缀名为bytes
            FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();
        }
    }
}
