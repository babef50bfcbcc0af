/*
 * Fades an actor's alpha between two values over a set time, looping until End is called.
 */
using UnityEngine;

public class ActionChangeAlpha : ActionBase
{
    private float mFrom;
    private float mTo;
    private float mTime;
    private float mTimer;

    public ActionChangeAlpha(float from, float to, float time)
    {
        mFrom = from;
        mTo = to;
        mTime = time;
        mTimer = 0;
        IsEnd = false;
    }

    public override void DriveAction(Actor actor, float elapseSec)
    {
        mTimer += elapseSec;
        float alpha = Mathf.Lerp(mFrom, mTo, mTimer / mTime);
        actor.SetAlpha(alpha);
        // Lerp clamps past mTo; resetting the timer restarts the fade rather than ending it.
        if (mTimer > mTime)
        {
            mTimer = 0;
        }
    }

    public void End()
    {
        IsEnd = true;
    }
}
