/*
 * Fires registered callbacks per HeartbeatType on a wall-clock schedule that is checked whenever
 * Drive is called. Three maps hold the state: the callback list, the interval in seconds and the
 * next due time for each type. SetHeartbeatInterval starts a type and makes it due from that
 * moment, and Drive fires every type whose due time has passed. StopHeartbeat drops the schedule
 * but leaves the callbacks registered, so setting an interval again resumes them.
 */
using System;
using System.Collections.Generic;

public class Heartbeat {
    Dictionary<HeartbeatType, List<Action>> mHeartbeatHooks = new Dictionary<HeartbeatType, List<Action>>();
    Dictionary<HeartbeatType, float> mIntervalMap = new Dictionary<HeartbeatType, float>();
    Dictionary<HeartbeatType, DateTime> mNextHeartbeatTime = new Dictionary<HeartbeatType, DateTime>();

    void DoHeartbeat(HeartbeatType type) {

        // 更新下次心跳时间
        if (!mIntervalMap.ContainsKey(type)) {
            LogMgr.Log(ClientLogType.Error, "mIntervalMap 没有type={0}", type);
            return;
        }

        float interval = mIntervalMap[type];
        DateTime now = DateTime.Now;
        if (!mNextHeartbeatTime.ContainsKey(type)) {
            mNextHeartbeatTime.Add(type, now.AddSeconds(interval));
        } else {
            // The next time advances from the previous due time, not from now, so a late Drive
            // catches up one interval per call. With interval 1s, due 10.0 and Drive at 12.5, it
            // fires and becomes due at 11.0, which is still in the past.
            mNextHeartbeatTime[type] = mNextHeartbeatTime[type].AddSeconds(interval);
        }

        if (mHeartbeatHooks.ContainsKey(type)) {
            for (int i = 0; i < mHeartbeatHooks[type].Count; ++i) {
                mHeartbeatHooks[type][i].Invoke();
            }
        }
    }

    public void Drive() {
        DateTime now = DateTime.Now;
        // Due types are gathered first because DoHeartbeat writes to mNextHeartbeatTime, which
        // cannot change while the foreach enumerates it.
        List<HeartbeatType> dueTypes = new List<HeartbeatType>();
        foreach (KeyValuePair<HeartbeatType, DateTime> kv in mNextHeartbeatTime) {
            if (now > kv.Value) {
                dueTypes.Add(kv.Key);
            }
        }

        for (int i = 0; i < dueTypes.Count; ++i) {
            DoHeartbeat(dueTypes[i]);
        }
    }

    // 设置心跳间隔值
    // 如果该type类型已经存在，只更新间隔值
    // 如果不存在，就按照新的type类型处理
    public void SetHeartbeatInterval(HeartbeatType type, float interval) {
        // Intervals within 0.01 of zero are refused; negative values pass this check.
        if (Game.FloatEqual(interval, 0.0f)) {
            LogMgr.Log(ClientLogType.Error, "心跳间隔设置不合法interval={0}", interval);
            return;
        }

        DateTime now = DateTime.Now;

        if (mIntervalMap.ContainsKey(type)) {
            mIntervalMap[type] = interval;
        } else {
            mIntervalMap.Add(type, interval);
        }

        // 如果没有记录下次心跳时间，以现在作为下次心跳时间
        if (!mNextHeartbeatTime.ContainsKey(type)) {
            mNextHeartbeatTime.Add(type, now);
        }
    }

    public void StopHeartbeat(HeartbeatType type) {
        if (mIntervalMap.ContainsKey(type)) {
            mIntervalMap.Remove(type);
        }

        if (mNextHeartbeatTime.ContainsKey(type)) {
            mNextHeartbeatTime.Remove(type);
        }
    }

    public void StopAllHeartbeat() {
        mIntervalMap.Clear();
        mNextHeartbeatTime.Clear();
    }

    public void RegisterHeartbeat(HeartbeatType type, Action action) {
        if (!mHeartbeatHooks.ContainsKey(type)) {
            mHeartbeatHooks.Add(type, new List<Action>() { action });
        } else {
            if (mHeartbeatHooks[type].IndexOf(action) == -1) {
                mHeartbeatHooks[type].Add(action);
            }
        }
    }

    public void UnRegisterHeartbeat(HeartbeatType type, Action action) {
        if (!mHeartbeatHooks.ContainsKey(type)) {
            return;
        }

        if (mHeartbeatHooks[type].IndexOf(action) != -1) {
            mHeartbeatHooks[type].Remove(action);
        }
    }
}
