/*
 * Stores player settings as string key and value pairs, kept in CsvUserRecord.player_prefab as
 * "key=value;" entries. Init loads the saved record and parses it into playerPrefabDict. The
 * getters read that dictionary and fall back to a default. Every setter and Delete rebuilds the
 * whole string and writes it through CsvFileMgr.SaveToFile. Init must run before any setter, since
 * SaveRecord writes into csvUserRecord.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/** 本地数据持久化 */
/** 内容：通过数据键值对(key,value)表示玩家存档数据，以分割字符拼接成字符串存储到文件之中 */
public class LocalPrefab {

    static CsvUserRecord csvUserRecord;
    public enum Key { HisKillNum, Name, InkNum, IsFirstInited, IsShowGuide }

    public static void Init() {

        // With no saved record, an empty one is created and written to file at once.
        csvUserRecord = CsvFileMgr.LoadRecord();
        if (csvUserRecord == null) {
            csvUserRecord = new CsvUserRecord();
            csvUserRecord.player_prefab = string.Empty;
            SaveRecord();
        } else {
            // The trailing ';' is trimmed so Split yields no empty last entry, e.g.
            // "InkNum=1000;HisKillNum=3;" splits into two pairs.
            string csvString = csvUserRecord.player_prefab.TrimEnd(';');
            if (string.IsNullOrEmpty(csvString)) {
                return;
            }
            string[] allRecord = csvString.Split(';');
            foreach (var val in allRecord) {
                string[] strs = val.Split('=');
                // An entry with no '=' or with more than one is logged and skipped.
                if (strs.Length != 2) {
                    LogMgr.Log(ClientLogType.Error, "[LocalPrefab.cs]Init(), 用户本地配置字符串格式错误value={0}", csvString);
                    continue;
                }
                // A repeated key keeps its last value and logs the replacement.
                if (playerPrefabDict.ContainsKey(strs[0])) {
                    LogMgr.Log(ClientLogType.Error, "[LocalPrefab.cs]Init(), 用户本地配置字符串key={0}重复，旧的值={1}被替换成新的值={2}", strs[0], playerPrefabDict[strs[0]], strs[1]);
                    playerPrefabDict[strs[0]] = strs[1];
                    continue;
                }
                playerPrefabDict.Add(strs[0], strs[1]);
            }
        }
    }

    /** 保存玩家本地数据到文件 */
    public static void SaveRecord() {

        // The string is rebuilt from every entry, e.g. InkNum 1000 and HisKillNum 3 become
        // "InkNum=1000;HisKillNum=3;" in dictionary order.
        string val = string.Empty;
        foreach (var entry in playerPrefabDict) {
            val += string.Format("{0}={1};", entry.Key, entry.Value);
        }
        csvUserRecord.player_prefab = val;
        CsvFileMgr.SaveToFile(csvUserRecord);
    }

    /// <summary>
    /// Its initializer runs before Init first uses it, even though it is declared below Init.
    /// </summary>
    static Dictionary<string, string> playerPrefabDict = new Dictionary<string, string>();

    public static int GetInt(string fieldName, int defaultVal = 0) {
        if (!playerPrefabDict.ContainsKey(fieldName)) {
            return defaultVal;
        }
        string val = playerPrefabDict[fieldName];
        int temp;
        // A stored value that does not parse gives the default, e.g. "abc" with a default of 1
        // returns 1.
        bool isOk = int.TryParse(val, out temp);
        if (!isOk) {
            temp = defaultVal;
        }
        return temp;
    }

    public static float GetFloat(string fieldName, float defaultVal = 0) {
        if (!playerPrefabDict.ContainsKey(fieldName)) {
            return defaultVal;
        }
        string val = playerPrefabDict[fieldName];
        float temp;
        // Parsing uses the invariant culture, as SetFloat's ToString does, so no comma enters
        // the record's one cell.
        bool isOk = float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out temp);
        if (!isOk) {
            temp = defaultVal;
        }
        return temp;
    }
    public static string GetString(string fieldName, string defaultVal = "") {
        if (!playerPrefabDict.ContainsKey(fieldName)) {
            return defaultVal;
        }

        // The stored text is returned as is, including an empty string.
        return playerPrefabDict[fieldName];
    }

    /// <summary>
    /// Adds or overwrites the value, then writes the whole record, so n sets write the file n
    /// times.
    /// </summary>
    public static void SetInt(string fieldName, int val) {
        if (playerPrefabDict.ContainsKey(fieldName)) {
            playerPrefabDict[fieldName] = val.ToString();
        } else {
            playerPrefabDict.Add(fieldName, val.ToString());
        }
        SaveRecord();
    }

    public static void SetFloat(string fieldName, float val) {
        if (playerPrefabDict.ContainsKey(fieldName)) {
            playerPrefabDict[fieldName] = val.ToString(CultureInfo.InvariantCulture);
        } else {
            playerPrefabDict.Add(fieldName, val.ToString(CultureInfo.InvariantCulture));
        }
        SaveRecord();
    }
    /// <summary>
    /// A value containing ';' or '=' will not read back correctly after Init parses the record.
    /// </summary>
    public static void SetString(string fieldName, string val) {
        if (playerPrefabDict.ContainsKey(fieldName)) {
            playerPrefabDict[fieldName] = val;
        } else {
            playerPrefabDict.Add(fieldName, val);
        }
        SaveRecord();
    }

    /// <summary>
    /// Saving happens only when the key existed, so deleting an absent key does nothing.
    /// </summary>
    public static void Delete(string fieldName) {
        if (playerPrefabDict.ContainsKey(fieldName)) {
            playerPrefabDict.Remove(fieldName);
            SaveRecord();
        }
    }

}
