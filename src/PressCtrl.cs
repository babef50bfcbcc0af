/*
 * Hold-style button. mOnPointerDown fires on press and again every frame in Update while the
 * button is held. mOnPointerUp fires once on release or when the pointer leaves, and only if a
 * press was active. SetInteratable only swaps the sprite and does not block input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class PressCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public Sprite mImgActive;
    public Sprite mImgInActive;
    public Action mOnPointerDown;
    public Action mOnPointerUp;

    private Image mImg;
    private bool mIsDown;

    public void OnWndOpen()
    {
        mIsDown = false;

        // mImg is set only here, so SetInteratable needs OnWndOpen to have run first.
        mImg = GetComponent<Image>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        mIsDown = true;

        if (mOnPointerDown != null)
        {
            mOnPointerDown();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (mIsDown && mOnPointerUp != null)
        {
            mOnPointerUp();
        }

        mIsDown = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (mIsDown && mOnPointerUp != null)
        {
            mOnPointerUp();
        }

        // Leaving ends the hold, so a later release does not fire mOnPointerUp a second time.
        mIsDown = false;
    }

    public void SetInteratable(bool interatable)
    {
        if (interatable)
        {
            mImg.sprite = mImgActive;
        }
        else
        {
            mImg.sprite = mImgInActive;
        }
    }

    void Update()
    {
        if (mIsDown && mOnPointerDown != null)
        {
            mOnPointerDown();
        }
    }
}
