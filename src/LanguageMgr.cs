/*
 * Chooses Chinese or English from the device language and returns the shuffled nickname list for
 * that language.
 */
using UnityEngine;
using System.Collections.Generic;

/** 多语言的实现 */
public class LanguageMgr : Singleton<LanguageMgr>{

    /// <summary>
    /// Chinese stays in effect until Init runs.
    /// </summary>
    public Language mLanguage = Language.Chinese;

    public enum Language {
        Chinese,
        English,
    }

    public void Init() {
        // Any Chinese variant maps to Chinese, and every other system language falls back to
        // English.
        if (Application.systemLanguage == SystemLanguage.Chinese ||
            Application.systemLanguage == SystemLanguage.ChineseSimplified ||
            Application.systemLanguage == SystemLanguage.ChineseTraditional) {
            mLanguage = Language.Chinese;
        } else {
            mLanguage = Language.English;
        }
    }

    public List<string> GetAllNames() {
        if (mLanguage == Language.Chinese) {
            return CsvNickNameCN.GetAllName();
        } else {
            return CsvNickNameEN.GetAllName();
        }
    }

}
