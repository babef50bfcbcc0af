/*
 * One-time startup. It fixes the frame rate, picks the language and loads config tables and saved
 * player data. It then creates a persistent root object that carries platform callbacks and the
 * Schedule loop, which drives Deamon every frame. RootGameObject must exist before components are
 * added to it, so CreateRootGameObject comes first.
 */
using UnityEngine;

/** 程序根节点，由Game场景启动调用，初始化游戏相关 */
public static class GameRoot {

    public static bool IsInit{ get; private set; }
    public static GameObject RootGameObject { get; private set; }

    public static void Init() {

        // Later calls return at once, so setup runs only one time per process.
        if (IsInit) { return; }
        IsInit = true;
        //设置明确的帧率，这样的话，不同机器运行游戏的性能是一样的
        Application.targetFrameRate = 30;
        // vSyncCount must be 0 for targetFrameRate to take effect.
        QualitySettings.vSyncCount = 0;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Singleton<LanguageMgr>.instance.Init();//根据平台初始化语言模块

        CsvFileMgr.LoadFile();
        LocalPrefab.Init();
        CreateRootGameObject();//与游戏主循环相关的

        // The platform callback and video request run only on Android and iOS.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            RootGameObject.AddComponent<PlatformCallBack>();
            Singleton<PlatformCaller>.instance.Init();
        }

        Schedule schedule = RootGameObject.AddComponent<Schedule>();
        // Deamon's Update receives each frame's delta time through Schedule.
        schedule.RegisterUpdate(Singleton<Deamon>.instance.Update);
        UIWindowMgr.Init();
        Singleton<SoundMgr>.instance.Init();

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            Singleton<PlatformCaller>.instance.RequestVideo();
        }
	// A missing key reads as 1. A fresh save is therefore seeded once with 1000 ink, 0 kills and
	// the default name, then flagged 0. Each set call also writes the whole record to file.
	int isFirstInited = LocalPrefab.GetInt(LocalPrefab.Key.IsFirstInited.ToString(), 1);
	if (isFirstInited == 1) {
	        LocalPrefab.SetInt(LocalPrefab.Key.IsFirstInited.ToString(), 0);
            LocalPrefab.SetInt(LocalPrefab.Key.InkNum.ToString(), 1000);
            LocalPrefab.SetInt(LocalPrefab.Key.HisKillNum.ToString(), 0);
            LocalPrefab.SetString(LocalPrefab.Key.Name.ToString(), "无名");
	} 
    }
     

    /** 生成游戏根节点 */
    private static void CreateRootGameObject() {
        RootGameObject = new GameObject("GameRoot");
        // The object survives scene loads, so the Schedule loop keeps running after gamelobby
        // loads.
        GameObject.DontDestroyOnLoad(RootGameObject);
    }
}
