/*
 * Revive prompt that shows the killer's name, the ink cost for the current revive count and the
 * ink owned, and runs a countdown. A revive comes from spending ink, from a rewarded video on iOS
 * and Android (completed through the video-closed event) or directly on other platforms. Timing
 * out or pressing Close calls mOnDie instead. Both callbacks come from the ReliveWndBiz passed on
 * open. On mobile, opening adds a banner ad and closing requests the next video.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ReliveWnd : WindowBase
{
    public Text mTxtKiller;
    public ImgNumCtrl mImgCountDown;
    public ImgNumCtrl mImgReliveCostInk;
    public Text mTxtInk;
    public Button mBtnWatchAd;

    private ReliveWndBiz mBiz;

    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);

        // Registered under the GameObject name, which OnWndClose uses to unregister.
        EventMgr.RegisterEvent(name, EventMgrEventType.EVENT_VIDEO_AD_CLOSE, OnEvent_VideoAdClose);

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            Singleton<PlatformCaller>.instance.AddBannerAd();
        }

        mBiz = biz as ReliveWndBiz;

        mTxtKiller.text = Singleton<CombatMgr>.instance.mActorSword.mKiller;
        mImgReliveCostInk.SetNum(Game.CalcInkCost(Singleton<CombatMgr>.instance.mReliveTimes));
        mTxtInk.text = LocalPrefab.GetInt(LocalPrefab.Key.InkNum.ToString(), 0).ToString();

        // The fixed name is shared by OnWndClose and the ad-closed handler, which stop the
        // countdown by it.
        Coroutine.DispatchService(Co_ReliveCountDown(), null, null, "Co_ReliveCountDown");
    }

    public override void OnWndClose()
    {
        EventMgr.UnregisterEvent(name);

        Coroutine.StopCoroutine("Co_ReliveCountDown");

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            Singleton<PlatformCaller>.instance.RequestVideo();
        }

        base.OnWndClose();
    }

    public void OnBtn_AddInk()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");
    }

    public void OnBtn_Close()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");
        // mBiz belongs to this class and is not cleared on close, so the callback can still run
        // after closing.
        UIWindowMgr.CloseWnd<ReliveWnd>(false);
        if (mBiz.mOnDie != null)
        {
            mBiz.mOnDie();
        }
    }

    public void OnBtn_ReliveCostInk()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        int nHasInk = LocalPrefab.GetInt(LocalPrefab.Key.InkNum.ToString(), 0);
        // The cost depends on mReliveTimes, which rises after each ink revive.
        int nNeedInk = Game.CalcInkCost(Singleton<CombatMgr>.instance.mReliveTimes);

        // Equal amounts are allowed; having 10 with a cost of 10 leaves 0.
        if (nHasInk >= nNeedInk)
        {
            nHasInk -= nNeedInk;
            LocalPrefab.SetInt(LocalPrefab.Key.InkNum.ToString(), nHasInk);

            if (mBiz.mOnRelive != null)
            {
                mBiz.mOnRelive();
            }
            UIWindowMgr.CloseWnd<ReliveWnd>(false);

            // Only ink revives increase mReliveTimes; ad and direct revives leave it unchanged.
            ++Singleton<CombatMgr>.instance.mReliveTimes;
        }
        else
        {
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty,  "墨水不足");
        }
    }

    public void OnBtn_ReliveWatchAd()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (!Singleton<PlatformCaller>.instance.mIsVideoReady)
            {
                UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, "广告还没加载好，请稍后重试");
                return;
            }

            // The revive is not done here; it happens when EVENT_VIDEO_AD_CLOSE reaches
            // OnEvent_VideoAdClose.
            Singleton<PlatformCaller>.instance.ShowVideo();
        }
        else
        {
            if (mBiz.mOnRelive != null)
            {
                mBiz.mOnRelive();
            }
            UIWindowMgr.CloseWnd<ReliveWnd>(false);
        }
    }

    public void OnBtn_RemoveAd()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");
    }

    IEnumerator Co_ReliveCountDown()
    {
        // With a value of 5, this shows 5, 4, 3, 2 and 1 one second apart, then closes and calls
        // mOnDie; a value of 0 or less closes at once.
        int time = CsvGeneral.GetInt((int)GeneralKey.CodeReliveWndCountDownTime);

        for (int i = 0; i < time; ++i)
        {
            mImgCountDown.SetNum(time - i);

            // Refreshes the watch-ad button every second so it follows whether a video is ready.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                if (Singleton<PlatformCaller>.instance.mIsVideoReady)
                {
                    mBtnWatchAd.interactable = true;
                }
                else
                {
                    mBtnWatchAd.interactable = false;
                }
            }

            yield return new WaitForSeconds(1.0f);
        }

        UIWindowMgr.CloseWnd<ReliveWnd>(false);
        if (mBiz.mOnDie != null)
        {
            mBiz.mOnDie();
        }
    }

    void OnEvent_VideoAdClose(EventMgrEventType eventId, MixedValue para)
    {
        LogMgr.Log(ClientLogType.Trace, "OnEvent_VideoAdClose");

        // Stopping the countdown first keeps it from later calling mOnDie after the revive.
        Coroutine.StopCoroutine("Co_ReliveCountDown");
        if (mBiz.mOnRelive != null)
        {
            mBiz.mOnRelive();
        }
        UIWindowMgr.CloseWnd<ReliveWnd>(false);
    }
}
