/*
 * Loads assets from Resources by folder and name and caches them in static dictionaries keyed by
 * the bare name, so each name is loaded from disk at most once per run. Every loader checks its
 * cache, builds the path from its folder constant and the name, loads, and logs on failure. The
 * window, audio and sprite loaders store a failed null in the cache, so later calls return null
 * silently without retrying. The actor, scene and tile loaders return null without caching, so
 * they retry and log on every call. Nothing in this class ever clears the caches.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class ResourceMgr 
{
    private const string UI_PREFAB = "Prefab/UI";
    private const string UI_MISC_PREFAB = "Prefab/UI/Misc";
    private const string ACTOR_PATH = "Prefab/Actor";
    private const string SCENE_PATH = "Prefab/Scene";
    private const string SCENE_TILE_PATH = "Prefab/SceneTile";
    private const string KILL_NUM_PATH = "KillNum";
    private const string COUNT_DOWN_PATH = "CountDown";
    private const string RANK_IMG_PATH = "RankImg";
    private const string AUDIO_CLIP = "Audio";

    /// <summary>
    /// Shared by LoadWndPrefab and LoadWndMisc, so a name cached by either is returned by both
    /// without loading from the other folder; e.g. after LoadWndPrefab("X"), LoadWndMisc("X")
    /// returns the Prefab/UI object.
    /// </summary>
    private static Dictionary<string, GameObject> mWndPrefabs = new Dictionary<string, GameObject>();
    private static Dictionary<string, AudioClip> mAudioClips = new Dictionary<string, AudioClip>();
    private static Dictionary<string, GameObject> mActorDict = new Dictionary<string, GameObject>();
    private static Dictionary<string, GameObject> mSceneDict = new Dictionary<string, GameObject>();
    private static Dictionary<string, GameObject> mSceneTileDict = new Dictionary<string, GameObject>();
    private static Dictionary<string, Sprite> mKillNum = new Dictionary<string, Sprite>();
    private static Dictionary<string, Sprite> mCountDownNum = new Dictionary<string, Sprite>();
    private static Dictionary<string, Sprite> mRankImgs = new Dictionary<string, Sprite>();
    
    /// <summary>
    /// Load窗口预设体
    /// </summary>
    /// <param name="name">预设名字</param>
    /// <returns>预设</returns>
    public static GameObject LoadWndPrefab(string name)
    {
        // UIWindowMgr passes the window class name here, so each window prefab it opens must sit
        // directly under Prefab/UI with that name.
        if (!mWndPrefabs.ContainsKey(name))
        {
            string path = Path.Combine(UI_PREFAB, name);
            GameObject prefab = Resources.Load(path) as GameObject;
            if (prefab == null)
            {
                LogMgr.Log(ClientLogType.Error, "prefab is null, name = {0}", name);
            }

            // Adds even a null result, so a missing prefab is logged once and then returned as
            // null from the cache.
            mWndPrefabs.Add(name, prefab);
        }

        return mWndPrefabs[name];
    }

    public static GameObject LoadWndMisc(string name)
    {
        // Checks the same dictionary as LoadWndPrefab, so the Misc folder is only consulted for
        // names not yet cached by either method.
        if (!mWndPrefabs.ContainsKey(name))
        {
            string path = Path.Combine(UI_MISC_PREFAB, name);
            GameObject prefab = Resources.Load(path) as GameObject;
            if (prefab == null)
            {
                LogMgr.Log(ClientLogType.Error, "prefab is null, name = {0}", name);
            }

            mWndPrefabs.Add(name, prefab);
        }

        return mWndPrefabs[name];
    }

    /// <summary>
    /// 加载音效
    /// </summary>
    /// <param name="name">音效名称</param>
    /// <returns>音效</returns>
    public static AudioClip LoadAudio(string name)
    {
        if (!mAudioClips.ContainsKey(name))
        {
            string audioPath = Path.Combine(AUDIO_CLIP, name);
            AudioClip audio = Resources.Load<AudioClip>(audioPath);
            if (audio == null)
            {
                // The message omits the name; the null clip is still cached below, and
                // SoundMgr.PlayAudio returns early on it while PlayMusic keeps its previous clip.
                LogMgr.Log(ClientLogType.Error, "clip is null");
            }

            mAudioClips.Add(name, audio);
        }

        return mAudioClips[name];
    }

    public static GameObject LoadActor(string name)
    {
        if (!mActorDict.ContainsKey(name))
        {
            string path = Path.Combine(ACTOR_PATH, name);
            GameObject prefab = Resources.Load(path) as GameObject;
            if (prefab == null)
            {
                LogMgr.Log(ClientLogType.Error, "加载不到actor:{0}", name);
                // Returning before Add leaves the name uncached, so each later call tries the load
                // again and logs again.
                return null;
            }
            mActorDict.Add(name, prefab);
        }
        return mActorDict[name];
    }

    /// <summary>
    /// Same pattern as LoadActor: misses are not cached and are retried on every call.
    /// </summary>
    public static GameObject LoadScenePrefab(string name)
    {
        if (!mSceneDict.ContainsKey(name))
        {
            string path = Path.Combine(SCENE_PATH, name);
            GameObject prefab = Resources.Load(path) as GameObject;
            if (prefab == null)
            {
                LogMgr.Log(ClientLogType.Error, "加载不到scene prefab:{0}", name);
                return null;
            }
            mSceneDict.Add(name, prefab);
        }
        return mSceneDict[name];
    }

    /// <summary>
    /// Also leaves misses uncached, unlike the sprite loaders below.
    /// </summary>
    public static GameObject LoadSceneTile(string name)
    {
        if (!mSceneTileDict.ContainsKey(name))
        {
            string path = Path.Combine(SCENE_TILE_PATH, name);
            GameObject prefab = Resources.Load(path) as GameObject;
            if (prefab == null)
            {
                LogMgr.Log(ClientLogType.Error, "加载不到scene tile:{0}", name);
                return null;
            }
            mSceneTileDict.Add(name, prefab);
        }
        return mSceneTileDict[name];
    }

    /// <summary>
    /// The sprite loaders cache null on a miss like LoadWndPrefab, each with its own dictionary so
    /// equal names in different folders do not collide.
    /// </summary>
    public static Sprite LoadKillNum(string name)
    {
        if (!mKillNum.ContainsKey(name))
        {
            string spPath = Path.Combine(KILL_NUM_PATH, name);
            Sprite sp = Resources.Load<Sprite>(spPath);
            if (sp == null)
            {
                LogMgr.Log(ClientLogType.Error, "加载不到kill num {0}", name);
            }

            mKillNum.Add(name, sp);
        }

        return mKillNum[name];
    }

    public static Sprite LoadCountDownNum(string name)
    {
        if (!mCountDownNum.ContainsKey(name))
        {
            string path = Path.Combine(COUNT_DOWN_PATH, name);
            Sprite sp = Resources.Load<Sprite>(path);
            if (sp == null)
            {
                LogMgr.Log(ClientLogType.Error, "sp is null, name = {0}", name);
            }

            mCountDownNum.Add(name, sp);
        }

        return mCountDownNum[name];
    }

    public static Sprite LoadRankImg(string name)
    {
        if (!mRankImgs.ContainsKey(name))
        {
            string path = Path.Combine(RANK_IMG_PATH, name);
            Sprite sp = Resources.Load<Sprite>(path);
            if (sp == null)
            {
                LogMgr.Log(ClientLogType.Error, "sp is null, name = {0}", name);
            }
            mRankImgs.Add(name, sp);
        }

        return mRankImgs[name];
    }

}
