/*
 * The rules that every job rests on: the config table loader, the save record, Deamon and
 * Heartbeat, and the named coroutine service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The fields match the test table's header columns, id through label, by name and order.
/// </summary>
public class CsvTestRow : CsvFile
{
    public int id;
    public List<int> items;
    public Vector3 pos;
    public int count;
    public string label;
}

/// <summary>
/// mDriven counts Drive calls, and mPending is the value IsPending reports to the Deamon.
/// </summary>
public class DrivenAction : IDrivedAction
{
    public int mDriven;
    public bool mPending;

    public bool IsPending()
    {
        return mPending;
    }

    public void Drive(float elapseSec)
    {
        mDriven++;
    }
}

[Collection("game")]
public class RulesTests
{
    GameFixture mGame;

    public RulesTests(GameFixture game)
    {
        mGame = game;
    }

    [Fact]
    public void ScrambledCsvLoadsBackIntoRows()
    {
        string csv = Path.Combine(Application.dataPath, "LocalSet", "testrow.csv");
        // Row 1 has a space in its list and an empty count. Row 2 has an empty list and an empty
        // vector part. Row 3 repeats key 1. Row 4 has only three of five fields.
        File.WriteAllText(csv, "id,items,pos,count,label\n1,3; 5;7,1;2.5;0,,one\n2,,1;;3,4,two\n1,9,0;0;0,9,again\n3,1,0;0;0\n4,1,0;0;0,1,after\n");
        CsvFileMgr.CopyLocalSet();
        File.Delete(csv);
        // CopyLocalSet turns the deleted source into a .bytes resource. That resource must not
        // start with the plain header text.
        Assert.NotEqual("id", File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "LocalSet", "testrow.bytes")).Substring(0, 2));

        Resources.UnloadUnusedAssets();
        Dictionary<int, CsvTestRow> table = null;
        // LoadCsvFile is private, static and generic over key and row types. Its table comes back
        // through args[0], so the parameter is filled by reference.
        MethodInfo load = typeof(CsvFileMgr).GetMethod("LoadCsvFile", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(typeof(int), typeof(CsvTestRow));
        object[] args = new object[] { table };
        // A device that writes decimals with a comma reads the tables' dotted decimals all the same.
        using CommaDecimals comma = new CommaDecimals();
        // Parsing runs under the comma culture, so "2.5" must still read as two and a half.
        load.Invoke(null, args);
        table = (Dictionary<int, CsvTestRow>)args[0];

        // Row 3 repeats key 1 and is dropped; the short row 4 ends parsing, so row 5 is never read.
        Assert.Equal(new int[] { 1, 2 }, table.Keys);
        Assert.Equal(new List<int> { 3, 5, 7 }, table[1].items);
        Assert.Empty(table[2].items);
        Assert.Equal(2.5f, table[1].pos.y);
        // "1;;3" gives a zero for the empty middle part: (1, 0, 3).
        Assert.Equal(new Vector3(1, 0, 3), table[2].pos);
        // The general table's float is read under the same comma culture.
        Assert.Equal(0.2f, CsvGeneral.GetFloat((int)GeneralKey.CodeSpeedUpTime));
        Assert.Equal(0, table[1].count);
        Assert.Equal("one", table[1].label);
        // TakeErrors returns the duplicate-key error without asserting. It also clears the buffer,
        // so later TakeOutput calls do not fail on it.
        Assert.Contains("Key重复", mGame.TakeErrors());
    }

    [Fact]
    public void SavedValuesReadBackAfterInitReloadsTheRecord()
    {
        // A float saved on a device that writes decimals with a comma keeps the record readable.
        using CommaDecimals comma = new CommaDecimals();
        LocalPrefab.SetInt("TestInk", 42);
        LocalPrefab.SetString("TestName", "Bob");
        LocalPrefab.SetFloat("TestVolume", 0.25f);
        LocalPrefab.Delete("TestGone");
        string record = Path.Combine(CsvFileMgr.RECORD_PATH, "userrecord.csv");
        // Setting a value does not write it into the record file at once.
        Assert.DoesNotContain("TestInk", File.ReadAllText(record));

        // Forget what is held in memory, as a new start would, then load the record file again.
        ((Dictionary<string, string>)typeof(LocalPrefab).GetField("playerPrefabDict", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        // Init refills the cleared dictionary, and every read below must come from it.
        LocalPrefab.Init();

        Assert.Equal(42, LocalPrefab.GetInt("TestInk"));
        Assert.Equal("Bob", LocalPrefab.GetString("TestName"));
        Assert.Equal(0.25f, LocalPrefab.GetFloat("TestVolume"));
        Assert.Equal(7, LocalPrefab.GetInt("TestMissing", 7));
        // "TestName" holds "Bob", which is not an int, so the default 7 comes back just as for a
        // missing key.
        Assert.Equal(7, LocalPrefab.GetInt("TestName", 7));
        Assert.Equal(string.Empty, LocalPrefab.GetString("TestMissing"));
        Assert.Equal(1000, LocalPrefab.GetInt(LocalPrefab.Key.InkNum.ToString()));
        mGame.TakeOutput();
    }

    [Fact]
    public void DeamonAppliesAdditionsBeforeRemovals()
    {
        Deamon deamon = new Deamon();
        DrivenAction a = new DrivenAction();
        DrivenAction pending = new DrivenAction();
        pending.mPending = true;

        deamon.RegisterAsDrivedAction(a);
        deamon.RegisterAsDrivedAction(pending);
        // a is added and removed before any Update. The pending action is never driven, so both
        // counts stay 0.
        deamon.UnRegisterAsDrivedAction(a);
        deamon.Update(0.1f);
        Assert.Equal(0, a.mDriven);
        Assert.Equal(0, pending.mDriven);

        deamon.RegisterAsDrivedAction(a);
        // One Update while registered drives a once. After it is unregistered, the next Update
        // adds nothing.
        deamon.Update(0.1f);
        deamon.UnRegisterAsDrivedAction(a);
        deamon.Update(0.1f);
        Assert.Equal(1, a.mDriven);

        deamon.RegisterAsDrivedAction(a);
        deamon.RegisterAsDrivedAction(a);
        deamon.Update(0.1f);
        // Registering a twice drives it twice in one Update: 1 + 2 = 3.
        Assert.Equal(3, a.mDriven);
    }

    [Fact]
    public void HeartbeatFiresAgainEachIntervalUntilStopped()
    {
        Heartbeat heartbeat = new Heartbeat();
        int beats = 0;
        Action beat = () => beats++;
        heartbeat.RegisterHeartbeat(HeartbeatType.Tactics, beat);
        heartbeat.RegisterHeartbeat(HeartbeatType.Tactics, beat);
        heartbeat.SetHeartbeatInterval(HeartbeatType.Tactics, 0.4f);
        Thread.Sleep(5);
        // Two Drives within the first 0.4 s give one beat in total, despite the doubled
        // registration.
        heartbeat.Drive();
        heartbeat.Drive();
        Assert.Equal(1, beats);

        // Heartbeat measures real time, so Thread.Sleep is used instead of game waits. Each 420 ms
        // sleep passes the 0.4 s interval, so each Drive fires once: 1 + 2 = 3.
        Thread.Sleep(420);
        heartbeat.Drive();
        Thread.Sleep(420);
        heartbeat.Drive();
        Assert.Equal(3, beats);

        heartbeat.StopHeartbeat(HeartbeatType.Tactics);
        Thread.Sleep(420);
        heartbeat.Drive();
        Assert.Equal(3, beats);

        // A zero interval is refused with a logged error. After UnRegister, a new valid interval
        // drives nothing, so beats stays 3.
        heartbeat.SetHeartbeatInterval(HeartbeatType.Tactics, 0f);
        Assert.Contains("心跳间隔设置不合法", mGame.TakeErrors());
        heartbeat.UnRegisterHeartbeat(HeartbeatType.Tactics, beat);
        heartbeat.SetHeartbeatInterval(HeartbeatType.Tactics, 0.1f);
        Thread.Sleep(5);
        heartbeat.Drive();
        Assert.Equal(3, beats);
    }

    /// <summary>
    /// Count logs Time.time at four points: at once, after 0.5 s, one frame later, and after
    /// another 0.5 s.
    /// </summary>
    static IEnumerator Count(List<float> steps)
    {
        steps.Add(Time.time);
        yield return new WaitForSeconds(0.5f);
        steps.Add(Time.time);
        yield return null;
        steps.Add(Time.time);
        yield return new WaitForSeconds(0.5f);
        steps.Add(Time.time);
    }

    [Fact]
    public void CoroutineServiceWaitsGameTimeAndStopsByName()
    {
        List<float> steps = new List<float>();
        int ended = 0;
        // The first step runs during dispatch, so steps already holds one entry before any wait.
        Coroutine.DispatchService(Count(steps), null, () => ended++, "test_count");
        float start = Time.time;
        Assert.Single(steps);

        mGame.Run("wait 0.4");
        Assert.Single(steps);
        mGame.Run("wait 0.2");
        // At 0.6 s the 0.5 s wait is over and one more frame has passed, so there are three
        // entries. That frame lasted 0.03 to 0.04 s.
        Assert.Equal(3, steps.Count);
        Assert.InRange(steps[1] - start, 0.49f, 0.54f);
        Assert.InRange(steps[2] - steps[1], 0.03f, 0.04f);

        // Stopping by name ends the coroutine before its fourth step and does not call its end
        // callback.
        Coroutine.StopCoroutine("test_count");
        mGame.Run("wait 0.6");
        Assert.Equal(3, steps.Count);
        Assert.Equal(0, ended);

        // A second dispatch under a running name stops the first one.
        List<float> first = new List<float>();
        List<float> second = new List<float>();
        Coroutine.DispatchService(Count(first), null, null, "test_count");
        Coroutine.DispatchService(Count(second), null, () => ended++, "test_count");
        // 1.2 s covers 0.5 s + one frame + 0.5 s. The second coroutine finishes all four steps and
        // ends once, while the first, stopped by the second dispatch, keeps only its first entry.
        mGame.Run("wait 1.2");
        Assert.Single(first);
        Assert.Equal(4, second.Count);
        Assert.Equal(1, ended);
        mGame.TakeOutput();
    }
}
