/*
 * Forwards pointer clicks on a background to onBackgroundClick, which WindowBase attaches while
 * its window is open.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class WndBgCtrl : MonoBehaviour, IPointerClickHandler
{
    public Action onBackgroundClick;

    public void OnPointerClick(PointerEventData data)
    {
        if (onBackgroundClick != null)
        {
            onBackgroundClick();
        }
    }
}
