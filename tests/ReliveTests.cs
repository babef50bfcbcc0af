/*
 * Issue 5: the player's death, the relive window (for ink, or for a video ad on the desktop and
 * on the device), giving up and quitting. A death is set up in the test's own game, which runs as
 * the Android device, with a speeding enemy that touches the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class ReliveTests : IDisposable
{
    const string Battle = GameFixture.Battle;
    const string Relive = "UIRoot/WndPopUp/ReliveWnd/";
    GameFixture mGame;
    CombatMgr mCombat = Singleton<CombatMgr>.instance;
    ActorSword mEnemy;

    public ReliveTests(GameFixture game)
    {
        mGame = game;
        LocalPrefab.SetInt(LocalPrefab.Key.InkNum.ToString(), 1000);
        mGame.StartBattle();
        mGame.Run("wait 0.04");
        List<ActorSword> ai = mCombat.mActorSwords.Where(s => s != mCombat.mActorSword).ToList();
        mEnemy = ai[0];
        foreach (ActorSword other in ai.Skip(1))
        {
            other.Die(string.Empty);
        }
        mGame.Run("wait 0.04");
        mGame.TakeOutput();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
        mGame.QuitBattle();
    }

    /**
     * The enemy speeds into the player's sword, then the relive window opens 1 s later. Each death
     * is arranged from a living player and an enemy that is not speeding, whatever the swords did
     * before; the other AI swords, back from a relive or new in a second battle, are taken out.
     */
    void KillPlayer()
    {
        ActorSword me = mCombat.mActorSword;
        Assert.True(me.IsAlive);
        if (!mEnemy.IsAlive)
        {
            mEnemy = mCombat.mActorSwords.First(s => s != me && s.IsAlive);
        }
        foreach (ActorSword other in mCombat.mActorSwords.Where(s => s != me && s != mEnemy && s.IsAlive).ToList())
        {
            other.Die(string.Empty);
        }
        mEnemy.mWillSpeed = false;
        mEnemy.SetSpeedUp(false);
        mEnemy.mEnergy.Set(0);
        Vector2 pos = me.GetLocalPosition();
        mEnemy.LocalMoveTo(pos + new Vector2(pos.x > 0 ? -5f : 5f, 0));
        // A status added in the last frame takes effect in the next one, and an ended one is
        // dropped in the next one.
        mGame.Run("wait 0.04");
        me.EndUnBeatableStatus();
        mEnemy.EndUnBeatableStatus();
        mGame.Run("wait 0.04");
        Assert.True(me.IsAlive && mEnemy.IsAlive && !mEnemy.IsInSpeedUp);
        mEnemy.mEnergy.Set(200);
        mEnemy.mWillSpeed = true;
        mEnemy.SetSpeedUp(true);
        mEnemy.LocalMoveTo(me.GetLocalPosition() + new Vector2(0.5f, 0));
        mGame.Run("wait 0.04");
        Assert.False(me.IsAlive);
        Assert.True(GameFixture.DeathEffectAt(me.mDiePos));
        Assert.False(UIWindowMgr.IsWndOpen<ReliveWnd>());
        mGame.Run("wait 1");
        Assert.True(UIWindowMgr.IsWndOpen<ReliveWnd>());
    }

    static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    static string Digits(string path)
    {
        ImgNumCtrl ctrl = GameObject.Find(path).GetComponent<ImgNumCtrl>();
        return string.Concat(ctrl.mImgNums.Reverse().Where(i => i.gameObject.activeSelf).Select(i => i.sprite.name));
    }

    [Fact]
    public void DeathOpensTheReliveWindowAfterOneSecond()
    {
        ActorSword me = mCombat.mActorSword;
        KillPlayer();
        string output = mGame.TakeOutput();
        Assert.Contains("[sound] die", output);
        // The death effect is gone once its clip has played.
        Assert.False(GameFixture.DeathEffectAt(me.mDiePos));

        Assert.Equal(mEnemy.mName, Text(Relive + "TxtKiller"));
        Assert.Equal("5", Digits(Relive + "ImgReliveCostInk"));
        Assert.Equal("1000", Text(Relive + "TxtInk"));
        Assert.Equal("5", Digits(Relive + "ImgCountDown"));
        Assert.Same(Resources.Load<Sprite>("CountDown/5"), GameObject.Find(Relive + "ImgCountDown/Num0").GetComponent<Image>().sprite);
        mGame.Run("wait 1");
        Assert.Equal("4", Digits(Relive + "ImgCountDown"));
    }

    [Fact]
    public void ReliveForInkCostsInkKeepsKillsAndDoublesTheNextCost()
    {
        mCombat.mActorSword.mKillNum = 2;
        KillPlayer();
        mGame.Run("click " + Relive + "Btn_ReliveCostInk\nwait 0.1");
        ActorSword me = mCombat.mActorSword;
        Assert.True(me.IsAlive);
        Assert.Equal(2, me.mKillNum);
        Assert.False(UIWindowMgr.IsWndOpen<ReliveWnd>());
        Assert.Equal(995, LocalPrefab.GetInt(LocalPrefab.Key.InkNum.ToString()));
        Assert.Contains("InkNum=995;", ((CsvUserRecord)CsvFileMgr.LoadRecord()).player_prefab);

        KillPlayer();
        Assert.Equal("10", Digits(Relive + "ImgReliveCostInk"));
        Assert.Equal("995", Text(Relive + "TxtInk"));

        LocalPrefab.SetInt(LocalPrefab.Key.InkNum.ToString(), 9);
        mGame.Run("click " + Relive + "Btn_ReliveCostInk");
        Assert.Equal("墨水不足", Text("UIRoot/WndRootModel/ConfirmCancelWnd/txtContent"));
        Assert.False(mCombat.mActorSword.IsAlive);
        Assert.True(UIWindowMgr.IsWndOpen<ReliveWnd>());
        Assert.Equal(9, LocalPrefab.GetInt(LocalPrefab.Key.InkNum.ToString()));
        mGame.Run("click UIRoot/WndRootModel/ConfirmCancelWnd/Btn_Confirm");
        mGame.TakeOutput();
    }

    [Fact]
    public void WatchingAnAdRelivesOnTheDesktopAtOnce()
    {
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
        KillPlayer();
        // This game ran as the device before, where the countdown may have turned the button off.
        GameObject.Find(Relive + "Btn_ReliveWatchAd").GetComponent<Button>().interactable = true;
        mGame.Run("click " + Relive + "Btn_ReliveWatchAd");
        Assert.True(mCombat.mActorSword.IsAlive);
        Assert.False(UIWindowMgr.IsWndOpen<ReliveWnd>());
        Assert.Equal(1000, LocalPrefab.GetInt(LocalPrefab.Key.InkNum.ToString()));
        Assert.DoesNotContain("ShowVideo", mGame.TakeOutput());
    }

    [Fact]
    public void OnTheDeviceTheVideoAdsCloseEventRelives()
    {
        KillPlayer();
        Assert.Contains("OnBannerAdDisplay", mGame.TakeOutput());
        // The countdown shows the watch-ad button as ready once a video has loaded.
        mGame.Run("wait 2");
        Assert.True(Singleton<PlatformCaller>.instance.mIsVideoReady);
        Assert.True(GameObject.Find(Relive + "Btn_ReliveWatchAd").GetComponent<Button>().interactable);

        mGame.Run("click " + Relive + "Btn_ReliveWatchAd\nwait 0.04");
        string output = mGame.TakeOutput();
        Assert.Matches(new Regex("OnVideoAdPlayStart.*OnVideoAdPlayEnd.*OnVideoAdClose.*OnEvent_VideoAdClose", RegexOptions.Singleline), output);
        Assert.True(mCombat.mActorSword.IsAlive);
        Assert.False(UIWindowMgr.IsWndOpen<ReliveWnd>());
        // Closing the window asks for the next video, which is not ready yet.
        Assert.False(Singleton<PlatformCaller>.instance.mIsVideoReady);

        // A video that fails to load asks for another: until it loads, a tap shows the dialog.
        KillPlayer();
        mGame.Run("wait 2");
        Assert.True(GameObject.Find(Relive + "Btn_ReliveWatchAd").GetComponent<Button>().interactable);
        GameObject.Find("GameRoot").SendMessage("OnVideoAdFailed");
        Assert.False(Singleton<PlatformCaller>.instance.mIsVideoReady);
        mGame.Run("click " + Relive + "Btn_ReliveWatchAd");
        Assert.Equal("广告还没加载好，请稍后重试", Text("UIRoot/WndRootModel/ConfirmCancelWnd/txtContent"));
        Assert.False(mCombat.mActorSword.IsAlive);
        mGame.Run("click UIRoot/WndRootModel/ConfirmCancelWnd/Btn_Confirm");
        mGame.TakeOutput();
    }

    [Fact]
    public void IosVideoCallbackMapsItsCodes()
    {
        PlatformCaller caller = Singleton<PlatformCaller>.instance;
        GameObject root = GameObject.Find("GameRoot");
        root.SendMessage("adViewVideoDidGotNotifyEvent", "3");
        Assert.False(caller.mIsVideoReady);
        Assert.Contains("sss RequestVideo", mGame.TakeOutput());
        root.SendMessage("adViewVideoDidGotNotifyEvent", "2");
        Assert.True(caller.mIsVideoReady);

        KillPlayer();
        root.SendMessage("adViewVideoDidGotNotifyEvent", "1");
        Assert.True(UIWindowMgr.IsWndOpen<ReliveWnd>());
        root.SendMessage("adViewVideoDidGotNotifyEvent", "8");
        Assert.False(UIWindowMgr.IsWndOpen<ReliveWnd>());
        mGame.Run("wait 0.04");
        Assert.True(mCombat.mActorSword.IsAlive);
        Assert.Contains("AdViewEventType_StartLoadAd", mGame.TakeOutput());
    }

    [Fact]
    public void QuitRightAfterDeathsStartsACleanSecondBattle()
    {
        // The swords that died in the constructor are still waiting their second before relive.
        mGame.Run("click " + Battle + "Btn_Quit");
        mGame.StartBattle();
        mGame.Run("wait 1.2");
        Assert.Equal(8, mCombat.mActorSwords.Select(s => s.mBindBattleActor.id).Distinct().Count());
        Assert.Equal(8, mCombat.mActorSwords.Count);
        // None of the old battle's dead comes back as a second copy of a sword.
        Assert.Empty(mCombat.mReliveList);
        mGame.TakeOutput();
    }

    [Fact]
    public void GivingUpEndsTheBattleAndKeepsTheBestKillCount()
    {
        LocalPrefab.SetInt(LocalPrefab.Key.HisKillNum.ToString(), 2);
        mCombat.mActorSword.mKillNum = 3;
        KillPlayer();
        mGame.Run("click " + Relive + "Btn_Close");
        Assert.False(mCombat.mIsInCombat);
        Assert.True(UIWindowMgr.IsWndOpen<GameLobbyWnd>());
        Assert.False(UIWindowMgr.IsWndOpen<BattleWnd>());
        Assert.Equal(3, LocalPrefab.GetInt(LocalPrefab.Key.HisKillNum.ToString()));
        Assert.Equal("3", Digits(GameFixture.Lobby + "ImgNumCtrl"));

        // The countdown running out gives up too; a lower count leaves the best one.
        mGame.StartBattle();
        mGame.Run("wait 0.04");
        mEnemy = mCombat.mActorSwords.First(s => s != mCombat.mActorSword);
        mCombat.mActorSword.mKillNum = 1;
        KillPlayer();
        mGame.Run("wait 5.5");
        Assert.False(mCombat.mIsInCombat);
        Assert.True(UIWindowMgr.IsWndOpen<GameLobbyWnd>());
        Assert.Equal(3, LocalPrefab.GetInt(LocalPrefab.Key.HisKillNum.ToString()));
        mGame.TakeOutput();
    }
}

public class QuitTests
{
    [Fact]
    public void QuitReturnsToTheLobbyAndASecondBattleStartsOnTheDevice()
    {
        const string Lobby = GameFixture.Lobby;
        string dir = PlayerProcess.NewGameDir();
        var run = PlayerProcess.Run(dir, "type " + Lobby + "InputField Alice\nclick " + Lobby + "Btn_Start\nwait 2.5\nclick " + GameFixture.Battle + "Btn_Quit\nshow\nclick " + Lobby + "Btn_Start\nwait 0.6\nshow", "Android");

        string[] screens = run.Out.Split("[ui] UIRoot\n");
        Assert.Contains(Lobby + "InputField input=Alice\n", screens[1]);
        Assert.DoesNotContain("BattleWnd", screens[1]);
        Assert.DoesNotContain("[world] Alice", screens[1]);
        Assert.Contains(GameFixture.Battle + "RankPanel/TxtViewNum text=观战人数: 8\n", screens[2]);
        Assert.Contains("[world] Alice ", screens[2]);
        Assert.DoesNotContain("GameLobbyWnd", screens[2]);
        Assert.Contains("OnVideoAdReady", screens[0]);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dir, "persistent/AssetBundles/userrecord.csv")));
        Assert.Equal(string.Empty, run.Err);
    }
}
