/*
 * Stand-in for Unity's Application, Screen, QualitySettings, Time and Debug. The platform is the
 * desktop player unless the environment variable UNITY_PLATFORM names Android or IPhonePlayer.
 * dataPath is the Assets folder under the working directory, and persistentDataPath is the folder
 * persistent beside it.
 */
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        ChineseSimplified = 40,
        ChineseTraditional = 41
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static RuntimePlatform platform
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
                RuntimePlatform value;
                if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, true, out value))
                {
                    return value;
                }
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                return CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "zh"
                    ? SystemLanguage.Chinese : SystemLanguage.English;
            }
        }

        public static string dataPath
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets"); }
        }

        public static string persistentDataPath
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "persistent"); }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout = SleepTimeout.NeverSleep;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Time
    {
        /** Seconds of game time in the last frame: 1/targetFrameRate. */
        public static float deltaTime { get; internal set; }
        /** Game time at the start of this frame. */
        public static float time { get; internal set; }
    }

    /** Prints to the console: logs to standard output, warnings and errors to standard error. */
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
