/*
 * Help window that scrolls back to the top on each open and closes itself with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideWnd : WindowBase
{
    public ScrollRect mScrollRect;
    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);
        // A value of 1 is the top of the vertical scroll range.
        mScrollRect.verticalNormalizedPosition = 1;
    }

    public override void OnWndClose()
    {
        base.OnWndClose();
    }

    public void OnBtn_Close()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");
        UIWindowMgr.CloseWnd<GuideWnd>(false);
    }
}
