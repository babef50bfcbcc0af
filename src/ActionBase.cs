/*
 * Base for per-tick actions an Actor drives until IsEnd is set.
 */
using System;

public abstract class ActionBase
{
    public bool IsStarted { get; protected set; }

    public bool IsEnd { get; protected set; }

    public Action mOnEnd;

    public abstract void DriveAction(Actor actor, float elapseSec);
}
