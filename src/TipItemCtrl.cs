/*
 * Pooled floating tip. Init sets the text, adds the end callback and starts MovePosition toward
 * the end point. When the move finishes, the tip passes itself to the callback, and OnRecycle
 * detaches it and drops the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TipItemCtrl : MonoBehaviour, Iretrievable
{
    public Text txtContent;
    public MovePosition movePosition;
    private Action<TipItemCtrl> onItemEnd;

    public void OnRecycle()
    {
        transform.SetParent(null, false);
        onItemEnd = null;
    }

    public void Init(string content, Action<TipItemCtrl> onItemEnd, Vector3 startPos, Vector3 endPos)
    {
        txtContent.text = content;
        // The callback is added rather than assigned, so reuse relies on OnRecycle having cleared
        // the previous one.
        this.onItemEnd += onItemEnd;

        movePosition.StartMove(startPos, endPos, OnMoveEnd);
    }

    public void OnMoveEnd()
    {
        if (onItemEnd != null)
        {
            onItemEnd(this);
        }
    }
}
