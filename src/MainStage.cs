/*
 * On Awake, opens the battle window, initialises and starts combat, then closes the lobby window.
 */
using UnityEngine;

public class MainStage : MonoBehaviour
{
    private void Awake()
    {
        UIWindowMgr.OpenWnd<BattleWnd>();
        Singleton<CombatMgr>.instance.Init();
        Singleton<CombatMgr>.instance.Start();

        UIWindowMgr.CloseWnd<GameLobbyWnd>();
    }
}
