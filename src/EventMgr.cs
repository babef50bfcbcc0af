/*
 * Passes game events from their source to the handlers registered for that event type. Each
 * handler is registered under an owner name, and UnregisterEvent drops all of that owner's
 * handlers at once.
 */
using System;
using System.Collections.Generic;

/** 事件管理器：按事件类型分发事件 */
public class EventMgr {

    class Handler {
        public string mOwner;
        public EventMgrEventType mType;
        public Action<EventMgrEventType, MixedValue> mAction;
    }

    static List<Handler> mHandlers = new List<Handler>();

    public static void RegisterEvent(string owner, EventMgrEventType type, Action<EventMgrEventType, MixedValue> handler) {
        Handler h = new Handler();
        h.mOwner = owner;
        h.mType = type;
        h.mAction = handler;
        mHandlers.Add(h);
    }

    public static void UnregisterEvent(string owner) {
        mHandlers.RemoveAll((h) => h.mOwner == owner);
    }

    public static void FireEvent(EventMgrEventType type, MixedValue para) {
        // A handler may unregister while the event is being passed on, so a copy is walked.
        List<Handler> handlers = new List<Handler>(mHandlers);
        for (int i = 0; i < handlers.Count; i++) {
            if (handlers[i].mType == type && mHandlers.Contains(handlers[i])) {
                handlers[i].mAction(type, para);
            }
        }
    }
}
