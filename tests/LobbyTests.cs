/*
 * Issue 3: the start, the lobby, the guide, the confirm dialog and the tips. The lobby jobs run
 * the built player on scripted input; the dialog and tips run in the test's own game.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Each test here gives the player a fresh folder, so no save record exists when it starts. The
    /// player is a separate process, so nothing carries over between these tests.
    /// </summary>
    const string Lobby = GameFixture.Lobby;
    /// <summary>
    /// Guide has no trailing slash. It serves both as a bare prefix in DoesNotContain checks and,
    /// with "/Btn_Close" appended, as the close button's path.
    /// </summary>
    const string Guide = "UIRoot/WndPopUp/GuideWnd";

    [Fact]
    public void FirstStartSeedsTheRecordAndOpensTheGuide()
    {
        string dir = PlayerProcess.NewGameDir();
        // Run appends "quit" to the script, so this player boots, prints one screen and ends.
        var run = PlayerProcess.Run(dir, "show");

        Assert.Equal(string.Empty, run.Err);
        // A first start shows 1000 ink, the default name and a best kill count of 0. The count is
        // drawn as a single digit sprite, Num0, with no second digit object.
        Assert.Contains(Lobby + "TxtInk text=1000\n", run.Out);
        Assert.Contains(Lobby + "InputField input=无名\n", run.Out);
        Assert.Contains(Lobby + "ImgNumCtrl/Num0 sprite=0\n", run.Out);
        Assert.DoesNotContain(Lobby + "ImgNumCtrl/Num1", run.Out);
        Assert.Contains(Guide + "/Btn_Close\n", run.Out);

        // The record is written inside the game folder and decoded as UTF-8 text. After a first
        // start that only shows the lobby, it holds neither the InkNum key nor player_prefab.
        byte[] record = File.ReadAllBytes(Path.Combine(dir, "Assets/LocalSet/AssetBundles/userrecord.csv"));
        Assert.DoesNotContain("InkNum", Encoding.UTF8.GetString(record));
        Assert.DoesNotContain("player_prefab", Encoding.UTF8.GetString(record));
    }

    [Fact]
    public void SecondStartKeepsTheSavedRecordWithoutTheGuide()
    {
        string dir = PlayerProcess.NewGameDir();
        // The first run types a name, starts a battle and quits, all in the same folder. The
        // second run then boots from the record that the first one saved.
        PlayerProcess.Run(dir, "type " + Lobby + "InputField Alice\nclick " + Lobby + "Btn_Start\nclick UIRoot/WndRootNormal/BattleWnd/Btn_Quit");
        var run = PlayerProcess.Run(dir, "show");

        Assert.Equal(string.Empty, run.Err);
        Assert.Contains(Lobby + "InputField input=Alice\n", run.Out);
        Assert.Contains(Lobby + "TxtInk text=1000\n", run.Out);
        Assert.Contains(Lobby + "ImgNumCtrl/Num0 sprite=0\n", run.Out);
        Assert.DoesNotContain(Guide, run.Out);
    }

    [Fact]
    public void GuideClosesAndOpensAgain()
    {
        var run = PlayerProcess.Run(PlayerProcess.NewGameDir(), "click " + Guide + "/Btn_Close\nshow\nclick " + Lobby + "Btn_Guide\nshow");

        // Each button click prints one click-sound line. Splitting on it turns two clicks into
        // three parts: the first screen, the screen after closing the guide, and the screen after
        // reopening it.
        string[] screens = run.Out.Split("[sound] btn_click\n");
        Assert.Equal(3, screens.Length);
        Assert.DoesNotContain(Guide, screens[1]);
        Assert.Contains(Guide + "/Btn_Close\n", screens[2]);
    }

    [Fact]
    public void EmptyNameAsksForANameAndStaysInTheLobby()
    {
        // "InputField " followed by a newline types an empty name. After the dialog is confirmed,
        // a short wait lets it close before the second show.
        var run = PlayerProcess.Run(PlayerProcess.NewGameDir(), "type " + Lobby + "InputField \nclick " + Lobby + "Btn_Start\nshow\nclick UIRoot/WndRootModel/ConfirmCancelWnd/Btn_Confirm\nwait 0.1\nshow");

        string[] screens = run.Out.Split("[sound] btn_click\n");
        // The dialog text and buttons are checked in the output printed before the first
        // click-sound line.
        Assert.Contains("ConfirmCancelWnd/txtContent text=请先输入名字\n", screens[0]);
        Assert.Contains("ConfirmCancelWnd/Btn_Confirm\n", screens[0]);
        Assert.DoesNotContain("ConfirmCancelWnd/Btn_Cancel", screens[0]);
        Assert.DoesNotContain("ConfirmCancelWnd", screens[1]);
        Assert.Contains(Lobby + "InputField input=\n", screens[1]);
        // Across the whole run, neither the battle window nor the start sound appears, so the
        // empty name never started a round.
        Assert.DoesNotContain("BattleWnd", run.Out);
        Assert.DoesNotContain("[sound] start", run.Out);
    }

    [Fact]
    public void LobbyButtonsPlayTheClickSound()
    {
        var run = PlayerProcess.Run(PlayerProcess.NewGameDir(), "click " + Lobby + "Btn_AddInk\nclick " + Lobby + "Btn_Share\nclick " + Lobby + "Btn_RemoveAd");

        // The brackets are escaped for the regex. Three clicks must give exactly three click
        // sounds, one per button.
        Assert.Equal(3, Regex.Matches(run.Out, @"\[sound\] btn_click").Count);
        Assert.Equal(string.Empty, run.Err);
    }
}

/// <summary>
/// This class is in the "game" collection, so it shares the in-process fixture and runs one test at
/// a time.
/// </summary>
[Collection("game")]
public class DialogTests
{
    const string Dialog = "UIRoot/WndRootModel/ConfirmCancelWnd/";
    GameFixture mGame;

    public DialogTests(GameFixture game)
    {
        mGame = game;
    }

    /// <summary>
    /// Each row gives a dialog type and the button names that should exist. A null marks a button
    /// that must be absent and is never clicked.
    /// </summary>
    [Theory]
    [InlineData(ConfirmCancelWndType.OnlyConfirm, "Btn_Confirm", null)]
    [InlineData(ConfirmCancelWndType.OnlyCancel, null, "Btn_Cancel")]
    [InlineData(ConfirmCancelWndType.Both, "Btn_Confirm", "Btn_Cancel")]
    public void ConfirmDialogShowsItsButtonsAndEachRunsItsCallback(ConfirmCancelWndType type, string confirm, string cancel)
    {
        // The dialog is opened anew for each button, because a click closes it.
        foreach (string button in new string[] { confirm, cancel })
        {
            if (button == null)
            {
                continue;
            }
            string called = null;
            // Each callback records the name of its own button. Equality with the clicked name
            // proves that the matching callback ran, not the other one.
            UIWindowMgr.OpenConfirmCancelWnd(type, "Title", "Body", () => called = "Btn_Confirm", () => called = "Btn_Cancel");
            Assert.Equal("Body", GameObject.Find(Dialog + "txtContent").GetComponent<Text>().text);
            // GameObject.Find returns null for an object that is missing or inactive, so a hidden
            // button counts as absent.
            Assert.Equal(confirm != null, GameObject.Find(Dialog + "Btn_Confirm") != null);
            Assert.Equal(cancel != null, GameObject.Find(Dialog + "Btn_Cancel") != null);

            mGame.Run("click " + Dialog + button);
            Assert.Equal(button, called);
            Assert.False(UIWindowMgr.IsWndOpen<ConfirmCancelWnd>());
            // TakeOutput also asserts that nothing went to the error stream, and it clears both
            // buffers.
            Assert.Contains("[sound] btn_click", mGame.TakeOutput());
        }
    }

    [Fact]
    public void TipsJoinTheOpenWindowMoveAndCloseItAfterTheLast()
    {
        UIWindowMgr.ShowTips("first");
        Transform first = GameObject.Find("UIRoot/WndRootModel/TipsWnd").transform.GetChild(0);
        // The first tip starts at the origin. After 0.5 s it must have risen to between 55 and 75.
        Assert.Equal(new Vector3(0, 0, 0), first.position);
        mGame.Run("wait 0.5");
        Assert.InRange(first.position.y, 55f, 75f);

        // The second tip joins the same open TipsWnd as its second child. It starts at the given
        // start point, heading for (100, 300).
        UIWindowMgr.ShowTips("second", new Vector3(100, 0, 0), new Vector3(100, 300, 0));
        Transform tips = GameObject.Find("UIRoot/WndRootModel/TipsWnd").transform;
        Assert.Equal(2, tips.childCount);
        Transform second = tips.GetChild(1);
        Assert.Equal("second", second.GetComponent<TipItemCtrl>().txtContent.text);
        Assert.Equal(new Vector3(100, 0, 0), second.position);

        // At 1.6 s after the first tip, that tip is inactive and gone from the window. The window
        // stays open for the second tip, now between 200 and 300.
        mGame.Run("wait 1.1");
        Assert.True(UIWindowMgr.IsWndOpen<TipsWnd>());
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(1, tips.childCount);
        Assert.InRange(second.position.y, 200f, 300f);

        mGame.Run("wait 0.5");
        Assert.False(UIWindowMgr.IsWndOpen<TipsWnd>());

        // A round's scene loads destroy the recycled tips; the next tip is a new one that moves on.
        mGame.StartBattle();
        // One short wait lets the battle start before QuitBattle closes it and clears the buffers.
        mGame.Run("wait 0.04");
        mGame.QuitBattle();
        UIWindowMgr.ShowTips("third");
        // 1.6 s is long enough for a tip shown from the origin to finish, so the window must be
        // closed by then.
        mGame.Run("wait 1.6");
        Assert.False(UIWindowMgr.IsWndOpen<TipsWnd>());
        mGame.TakeOutput();
    }
}
