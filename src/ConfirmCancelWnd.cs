/*
 * Modal dialog configured from a ConfirmCancelWndBiz. Opening copies the title, content and both
 * callbacks, hides both buttons, then shows the button or buttons chosen by wndType. Each button
 * plays a click sound, runs its callback if one is set and closes the window, and closing clears
 * the texts and callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public enum ConfirmCancelWndType : int
{
    OnlyCancel = 0,

    OnlyConfirm = 1,

    Both = 2
}

public class ConfirmCancelWnd : WindowBase
{
    public Text txtTitle;
    public Text txtContent;
    public Button btnConfirm;
    public Button btnCancel;

    Action onConfirm;
    Action onCancel;

    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);

        // A biz of another type yields null here and the next line then throws, so callers must
        // pass a ConfirmCancelWndBiz.
        ConfirmCancelWndBiz confirmCancelWndBiz = biz as ConfirmCancelWndBiz;

        txtTitle.text = confirmCancelWndBiz.title;
        txtContent.text = confirmCancelWndBiz.content;
        onConfirm = confirmCancelWndBiz.onConfirm;
        onCancel = confirmCancelWndBiz.onCancel;

        btnConfirm.gameObject.SetActive(false);
        btnCancel.gameObject.SetActive(false);

        if (confirmCancelWndBiz.wndType == ConfirmCancelWndType.OnlyCancel)
        {
            btnCancel.gameObject.SetActive(true);
        }
        else if (confirmCancelWndBiz.wndType == ConfirmCancelWndType.OnlyConfirm)
        {
            btnConfirm.gameObject.SetActive(true);
        }
        else
        {
            // Both, and any value outside the enum, show both buttons.
            btnCancel.gameObject.SetActive(true);
            btnConfirm.gameObject.SetActive(true);
        }
    }

    public override void OnWndClose()
    {
        txtTitle.text = string.Empty;
        txtContent.text = string.Empty;
        onConfirm = null;
        onCancel = null;

        base.OnWndClose();
    }

    public void OnBtn_Confirm()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");
        if (onConfirm != null)
        {
            // The callback runs before the window closes, and the close happens whether or not a
            // callback was set.
            onConfirm();
        }
        UIWindowMgr.CloseWnd<ConfirmCancelWnd>(false);
    }

    public void OnBtn_Cancel()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");
        if (onCancel != null)
        {
            onCancel();
        }
        UIWindowMgr.CloseWnd<ConfirmCancelWnd>(false);
    }
}
