/*
 * On-screen joystick. Dragging moves the handle within this RectTransform, clamped to
 * mDragMaxRadius from mInitHandlePos, and releasing snaps it back. Each frame, if the control
 * drives the player and the handle is farther than mDragMinRadius from rest, the unit direction is
 * passed to the player's AddMove; the sword branch does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragHandleCtrl : WndCtrl, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform mRectHandle;
    public Vector2 mInitHandlePos;
    public float mDragMinRadius;
    public float mDragMaxRadius;
    public CtrlActor mCtrlActor;

    private RectTransform mTrans;

    public override void OnWndOpen()
    {
        // mTrans is set only here, so OnWndOpen must run before any drag.
        mTrans = GetComponent<RectTransform>();

        mRectHandle.anchoredPosition = mInitHandlePos;
    }

    public override void OnWndClose()
    {
        mRectHandle.anchoredPosition = mInitHandlePos;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 radialPos;
        // Converts the pointer's screen position into this rect's local space using the camera
        // that took the press.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(mTrans, eventData.position, eventData.pressEventCamera, out radialPos);

        float distance = Vector2.Distance(radialPos, mInitHandlePos);
        Vector2 directionNorm = (radialPos - mInitHandlePos).normalized;

        // Example: with rest (0,0), max radius 100 and the pointer at (300,400), distance is 500,
        // direction is (0.6,0.8) and the handle goes to (60,80).
        if (distance > mDragMaxRadius)
        {
            radialPos = mInitHandlePos + directionNorm * mDragMaxRadius;
        }

        mRectHandle.anchoredPosition = radialPos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        mRectHandle.anchoredPosition = mInitHandlePos;
    }

    void Update()
    {
        Vector2 radialPos = mRectHandle.anchoredPosition;

        float distance = Vector2.Distance(radialPos, mInitHandlePos);

        if (mCtrlActor == CtrlActor.Player)
        {
            // Inside the minimum radius is a dead zone; outside it, only the unit direction is
            // sent, so drag distance does not change speed.
            if (distance > mDragMinRadius)
            {
                Vector2 directionNorm = (radialPos - mInitHandlePos).normalized;
                Singleton<CombatMgr>.instance.mActorSword.AddMove(directionNorm);
            }
        }
        else
        {
            // for sword
        }
    }
}
