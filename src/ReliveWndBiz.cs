/*
 * Holds the die and relive callbacks for a window opened with this payload.
 */
using System;

public class ReliveWndBiz : WindowBiz
{
    public Action mOnDie;
    public Action mOnRelive;

    public ReliveWndBiz(Action onDie, Action onRelive)
    {
        mOnDie = onDie;
        mOnRelive = onRelive;
    }
}
