/*
 * Window of floating tips drawn from GameObjectPool. Opening adds the tip from the TipsWndBiz,
 * either on its own path or on the default path 200 units up in the window's local space. Each
 * finished tip is recycled and removed, and the window closes itself once none remain. Closing
 * recycles any tips still moving.
 */
using System.Collections.Generic;
using UnityEngine;

public class TipsWnd : WindowBase
{
    public TipItemCtrl tipItemPrefab;

    private List<TipItemCtrl> itemsInWork = new List<TipItemCtrl>();
    private Vector3 START_POS = Vector3.zero;
    private Vector3 END_POS = new Vector3(0, 200, 0);
    private Vector3 startWorldPos;
    private Vector3 endWorldPos;

    public override void OnWndOpen(WindowBiz biz)
    {
        // Computed before the first tip is added so the default path uses the window's current
        // transform.
        startWorldPos = transform.TransformPoint(START_POS);
        endWorldPos = transform.TransformPoint(END_POS);

        base.OnWndOpen(biz);

        TipsWndBiz tipsWndBiz = biz as TipsWndBiz;

        if (tipsWndBiz.positionRequire)
        {
            AddOneTip(tipsWndBiz.content, tipsWndBiz.startPos, tipsWndBiz.endPos);
        }
        else
        {
            AddOneTip(tipsWndBiz.content);
        }
    }

    public override void OnWndClose()
    {
        for (int i = 0; i < itemsInWork .Count; ++i)
        {
            GameObjectPool<TipItemCtrl>.Recycle(itemsInWork[i]);
        }
        itemsInWork.Clear();

        base.OnWndClose();
    }

    public void AddOneTip(string content)
    {
        AddOneTip(content, startWorldPos, endWorldPos);
    }

    public void AddOneTip(string content, Vector3 startPos, Vector3 endPos)
    {
        TipItemCtrl ctrl = GameObjectPool<TipItemCtrl>.Get(tipItemPrefab);
        ctrl.transform.SetParent(transform, false);
        ctrl.gameObject.SetActive(true);
        // Draws newer tips above older ones.
        ctrl.transform.SetAsLastSibling();
        ctrl.Init(content, OnItemCtrlEnd, startPos, endPos);

        itemsInWork.Add(ctrl);
    }

    private void OnItemCtrlEnd(TipItemCtrl ctrl)
    {
        GameObjectPool<TipItemCtrl>.Recycle(ctrl);
        itemsInWork.Remove(ctrl);

        // The window closes only after its last tip finishes, so tips added while it is open keep
        // it open longer.
        if (itemsInWork.Count == 0)
        {
            UIWindowMgr.CloseWnd<TipsWnd>(false);
        }
    }
}
