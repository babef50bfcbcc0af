/*
 * Carries the window type, title, content and the confirm and cancel callbacks that
 * UIWindowMgr.OpenConfirmCancelWnd packs and hands to the confirm-cancel window; either callback
 * may be null.
 */
using System;

/// <summary>
/// 确认取消按钮弹框的业务逻辑（说明见ConfirmCancelWnd类）
/// </summary>
public class ConfirmCancelWndBiz : WindowBiz
{
    public ConfirmCancelWndType wndType;

    public string title;

    public string content;

    public Action onConfirm;

    public Action onCancel;

    public ConfirmCancelWndBiz(ConfirmCancelWndType type, string title, string content, Action onConfirm, Action onCancel)
    {
        this.title = title;
        this.content = content;
        this.onConfirm = onConfirm;
        this.onCancel = onCancel;

        wndType = type;
    }
}
