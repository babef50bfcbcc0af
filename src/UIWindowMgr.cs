/*
 * Keeps one instance per window class, keyed by the class name, under a persistent UIRoot canvas
 * built by Init. OpenWnd loads the prefab named after the class the first time, parents it under
 * the normal, pop-up or model root chosen by its UIWindowInfo, and on every call brings it to the
 * front and passes it the payload. CloseWnd and CloseAllWnd close windows and, when asked, destroy
 * them and drop them from the registry so the next open builds them again. Init must run before
 * any window opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI界面管理器
/// </summary>
public class UIWindowMgr
{
    /// <summary>
    /// A window stays here while closed unless destroyed, so reopening reuses the same instance.
    /// </summary>
    static Dictionary<string, WindowBase> wndDict = new Dictionary<string, WindowBase>();

    static Transform mTransNormal;
    static Transform mTransPopUp;
    static Transform mTransModel;
    static Canvas mCanvas;

    static string TIPS_WND_NAME = typeof (TipsWnd).Name;

    public static void Init()
    {
        // The UIRoot prefab must contain WndRootNormal, WndPopUp and WndRootModel children; a
        // missing one is logged and left null.
        GameObject goUIRoot = ResourceMgr.LoadWndPrefab("UIRoot");
        GameObject goUIRootInst = GameObject.Instantiate(goUIRoot);
        goUIRootInst.name = "UIRoot";
        mCanvas = goUIRootInst.GetComponent<Canvas>();

        GameObject.DontDestroyOnLoad(goUIRootInst);
        mTransNormal = goUIRootInst.transform.FindChild("WndRootNormal");
        mTransPopUp = goUIRootInst.transform.FindChild("WndPopUp");
        mTransModel = goUIRootInst.transform.FindChild("WndRootModel");

        if (mTransNormal == null)
        {
            LogMgr.Log(ClientLogType.Error, "mTransNormal is null");
        }
        if (mTransPopUp == null)
        {
            LogMgr.Log(ClientLogType.Error, "mTransPopUp is null");
        }
        if (mTransModel == null)
        {
            LogMgr.Log(ClientLogType.Error, "mTransModel is null");
        }
    }

    /// <summary>
    /// 打开窗口
    /// </summary>
    /// <typeparam name="T">窗口类型</typeparam>
    /// <param name="biz">业务对象</param>
    public static void OpenWnd<T>(WindowBiz biz = null)
        where T : WindowBase
    {
        string wndName = typeof (T).Name;
        // 1如果存在，则仅仅触发事件
        WindowBase wnd;

        // Already created, open or not: the stored instance gets the new payload, so calling
        // OpenWnd twice runs OnWndOpen twice.
        if (wndDict.TryGetValue(wndName, out wnd))
        {
            wnd.transform.SetAsLastSibling();
            wnd.OnWndOpen(biz);
            return;
        }

        // 2得到预设体资源
        GameObject goWnd = ResourceMgr.LoadWndPrefab(wndName);
        GameObject goWndInst = GameObject.Instantiate(goWnd);
        goWndInst.name = wndName;
        wnd = goWndInst.GetComponent<T>();

        // 3根据挂靠的父节点类型，将窗口添加到父节点底下
        WindowType type = WindowType.Normal;
        UIWindowInfo uiWindowInfo = goWndInst.GetComponent<UIWindowInfo>();
        // Without UIWindowInfo the window is logged and placed under the normal root.
        if (uiWindowInfo == null)
        {
            LogMgr.Log(ClientLogType.Error, "窗口{0}没有UIWindowInfo组件", wndName);
        }
        else
        {
            type = uiWindowInfo.wndType;
        }

        if (type == WindowType.Model)
        {
            SetParent(wnd.transform, mTransModel);
        }
        else if (type == WindowType.PopUp)
        {
            SetParent(wnd.transform, mTransPopUp);
        }
        else
        {
            SetParent(wnd.transform, mTransNormal);
        }

        // 4
        wndDict.Add(wndName, wnd);

        // Registered just above and moved last among its siblings, so it draws over the other
        // windows under the same root.
        wnd.transform.SetAsLastSibling();
        // 5
        wnd.OnWndOpen(biz);
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    /// <typeparam name="T">窗口类型</typeparam>
    public static void CloseWnd<T>(bool destroy = false) 
        where T : WindowBase
    {
        string wndName = typeof (T).Name;
        WindowBase wnd;
        if (!wndDict.TryGetValue(wndName, out wnd))
        {
            LogMgr.Log(ClientLogType.Error, "[UIWindowMgr.cs]CloseWnd(), 窗口不存在 name = {0}", wndName);
            return;
        }

        // A window that is already closed still gets OnWndClose.
        wnd.OnWndClose();

        if (destroy)
        {
            wndDict.Remove(wndName);

            GameObject.Destroy(wnd.gameObject);

            Resources.UnloadUnusedAssets();
        }
    }

    public static bool IsWndOpen<T>()
        where T : WindowBase
    {
        string wndName = typeof (T).Name;
        WindowBase wnd;
        if (!wndDict.TryGetValue(wndName, out wnd))
        {
            return false;
        }

        // Registered but closed windows report false, as do never-opened ones.
        return wnd.IsOpen;
    }

    public static void CloseAllWnd(bool destroy = false)
    {
        // Iterating a copy lets OnWndClose change wndDict without breaking the loop.
        List<WindowBase> wndList = new List<WindowBase>();
        foreach (WindowBase value in wndDict.Values)
        {
            wndList.Add(value);
        }

        for (int i = 0; i < wndList.Count; i++)
        {
            if (wndList[i].IsOpen)
            {
                wndList[i].OnWndClose();
            }
        }

        if (destroy)
        {
            // Destroys closed windows too, then empties the registry so every window is rebuilt on
            // its next open.
            int len = wndList.Count;
            for (int i = 0; i < len; i++)
            {
                WindowBase wnd = wndList[i];
                GameObject.Destroy(wnd.gameObject);
            }
            wndDict.Clear();
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// 将子节点添加到父节点底下
    /// </summary>
    /// <param name="child">子节点</param>
    /// <param name="parent">父节点</param>
    public static void SetParent(Transform child, Transform parent)
    {
        // worldPositionStays false keeps the prefab's local layout relative to the new parent.
        child.SetParent(parent, false);
    }

    
    /// <summary>
    /// Both callbacks default to null; the payload goes through OpenWnd, so an existing confirm
    /// window is reused.
    /// </summary>
    public static void OpenConfirmCancelWnd(ConfirmCancelWndType type, string title, string content, Action onConfirm = null, Action onCancel = null)
    {
        ConfirmCancelWndBiz confirmCancelWndBiz = new ConfirmCancelWndBiz(type, title, content, onConfirm, onCancel);
        OpenWnd<ConfirmCancelWnd>(confirmCancelWndBiz);
    }

    /// <summary>
    /// 打开提示框
    /// </summary>
    /// <param name="content">提示内容</param>
    public static void ShowTips(string content)
    {
        // With no tips window, or a closed one, it is opened with the text as payload; otherwise
        // the text is added to the open one, which is moved to the front.
        if (!wndDict.ContainsKey(TIPS_WND_NAME) || !wndDict[TIPS_WND_NAME].IsOpen)
        {
            TipsWndBiz bz = new TipsWndBiz(content);
            OpenWnd<TipsWnd>(bz);
        }
        else
        {
            wndDict[TIPS_WND_NAME].transform.SetAsLastSibling();
            (wndDict[TIPS_WND_NAME] as TipsWnd).AddOneTip(content);
        }
    }

    /// <summary>
    /// 打开提示框
    /// </summary>
    /// <param name="content">提示内容</param>
    /// <param name="startPos">起始位置</param>
    /// <param name="endPos">结束位置</param>
    public static void ShowTips(string content, Vector3 startPos, Vector3 endPos)
    {
        // Same as above, with start and end positions carried either in the payload or to
        // AddOneTip.
        if (!wndDict.ContainsKey(TIPS_WND_NAME) || !wndDict[TIPS_WND_NAME].IsOpen)
        {
            TipsWndBiz bz = new TipsWndBiz(content, startPos, endPos);
            OpenWnd<TipsWnd>(bz);
        }
        else
        {
            wndDict[TIPS_WND_NAME].transform.SetAsLastSibling();
            (wndDict[TIPS_WND_NAME] as TipsWnd).AddOneTip(content, startPos, endPos);
        }
    }

    public static Vector3 ToUGUIPos(Vector3 pos)
    {
        // Maps a world point through the main camera to screen space, then through the canvas
        // camera back to world space, keeping the canvas z; mCanvas.worldCamera must be set.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
        Vector3 ugui = mCanvas.worldCamera.ScreenToWorldPoint(screenPos);

        return new Vector3(ugui.x, ugui.y, mCanvas.GetComponent<RectTransform>().anchoredPosition3D.z);
    }
}
