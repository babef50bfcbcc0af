/*
 * Issue 4: the battle. The start, the AI and the joystick run the built player on scripted
 * input; the jobs that need a fixed layout run in the test's own game.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks the battle in two ways. BattleTests starts a new player process for each test with a
/// script of typing, clicks, drags, waits and show commands, then reads the screens it prints.
/// ArenaTests drives the shared GameFixture game in-process and inspects CombatMgr's swords
/// directly. Swords turns one printed screen into each object's x, y and angle by name, so a test
/// can compare the screens printed by successive show commands. xUnit builds a new ArenaTests for
/// each test: the constructor starts a battle and Dispose quits it, and the game collection runs
/// its tests one at a time.
/// </summary>
public class BattleTests
{
    const string Lobby = GameFixture.Lobby;
    const string Battle = GameFixture.Battle;
    /// <summary>
    /// Types the name Alice into the lobby's input field and clicks Btn_Start; every BattleTests
    /// script begins with it.
    /// </summary>
    const string Start = "type " + Lobby + "InputField Alice\nclick " + Lobby + "Btn_Start\n";

    /** The world root objects of one screen that `show` printed: name, x, y and angle. */
    static Dictionary<string, float[]> Swords(string screen)
    {
        Dictionary<string, float[]> swords = new Dictionary<string, float[]>();
        // Each match captures the name, x and y (joined by a semicolon) and the angle from a
        // "[world] name pos=x;y angle=a" line; a name printed twice keeps its last values.
        foreach (Match m in Regex.Matches(screen, @"\[world\] (\S+) pos=(\S+);(\S+) angle=(\S+)"))
        {
            // Objects with these names are dropped, so the count holds only the remaining roots;
            // the start test expects exactly eight.
            if (!new string[] { "GameRoot", "go_music", "go_audio", "Main", "MainStage", "scene_1", "suijian2" }.Contains(m.Groups[1].Value))
            {
                swords[m.Groups[1].Value] = new float[] { Parse(m.Groups[2].Value), Parse(m.Groups[3].Value), Parse(m.Groups[4].Value) };
            }
        }
        return swords;
    }

    static float Parse(string value)
    {
        // The invariant culture reads "1.5" the same on any machine locale.
        return float.Parse(value, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void StartWithANameSavesItAndFillsTheArena()
    {
        string dir = PlayerProcess.NewGameDir();
        var run = PlayerProcess.Run(dir, Start + "wait 0.6\nshow");

        Assert.Equal(string.Empty, run.Err);
        Assert.Contains("[sound] start", run.Out);
        Assert.DoesNotContain("GameLobbyWnd", run.Out);
        Dictionary<string, float[]> swords = Swords(run.Out);
        // Eight objects: Alice and seven others, and each other name must appear as a ",name" line
        // in one of the two nickname files.
        Assert.Equal(8, swords.Count);
        Assert.Contains("Alice", swords.Keys);
        string names = File.ReadAllText(Path.Combine(dir, "Assets/LocalSet/nicknameen.csv")) + File.ReadAllText(Path.Combine(dir, "Assets/LocalSet/nicknamecn.csv"));
        Assert.All(swords.Keys.Where(n => n != "Alice"), n => Assert.Contains("," + n + "\n", names));
        foreach (string name in swords.Keys)
        {
            Assert.Contains(Battle + "Players/" + name + "/TxtName text=<color=", run.Out);
        }
        Assert.Contains(Battle + "RankPanel/MyRank/TxtName text=<color=#ff5050>Alice</color>", run.Out);
        // Exactly three ranked entries are listed besides MyRank.
        Assert.Equal(3, Regex.Matches(run.Out, @"RankPanel/Rank\d/TxtName text=").Count);
        Assert.Contains(Battle + "RankPanel/TxtViewNum text=观战人数: 8\n", run.Out);

        byte[] record = File.ReadAllBytes(Path.Combine(dir, "Assets/LocalSet/AssetBundles/userrecord.csv"));
        // The saved record is read raw and passed through FileConfuse before it is decrypted; the
        // resulting text must hold Name=Alice;.
        FileFormatter.FileConfuse(record);
        Assert.Contains("Name=Alice;", FileFormatter.DecryptStringFromBytes(record));
    }

    [Fact]
    public void AiSwordsTurnAndMoveWithinTheBounds()
    {
        var run = PlayerProcess.Run(PlayerProcess.NewGameDir(), Start + "show\nwait 4\nshow");

        // Each show begins with this header, so screens[0] is the output before the first show and
        // screens[1] is the first screen.
        string[] screens = run.Out.Split("[ui] UIRoot\n");
        Dictionary<string, float[]> before = Swords(screens[1]);
        Dictionary<string, float[]> after = Swords(screens[2]);
        int moved = 0;
        foreach (string name in after.Keys.Where(n => n != "Alice" && before.ContainsKey(n)))
        {
            float[] a = before[name], b = after[name];
            // A sword counts only if it both travelled more than 1 unit (x change plus y change)
            // and changed angle; for example, a move from (0, 0) to (0.6, 0.5) at an unchanged
            // angle covers 1.1 units but is not counted.
            moved += Math.Abs(a[0] - b[0]) + Math.Abs(a[1] - b[1]) > 1f && a[2] != b[2] ? 1 : 0;
        }
        Assert.True(moved >= 5, "AI swords that turned and moved: " + moved);
        // Every sword, Alice included, must stay within 16 units of the centre in x and 9.5 in y.
        Assert.All(after.Values, p => Assert.True(Math.Abs(p[0]) < 16f && Math.Abs(p[1]) < 9.5f));
    }

    [Fact]
    public void JoystickSteersThePlayerUntilDropped()
    {
        string stick = Battle + "DragHandleLeft";
        // The script drags the stick straight up, then to the right, and then drops it; the last
        // two shows are 0.4 s apart so that drift after the drop would show.
        var run = PlayerProcess.Run(PlayerProcess.NewGameDir(), Start + "drag " + stick + " 0 90\nwait 0.5\nshow\ndrag " + stick + " 90 0\nwait 1\nshow\ndrop " + stick + "\nwait 0.4\nshow\nwait 0.4\nshow");

        string[] screens = run.Out.Split("[ui] UIRoot\n");
        float[] up = Swords(screens[1])["Alice"];
        float[] right = Swords(screens[2])["Alice"];
        float[] dropped = Swords(screens[3])["Alice"];
        float[] still = Swords(screens[4])["Alice"];
        Assert.InRange(up[2], 85f, 95f);
        Assert.True(up[1] > 0.5f);
        // An angle near zero may read back just above 0 or just under 360, so both sides are
        // accepted.
        Assert.True(right[2] < 5f || right[2] > 355f);
        Assert.True(right[0] > up[0] + 1.5f);
        Assert.Equal(dropped[0], still[0]);
        // The camera's printed position must equal Alice's printed "x;y" text character for
        // character.
        Assert.Contains("Main Camera pos=" + Regex.Match(screens[4], @"Alice pos=(\S+)").Groups[1].Value + " ", screens[4]);
    }
}

[Collection("game")]
public class ArenaTests : IDisposable
{
    const string Battle = GameFixture.Battle;
    GameFixture mGame;
    CombatMgr mCombat = Singleton<CombatMgr>.instance;

    public ArenaTests(GameFixture game)
    {
        mGame = game;
        mGame.StartBattle();
        // Lets 0.04 s of game time pass after StartBattle before each test begins.
        mGame.Run("wait 0.04");
    }

    public void Dispose()
    {
        mGame.QuitBattle();
    }

    /** Takes the AI swords, all or all but one, out of the arena for a while (6 s). */
    ActorSword ClearArena(bool keepOne)
    {
        // The player's own sword is left out; with keepOne the loop starts at 1, so ai[0] survives
        // and is returned, and without it ai[0] dies too but is still returned.
        List<ActorSword> ai = mCombat.mActorSwords.Where(s => s != mCombat.mActorSword).ToList();
        for (int i = keepOne ? 1 : 0; i < ai.Count; i++)
        {
            ai[i].Die(string.Empty);
        }
        mGame.Run("wait 0.1");
        // Discards the output of the deaths, so later asserts see only what the test itself
        // causes.
        mGame.TakeOutput();
        return ai[0];
    }

    static bool Shown(ActorSword sword, string child)
    {
        // True when an object is found by the path of the sword's name and the child's name.
        GameObject go = GameObject.Find(sword.mName + "/" + child);
        return go != null;
    }

    [Fact]
    public void EnergyCubesArePickedUpAndComeBack()
    {
        List<EnergySpawn> spawns = mCombat.mScene.mEnergySpawns;
        Assert.Equal(4, spawns.Count);
        Assert.All(spawns, s => Assert.Equal(s.mEnergyNum, s.transform.childCount));

        ClearArena(false);
        ActorSword me = mCombat.mActorSword;
        me.mEnergy.Set(100);
        // Sorting by the negated count puts the spawn with the most cubes first.
        Transform spawn = spawns.OrderBy(s => -s.transform.childCount).First().transform;
        int before = spawn.childCount;
        Transform cube = spawn.GetChild(0);
        int near = 0;
        for (int i = 0; i < before; i++)
        {
            // The first cube is within the radius of itself, so near is at least one; each cube
            // picked adds 10 energy. For example, before = 6 and near = 2 give 120 energy, 4 cubes
            // left and a slider value of 120 / 200 = 0.6.
            near += Vector3.Distance(spawn.GetChild(i).position, cube.position) < me.mBindRobot.pick_up_radius ? 1 : 0;
        }
        List<string> names = Enumerable.Range(0, before).Select(i => spawn.GetChild(i).name).ToList();
        me.LocalMoveTo(cube.position);
        mGame.Run("wait 0.04");
        Assert.Equal(100 + 10 * near, me.mEnergy.Val);
        Assert.Equal(before - near, spawn.childCount);
        Assert.Equal((100 + 10 * near) / 200f, GameObject.Find(Battle + "SldEnergy").GetComponent<Slider>().value, 3);

        int[] levels = { 40, 100, 120, 150, 200 };
        // At 40 energy no look shows, at 100 jian_01, at 120 and 150 jian_02 and at 200 jian_03;
        // for each level, every other look must be hidden.
        string[] looks = { null, "jian_01", "jian_02", "jian_02", "jian_03" };
        for (int i = 0; i < levels.Length; i++)
        {
            me.mEnergy.Set(levels[i]);
            mGame.Run("wait 0.04");
            foreach (string look in new string[] { "jian_01", "jian_02", "jian_03" })
            {
                Assert.True((look == looks[i]) == Shown(me, look), levels[i] + " " + look + " " + me.mEnergy.Val);
            }
        }

        // A picked cube comes back after the spawn time, 5 s.
        me.LocalMoveTo(new Vector2(0, 0));
        mGame.Run("wait 4.8");
        Assert.Equal(before - near, spawn.childCount);
        mGame.Run("wait 0.3");
        // The spawn is refilled to six cubes, and at least one name differs from the original
        // ones, so a new cube was made rather than an old one shown again.
        Assert.Equal(6, spawn.childCount);
        Assert.Contains(Enumerable.Range(0, 6).Select(i => spawn.GetChild(i).name), n => !names.Contains(n));

        mGame.TakeOutput();
    }

    [Fact]
    public void SpeedUpCostsEnergyAndMovesFasterWhileHeld()
    {
        ClearArena(false);
        ActorSword me = mCombat.mActorSword;
        // Half a second of steering first, so that normal measures the distance covered in 0.5 s
        // once the sword is already moving.
        mGame.Run("drag " + Battle + "DragHandleLeft 90 0\nwait 0.5");
        float x0 = me.GetWorldPosition().x;
        mGame.Run("wait 0.5");
        float normal = me.GetWorldPosition().x - x0;

        mGame.Run("press " + Battle + "BtnSpeedUp");
        Assert.True(me.IsInSpeedUp);
        Assert.True(Shown(me, "speed_effect"));
        Assert.Contains("[sound] speed_up", mGame.TakeOutput());
        float x1 = me.GetWorldPosition().x;
        mGame.Run("wait 0.5");
        float fast = me.GetWorldPosition().x - x1;
        // While speeding, the sword must cover more than 1.8 times the normal distance in the same
        // 0.5 s, and the energy must fall into the range 140 to 180.
        Assert.True(fast > normal * 1.8f, "speeding " + fast + " against " + normal);
        Assert.InRange(me.mEnergy.Val, 140, 180);
        Assert.True(GameObject.Find(Battle + "SldEnergy").GetComponent<Slider>().value < 0.95f);

        mGame.Run("release " + Battle + "BtnSpeedUp\nwait 0.3");
        int energy = me.mEnergy.Val;
        Assert.False(me.IsInSpeedUp);
        Assert.False(Shown(me, "speed_effect"));
        float x2 = me.GetWorldPosition().x;
        mGame.Run("wait 0.5");
        // Once the button is released, no energy is spent and the speed returns to within 20% of
        // normal.
        Assert.Equal(energy, me.mEnergy.Val);
        Assert.InRange(me.GetWorldPosition().x - x2, normal * 0.8f, normal * 1.2f);

        me.mEnergy.Set(5);
        mGame.Run("wait 0.04");
        // At 5 energy the button shows the speed_off sprite, and pressing it neither starts
        // speeding nor spends energy.
        Assert.Equal("speed_off", GameObject.Find(Battle + "BtnSpeedUp").GetComponent<Image>().sprite.name);
        mGame.Run("press " + Battle + "BtnSpeedUp\nwait 0.5");
        Assert.False(me.IsInSpeedUp);
        Assert.Equal(5, me.mEnergy.Val);
        // Releases all held input so that none of it carries into the next test on the shared
        // game.
        mGame.Run("release " + Battle + "BtnSpeedUp\ndrop " + Battle + "DragHandleLeft");
        mGame.TakeOutput();
    }

    [Fact]
    public void SpeedingSwordKillsAndTheAiComesBackBlinking()
    {
        ActorSword enemy = ClearArena(true);
        ActorSword me = mCombat.mActorSword;
        // Both swords leave their unbeatable state so that contact between them counts.
        me.EndUnBeatableStatus();
        enemy.EndUnBeatableStatus();
        enemy.mEnergy.Set(5);
        mGame.Run("wait 0.04");

        // Neither is speeding: they only collide.
        enemy.LocalMoveTo(me.GetLocalPosition() + new Vector2(0.5f, 0));
        mGame.Run("wait 0.04");
        Assert.True(enemy.IsAlive && me.IsAlive);
        Assert.Contains("[sound] collision", mGame.TakeOutput());

        // The player speeds: a touch kills the enemy.
        enemy.LocalMoveTo(me.GetLocalPosition() + new Vector2(5f, 0));
        mGame.Run("press " + Battle + "BtnSpeedUp");
        enemy.LocalMoveTo(me.GetLocalPosition() + new Vector2(0.5f, 0));
        mGame.Run("wait 0.04\nrelease " + Battle + "BtnSpeedUp");
        Assert.False(enemy.IsAlive);
        Assert.True(me.IsAlive);
        Assert.Equal(1, me.mKillNum);
        // The one kill must show as a kill count of 1 and a rank score of 1.
        Assert.Equal(1, mCombat.GetRankPlayer(me.mBindBattleActor.id).mScore);
        Assert.True(GameFixture.DeathEffectAt(enemy.mDiePos));
        Assert.Contains("[sound] die", mGame.TakeOutput());

        mGame.Run("wait 0.6");
        Assert.Equal("<color=#ff5050>Tester</color>", GameObject.Find(Battle + "RankPanel/MyRank/TxtName").GetComponent<Text>().text);
        Assert.Equal("<color=#ff5050>1</color>", GameObject.Find(Battle + "RankPanel/MyRank/TxtScore").GetComponent<Text>().text);
        Assert.Equal("1", GameObject.Find(Battle + "ImgNumCtrl/Num0").GetComponent<Image>().sprite.name);

        // Waits for the enemy's relive time plus a 0.5 s margin.
        mGame.Run("wait " + (0.5f + enemy.mBindBattleActor.relive_time).ToString(CultureInfo.InvariantCulture));
        ActorSword back = mCombat.mActorSwords.Single(s => s.mName == enemy.mName);
        Assert.NotSame(enemy, back);
        Assert.True(back.IsAlive && back.IsUnBeatable());
        // The revived sword is a new object under the same name, alive, unbeatable and away from
        // where it died, and the death effect is gone.
        Assert.NotEqual(enemy.mDiePos, back.GetLocalPosition());
        Assert.False(GameFixture.DeathEffectAt(enemy.mDiePos));
        SpriteRenderer look = GameObject.Find(back.mName).GetComponent<SpriteRenderer>();
        float alpha = look.color.a;
        mGame.Run("wait 0.2");
        // Two readings of the alpha 0.2 s apart must differ and both stay below 1, which is how
        // the blinking shows.
        Assert.True(look.color.a < 1f && look.color.a != alpha, "alpha " + alpha + " then " + look.color.a);
        mGame.TakeOutput();
    }

    [Fact]
    public void NameLabelsFollowTheSwordsAndTheCameraThePlayer()
    {
        mGame.Run("drag " + Battle + "DragHandleLeft 0 90\nwait 1\ndrop " + Battle + "DragHandleLeft");
        Vector3 camera = Camera.main.transform.position;
        // The camera must sit on the player's world x and y; after a second of steering upward, y
        // has passed 1.
        Assert.Equal(mCombat.mActorSword.GetWorldPosition(), (Vector2)camera);
        Assert.True(camera.y > 1f);
        foreach (ActorSword sword in mCombat.mActorSwords.Where(s => s.IsAlive))
        {
            // For example, a sword 2 units right of the camera must have its label at x = 144.
            Vector3 label = GameObject.Find(Battle + "Players/" + sword.mName).transform.position;
            Vector2 p = sword.GetWorldPosition();
            // 720 screen pixels show 10 world units, so a unit is 72 pixels from the centre.
            Assert.Equal((p.x - camera.x) * 72f, label.x, 0.01);
            Assert.Equal((p.y - camera.y) * 72f, label.y, 0.01);
        }
        mGame.TakeOutput();
    }
}
