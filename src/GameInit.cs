/*
 * Runs startup once, opens the lobby window and the guide on first launch only, then loads the
 * gamelobby scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/** 游戏启动脚本，整个程序流程的入口 */
public class GameInit : MonoBehaviour {

    void Awake() {
        GameRoot.Init();
        UIWindowMgr.OpenWnd<GameLobbyWnd>();
        // A missing key reads as 0, and setting it to 1 shows the guide only once.
        int isShowGuide = LocalPrefab.GetInt(LocalPrefab.Key.IsShowGuide.ToString());
        if (isShowGuide == 0) {
            LocalPrefab.SetInt(LocalPrefab.Key.IsShowGuide.ToString(), 1);
            //操作教学
            UIWindowMgr.OpenWnd<GuideWnd>();
        } 
        SceneManager.LoadScene("gamelobby");
    }
}
