/*
 * Common constraint type for the generic loading and saving methods in CsvFileMgr.
 */
using UnityEngine;
// CSV挂在逻辑所有类的一个基类
// 具体的类见子类CsvXXX.cs中具体的类定义: CsvEnergy.cs CsvExp.cs等等
public class CsvFile {
    public CsvFile() {
    }
}
