/*
 * Stand-in for the Android device: AndroidJavaClass and AndroidJavaObject play the Unity activity
 * and its ad network. Their answers go to the object GameRoot, as the native side's
 * UnitySendMessage would send them: on "requestVideo" a video loads for 2 s of game time and then
 * OnVideoAdReady is sent; "addBannerAd" sends OnBannerAdDisplay; "showVideo" sends
 * OnVideoAdPlayStart, OnVideoAdPlayEnd and OnVideoAdClose.
 */
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return fieldName == "currentActivity" ? (FieldType)(object)new AndroidJavaObject() : default(FieldType);
        }

        public void Call(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "requestVideo":
                    EngineLoop.After(2f, () => Send("OnVideoAdReady"));
                    break;
                case "addBannerAd":
                    EngineLoop.After(0f, () => Send("OnBannerAdDisplay"));
                    break;
                case "showVideo":
                    EngineLoop.After(0f, () => Send("OnVideoAdPlayStart"));
                    EngineLoop.After(0f, () => Send("OnVideoAdPlayEnd"));
                    EngineLoop.After(0f, () => Send("OnVideoAdClose"));
                    break;
                default:
                    throw new InvalidOperationException("no Java method " + methodName);
            }
        }

        static void Send(string message)
        {
            GameObject root = GameObject.Find("GameRoot");
            if (root != null)
            {
                root.SendMessage(message);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
