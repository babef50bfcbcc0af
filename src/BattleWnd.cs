/*
 * Battle HUD window that keeps one info widget per sword actor reported by CombatMgr. Opening
 * subscribes to CombatMgr's add and remove events and to the speed-up button, then starts a named
 * coroutine. Closing unsubscribes, stops that coroutine by the same name and destroys every
 * widget. While open, the coroutine runs every 0.02 s: it moves live actors' widgets to their
 * screen position, hides dead ones, refreshes the energy slider and the speed-up button sprite
 * when energy is dirty, and shows the kill count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BattleWnd : WindowBase
{
    public DragHandleCtrl mDragHandleLeft;
    public DragHandleCtrl mDragHandleRight;
    public Transform mPlayers;
    public Slider mSldEnergy;
    public PressCtrl mBtnSpeedUp;
    public ImgNumCtrl mImgNumCtrl;

    /// <summary>
    /// Created in OnWndOpen, so the add and remove handlers must not fire before the window opens.
    /// </summary>
    private Dictionary<ActorSword, BattlePlayerInfoCtrl> mActorDict;

    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);

        mDragHandleLeft.OnWndOpen();
        mDragHandleRight.OnWndOpen();
        mBtnSpeedUp.OnWndOpen();

        mActorDict = new Dictionary<ActorSword, BattlePlayerInfoCtrl>();
        // Subscribed after mActorDict exists because both handlers read it.
        Singleton<CombatMgr>.instance.mOnAddSword += OnAddPlayer;
        Singleton<CombatMgr>.instance.mOnRemoveSword += OnRemovePlayer;

        mBtnSpeedUp.mOnPointerDown += OnBtn_SpeedDown;
        mBtnSpeedUp.mOnPointerUp += OnBtn_SpeedUp;

        // The name includes the GameObject name, and OnWndClose stops the coroutine by formatting
        // the same string, so both formats must stay identical.
        Coroutine.DispatchService(Co_Update(), null, null, string.Format("Co_{0}_Update", name));
    }

    public override void OnWndClose()
    {
        mDragHandleLeft.OnWndClose();
        mDragHandleRight.OnWndClose();
        Coroutine.StopCoroutine(string.Format("Co_{0}_Update", name));

        Singleton<CombatMgr>.instance.mOnAddSword -= OnAddPlayer;
        Singleton<CombatMgr>.instance.mOnRemoveSword -= OnRemovePlayer;

        mBtnSpeedUp.mOnPointerDown -= OnBtn_SpeedDown;
        mBtnSpeedUp.mOnPointerUp -= OnBtn_SpeedUp;

        // actor characters
        foreach (var v in mActorDict)
        {
            v.Value.UnInit();
        }
        mActorDict.Clear();

        // Destroys every child under mPlayers, including any that were never entered in
        // mActorDict.
        List<GameObject> allChildren = new List<GameObject>();
        for (int i = 0; i < mPlayers.childCount; ++i)
        {
            allChildren.Add(mPlayers.GetChild(i).gameObject);
        }

        for (int i = 0; i < allChildren.Count; ++i)
        {
            GameObject.Destroy(allChildren[i]);
        }
        allChildren.Clear();

        base.OnWndClose();
    }

    void OnAddPlayer(ActorSword actor)
    {
        // A repeated add logs an error and keeps the existing widget.
        if (mActorDict.ContainsKey(actor))
        {
            LogMgr.Log(ClientLogType.Error, "actor 已经在列表, name = {0}", actor.mName);
            return;
        }

        GameObject prefab = ResourceMgr.LoadWndMisc("battle_player_info_ctrl");
        if (prefab == null)
        {
            LogMgr.Log(ClientLogType.Error, "prefab is null");
            return;
        }

        GameObject go = GameObject.Instantiate<GameObject>(prefab);
        BattlePlayerInfoCtrl ctrl = go.GetComponent<BattlePlayerInfoCtrl>();
        if (ctrl == null)
        {
            LogMgr.Log(ClientLogType.Error, "ctrl is null");
            return;
        }

        ctrl.Init(actor);
        // Passing false keeps the prefab's local layout; the world position is then taken from the
        // actor's world position through ToUGUIPos.
        go.transform.SetParent(mPlayers, false);
        go.transform.position = UIWindowMgr.ToUGUIPos(actor.GetWorldPosition());

        mActorDict.Add(actor, ctrl);
    }

    void OnRemovePlayer(ActorSword actor)
    {
        // Actors that have no widget are ignored.
        if (mActorDict.ContainsKey(actor))
        {
            BattlePlayerInfoCtrl ctrl = mActorDict[actor];

            ctrl.UnInit();
            GameObject.Destroy(ctrl.gameObject);

            mActorDict.Remove(actor);
        }
    }

    IEnumerator Co_Update()
    {
        while (true)
        {
            foreach (var v in mActorDict)
            {
                // A dead actor's widget is hidden but stays in the dictionary, and this loop never
                // reactivates it.
                if (!v.Key.IsAlive)
                {
                    v.Value.gameObject.SetActive(false);
                    continue;
                }

                v.Value.transform.position = UIWindowMgr.ToUGUIPos(v.Key.GetWorldPosition());
            }

            ActorSword player = Singleton<CombatMgr>.instance.mActorSword;
            if (player != null)
            {
                if (player.mEnergy.IsDirty)
                {
                    // The float cast avoids integer division; for example, Val 30 and mMaxVal 100
                    // give 0.3 instead of 0.
                    mSldEnergy.value = (float)player.mEnergy.Val / player.mEnergy.mMaxVal;
                    // The button shows its active sprite once energy reaches the configured
                    // speed-up cost, including when it is exactly equal.
                    if (player.mEnergy.Val >= CsvGeneral.GetInt((int)GeneralKey.CodeSpeedUpCost))
                    {
                        mBtnSpeedUp.SetInteratable(true);
                    }
                    else
                    {
                        mBtnSpeedUp.SetInteratable(false);
                    }
                }
            }

            if (player != null)
            {
                mImgNumCtrl.SetNum(player.mKillNum);
            }

            yield return new WaitForSeconds(0.02f);
        }
    }

    /// <summary>
    /// Closes this window first, which unsubscribes its handlers, then opens the lobby, ends combat
    /// and loads the lobby scene.
    /// </summary>
    public void OnBtn_Quit()
    {
        UIWindowMgr.CloseWnd<BattleWnd>(false);
        UIWindowMgr.OpenWnd<GameLobbyWnd>();
        Singleton<CombatMgr>.instance.End();
        SceneManager.LoadScene("gamelobby");
    }

    /// <summary>
    /// Bound to pointer down, which PressCtrl also calls every frame while the button is held, so
    /// SetSpeedUp(true) is called repeatedly during a hold.
    /// </summary>
    public void OnBtn_SpeedDown()
    {
        Singleton<CombatMgr>.instance.mActorSword.mWillSpeed = true;
        Singleton<CombatMgr>.instance.mActorSword.SetSpeedUp(true);
    }

    /// <summary>
    /// Bound to pointer up, which also fires when the pointer leaves the button; it only clears
    /// mWillSpeed and does not call SetSpeedUp(false).
    /// </summary>
    public void OnBtn_SpeedUp()
    {
        Singleton<CombatMgr>.instance.mActorSword.mWillSpeed = false;
    }
}
