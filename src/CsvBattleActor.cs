/*
 * Row type for the battle actor table, with lookup by id and a copied list of every actor.
 */
using System.Collections.Generic;
using UnityEngine;

// BattleActors.csv配置表
public class CsvBattleActor: CsvFile {
    public int id; // 枚举值 0 - 7 代表8个不同颜色的人
    public int team_id;
    public bool is_me;
    public string name;
    public int robot_template; // 对应robot.csv的id
    public string prefab_name;
    public float relive_time;
    public string team_color;
    public string rank_color;

    static List<CsvBattleActor> mAllActors;

    public static CsvBattleActor GetCsvData(int id) {
        if (CsvFileMgr.mBattleActors.ContainsKey(id)) {
            return CsvFileMgr.mBattleActors[id];
        }

        return null;
    }

    public static List<CsvBattleActor> GetAllActors() {
        // The cached list is filled once, on the first call, from mBattleActors; a later reload
        // replaces that dictionary but not this cache. Callers get a fresh copy each time.
        if (mAllActors == null) {
            mAllActors = new List<CsvBattleActor>();
            foreach(KeyValuePair<int, CsvBattleActor> kv in CsvFileMgr.mBattleActors) {
                mAllActors.Add(kv.Value);
            }
        }

        List<CsvBattleActor> ret = new List<CsvBattleActor>();
        ret.AddRange(mAllActors);
        return ret;
    }
}
