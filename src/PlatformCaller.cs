/*
 * Bridges the game to Android ad calls. PlatformCaller is the facade the game uses; it forwards to
 * AndroidCaller, which invokes methods by name on the current Unity Android activity.
 * PlatformCallBack receives ad events and turns them into logs, a readiness flag, retries and a
 * game event. Init must be called before any other request, or each call only logs that the
 * activity is null.
 */
using UnityEngine;

public class AndroidCaller : Singleton<AndroidCaller>
{
    private AndroidJavaClass mAjc;
    private AndroidJavaObject mActivity;

    public void Init()
    {
        // UnityPlayer.currentActivity is the running Android activity that the Java-side ad
        // methods are called on.
        mAjc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        mActivity = mAjc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public void AddBannerAd()
    {
        LogMgr.Log(ClientLogType.Trace, "sss AddBannerAd");
        if (mActivity != null)
        {
            // Calls the Java method of this name on the activity, with no arguments.
            mActivity.Call("addBannerAd");
        }
        else
        {
            LogMgr.Log(ClientLogType.Error, "mActivity is null");
        }
    }

    public void RequestVideo()
    {
        LogMgr.Log(ClientLogType.Trace, "sss RequestVideo");
        if (mActivity != null)
        {
            mActivity.Call("requestVideo");
        }
        else
        {
            LogMgr.Log(ClientLogType.Error, "mActivity is null");
        }
    }

    public void ShowVideo()
    {
        LogMgr.Log(ClientLogType.Trace, "sss ShowVideo");
        if (mActivity != null)
        {
            mActivity.Call("showVideo");
        }
        else
        {
            LogMgr.Log(ClientLogType.Trace, "mActivity is null");
        }
    }
}

public class PlatformCallBack : MonoBehaviour
{
    public void OnBannerAdDisplay()
    {
        LogMgr.Log(ClientLogType.Trace, "OnBannerAdDisplay");
    }

    public void OnBannerAdClosed()
    {
        LogMgr.Log(ClientLogType.Trace, "OnBannerAdClosed");
    }

    public void OnBannerAdClick()
    {
        LogMgr.Log(ClientLogType.Trace, "OnBannerAdClick");
    }

    public void OnVideoAdClose()
    {
        LogMgr.Log(ClientLogType.Trace, "OnVideoAdClose");
        EventMgr.FireEvent(EventMgrEventType.EVENT_VIDEO_AD_CLOSE, null);
    }

    public void OnVideoAdFailed()
    {
        LogMgr.Log(ClientLogType.Trace, "OnVideoAdFailed");
        // Each failure requests a new video at once, which also clears the ready flag.
        Singleton<PlatformCaller>.instance.RequestVideo();
    }

    public void OnVideoAdPlayEnd()
    {
        LogMgr.Log(ClientLogType.Trace, "OnVideoAdPlayEnd");
    }

    public void OnVideoAdPlayStart()
    {
        LogMgr.Log(ClientLogType.Trace, "OnVideoAdPlayStart");
    }

    public void OnVideoAdRecieved()
    {
        LogMgr.Log(ClientLogType.Trace, "OnVideoAdRecieved");
    }

    public void OnVideoAdReady()
    {
        LogMgr.Log(ClientLogType.Trace, "OnVideoAdReady");
        // Sets the flag polled by PlatformCaller.IsVideoReady.
        Singleton<PlatformCaller>.instance.mIsVideoReady = true;
    }

    public void adViewDidGotNotifyEvent(string str)
    {
        Debug.Log("banner did got notify event :" + str);
    }

    private void adViewVideoDidGotNotifyEvent(string str)
    {
        // The string must be a decimal integer or int.Parse throws; a number outside the listed
        // values still casts to the enum without error.
        AdViewEventType type = (AdViewEventType)int.Parse(str);
        Debug.Log("video did got notify event :" + type);
        // Only load start, loaded, load failure and shown are acted on; the rest are only logged
        // above.
        if (type == AdViewEventType.AdViewEventType_StartLoadAd)
        {
            LogMgr.Log(ClientLogType.Trace, "AdViewEventType_StartLoadAd");
        }
        else if (type == AdViewEventType.AdViewEventType_DidLoadAd)
        {
            OnVideoAdReady();
        }
        else if (type == AdViewEventType.AdViewEventType_FailLoadAd)
        {
            OnVideoAdFailed();
        }
        else if (type == AdViewEventType.InstlEventType_DidShowAd)
        {
            // A shown event is routed to the close handler, which fires EVENT_VIDEO_AD_CLOSE.
            OnVideoAdClose();
        }
    }

    public enum AdViewEventType : int
    {
        AdViewEventType_None = 0,
        AdViewEventType_StartLoadAd = 1,
        AdViewEventType_DidLoadAd = 2,
        AdViewEventType_FailLoadAd = 3,
        AdViewEventType_WillPresentAd = 4,
        AdViewEventType_DidDismissAd = 5,
        AdViewEventType_WillPresentModal = 6,
        AdViewEventType_DidDismissModal = 7,

        InstlEventType_DidShowAd = 8,
        InstlEventType_DidClickAd = 9,
    };
}

public class PlatformCaller : Singleton<PlatformCaller>
{
    /// <summary>
    /// Cleared by RequestVideo and set by the ready callback, so it reads true from a completed
    /// load until the next request.
    /// </summary>
    public bool mIsVideoReady;

    public void Init()
    {
        Singleton<AndroidCaller>.instance.Init();
    }

    public void AddBannerAd()
    {
        Singleton<AndroidCaller>.instance.AddBannerAd();
    }

    public void RemoveBannerAd()
    {

    }

    public void RequestVideo()
    {
        mIsVideoReady = false;
        Singleton<AndroidCaller>.instance.RequestVideo();
    }

    public void ShowVideo()
    {
        Singleton<AndroidCaller>.instance.ShowVideo();
    }

    public bool IsVideoReady()
    {
        return mIsVideoReady;
    }

}
