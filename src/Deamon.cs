/*
 * Runs every registered IDrivedAction once per Update call, passing the time value straight to
 * Drive. Register and UnRegister only queue the action. The queues are applied at the start of the
 * next Update, additions first, so the driven list never changes while it is being walked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Deamon : Singleton<Deamon> {
    List<IDrivedAction> drivedActionList; // 值类型或者接口类型作为Dictionary的Key时候，GC非常严重，因为使用值类型的Hash算法
    List<IDrivedAction> removeList;
    List<IDrivedAction> addList;
    int count;

    public Deamon() {
        drivedActionList = new List<IDrivedAction>();
        removeList = new List<IDrivedAction>();
        addList = new List<IDrivedAction>();
    }

    /// <summary>
    /// Additions run before removals. So an action registered and then unregistered before the same
    /// Update is not driven, and an action registered twice is driven twice per Update.
    /// </summary>
    public void Update(float time) {
        count = addList.Count;
        for (int i = 0; i < count; i ++) {
            IDrivedAction action = addList[i];
            drivedActionList.Add(action);
        }
        addList.Clear();

        count = removeList.Count;
        for (int i = 0; i < count; i++) {
            IDrivedAction action = removeList[i];
            if (drivedActionList.IndexOf(action) != -1) {
                drivedActionList.Remove(action);
            }
        }
        removeList.Clear();

        count = drivedActionList.Count;
        for (int i = 0; i < count; i ++) {
            IDrivedAction action = drivedActionList[i];
            if (action.IsPending()) {
                continue;
            }
            action.Drive(time);
        }
    }

    public void Stop() {

    }

    public void RegisterAsDrivedAction(IDrivedAction action) {
        addList.Add(action);
    }

    public void UnRegisterAsDrivedAction(IDrivedAction action) {
        removeList.Add(action);
    }
}
