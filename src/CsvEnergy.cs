/*
 * Row type for the energy table, looked up by id in CsvFileMgr.mEnergys; the lookup returns null
 * when the id is absent.
 */
using UnityEngine;
public class CsvEnergy : CsvFile {
    public int id;
    public string name;
    public string desc;
    public int add_energy;
    public int add_exp;

    public static CsvEnergy GetCsvData(int id) {
        if (CsvFileMgr.mEnergys.ContainsKey(id)) {
            return CsvFileMgr.mEnergys[id];
        }

        return null;
    }
}
