/*
 * Wraps a scene object behind a logic-side actor. OnCreate instantiates the prefab and caches its
 * ActorGameObject, and most transform, render, sound and collision calls pass through to it after
 * a null check that logs and returns a zero or false default. Each Drive tick runs queued actions,
 * then statuses. AddAction and AddStatus only queue, so new items enter on the next Drive, and an
 * action can add actions while it is being driven. Die destroys the object and clears the
 * reference, after which the checked forwarding calls only log.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Actor
{
    public bool IsAlive { get; protected set; }

    public bool IsInSpeedUp { get; protected set; }

    protected ActorGameObject mActorGo;
    /// <summary>
    /// Pending lists are merged into the live lists at the start of each Drive, so adding never
    /// changes a list mid-iteration.
    /// </summary>
    protected List<ActionBase> mAddActions = new List<ActionBase>();
    protected List<ActionBase> mActions = new List<ActionBase>();
    protected List<Status> mAddStatus = new List<Status>();
    protected List<Status> mStatus = new List<Status>();
    /// <summary>
    /// 剑体朝向
    /// </summary>
    public Face mFace;
    public Vector2 mInitPos;
    public Vector3 mInitRotation;
    public float mMoveSpeed = 2;
    public float mRotateSpeed = 1;
    public ActorType mActorType;
    protected Heartbeat mHeartbeat;

    public virtual void OnCreate(string prefabName, ActorType actorType)
    {
        mActorType = actorType;

        // On a missing prefab or component mActorGo stays null, but the actor still becomes alive;
        // forwarding calls then log and return defaults.
        GameObject prefab = ResourceMgr.LoadActor(prefabName);
        if (prefab == null)
        {
            LogMgr.Log(ClientLogType.Error, "prefab is null");
        }
        else
        {
            GameObject goActor = GameObject.Instantiate(prefab);
            goActor.SetActive(true);
            mActorGo = goActor.GetComponent<ActorGameObject>();
            if (mActorGo == null)
            {
                LogMgr.Log(ClientLogType.Error, "获取不到ActorGameObject组件");
            }
            else
            {
                mActorGo.OnCreate();
            }
        }

        mHeartbeat = new Heartbeat();
        IsAlive = true;
        IsInSpeedUp = false;
    }

    /// <summary>
    /// Stores the spawn pose and applies it, position first, then rotation.
    /// </summary>
    protected void Init(Vector2 position, Vector3 rotation)
    {
        mInitPos = position;
        LocalMoveTo(mInitPos);
        mInitRotation = rotation;
        LocalRotateTo(mInitRotation);
    }

    public virtual void OnDispose()
    {

    }

    /// <summary>
    /// Actions run before statuses each tick.
    /// </summary>
    public virtual void Drive(float elapseSec)
    {
        DriveAction(elapseSec);
        DriveStatus(elapseSec);
    }

    /// <summary>
    /// An action that sets IsEnd while being driven is removed, and its mOnEnd called, on the
    /// following tick rather than the same one.
    /// </summary>
    private void DriveAction(float elapseSec)
    {
        mActions.AddRange(mAddActions);
        mAddActions.Clear();
        List<ActionBase> removeList = new List<ActionBase>();
        // imax is fixed before the loop; an mOnEnd callback that calls AddAction adds to the
        // pending list, not to this one.
        for (int i = 0, imax = mActions.Count; i < imax; i++)
        {
            ActionBase action = mActions[i];
            if (action.IsEnd)
            {
                removeList.Add(action);
                if (action.mOnEnd != null)
                {
                    action.mOnEnd();
                }
            }
            else
            {
                action.DriveAction(this, elapseSec);
            }
        }

        // Removal waits until after the pass so indexes stay valid during iteration.
        for (int i = 0; i < removeList.Count; i++)
        {
            mActions.Remove(removeList[i]);
        }
        removeList.Clear();
    }

    /// <summary>
    /// Same queue, drive, then remove pattern as actions, but statuses have no end callback.
    /// </summary>
    private void DriveStatus(float elapseSec)
    {
        mStatus.AddRange(mAddStatus);
        mAddStatus.Clear();
        List<Status> removeList = new List<Status>();
        for (int i = 0; i < mStatus.Count; i++)
        {
            Status status = mStatus[i];
            if (status.IsEnd)
            {
                removeList.Add(status);
            }
            else
            {
                status.Drive(elapseSec);
            }
        }

        // Drops every status whose IsEnd was seen this tick.
        mStatus.RemoveAll((s) =>
        {
            if (removeList.IndexOf(s) != -1)
            {
                return true;
            }
            return false;
        });

        removeList.Clear();
    }

    public void AddAction(ActionBase action)
    {
        mAddActions.Add(action);
    }

    public void AddStatus(Status status)
    {
        mAddStatus.Add(status);
    }

    /// <summary>
    /// Unity destroys the object at the end of the frame; nulling the field makes later calls fail
    /// the validity check at once.
    /// </summary>
    public virtual void Die(string killer)
    {
        IsAlive = false;
        GameObject.Destroy(mActorGo.gameObject);
        mActorGo = null;
    }

    public virtual void LocalMoveTo(Vector2 toLocalPosition)
    {
        if (IsActorGoValid(true))
        {
            mActorGo.LocalMoveTo(toLocalPosition);
        }
    }

    public virtual void LocalMoveBy(Vector2 byLocalPosition)
    {
        if (IsActorGoValid(true))
        {
            mActorGo.LocalMoveBy(byLocalPosition);
        }
    }

    public virtual void LocalRotateTo(Vector3 toLocalEulerAngles)
    {
        if (IsActorGoValid(true))
        {
            mActorGo.LocalRotateTo(toLocalEulerAngles);
        }
    }

    public virtual void LocalRotateBy(Vector3 byLocalEulerAngles)
    {
        if (IsActorGoValid(true))
        {
            mActorGo.LocalRotateBy(byLocalEulerAngles);
        }
    }

    /// <summary>
    /// Unity's overloaded equality also reports a destroyed object as null. Every forwarding method
    /// passes true, so each call that fails this check logs.
    /// </summary>
    private bool IsActorGoValid(bool logIfInvalid = false)
    {
        if (mActorGo == null)
        {
            if (logIfInvalid)
            {
                LogMgr.Log(ClientLogType.Error, "mGoActor is null");
            }
            return false;
        }
        return true;
    }

    public Vector2 GetFaceDiretion()
    {
        if (IsActorGoValid(true))
        {
            return mActorGo.GetFaceDirection();
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Returns early when the face is unchanged, so the sprite is flipped only on real changes.
    /// </summary>
    public void SetFace(Face face)
    {
        if (mFace == face)
        {
            return;
        }

        mFace = face;
        mActorGo.SetFace(mFace);
    }


    /// <summary>
    /// Both actors need a live game object; the child is reparented under this actor's transform.
    /// </summary>
    public void AddChild(Actor actor)
    {
        if (actor == null)
        {
            LogMgr.Log(ClientLogType.Error, "actor is null");
            return;
        }

        if (actor.mActorGo == null)
        {
            LogMgr.Log(ClientLogType.Error, "actor.mActorGo is null");
            return;
        }

        if (IsActorGoValid(true))
        {
            mActorGo.AddChild(actor.mActorGo);
        }
    }

    /// <summary>
    /// Getters return zero vectors when there is no game object, and callers cannot tell that from
    /// a real origin.
    /// </summary>
    public Vector2 GetLocalPosition()
    {
        if (IsActorGoValid(true))
        {
            return mActorGo.GetLocalPosition();
        }

        return Vector2.zero;
    }

    public Vector2 GetWorldPosition()
    {
        if (IsActorGoValid(true))
        {
            return mActorGo.GetWorldPosition();
        }

        return Vector2.zero;
    }

    public Vector3 GetLocalEulerAngles()
    {
        if (IsActorGoValid(true))
        {
            return mActorGo.GetLocalEulerAngles();
        }

        return Vector3.zero;
    }

    public Vector2 InverseTransformPoint(Vector2 worldPosition)
    {
        if (IsActorGoValid(true))
        {
            return mActorGo.InverseTransformPoint(worldPosition);
        }

        return Vector2.zero;
    }

    public Vector2 TransformPoint(Vector2 localPosition)
    {
        if (IsActorGoValid(true))
        {
            return mActorGo.TransformPoint(localPosition);
        }

        return Vector2.zero;
    }

    public virtual void SetName(string name)
    {
        if (IsActorGoValid(true))
        {
            mActorGo.SetName(name);
        }
    }

    /// <summary>
    /// False unless both actors have game objects.
    /// </summary>
    public virtual bool IsTouching(Actor other)
    {
        if (IsActorGoValid(true) && other.IsActorGoValid(true))
        {
            return mActorGo.IsTouching(other.mActorGo);

        }
        return false;
    }

    public void SetAlpha(float alpha)
    {
        if (IsActorGoValid(true))
        {
            mActorGo.SetAlpha(alpha);
        }
    }

    /// <summary>
    /// Movement actions read IsInSpeedUp each tick, so a switch changes speed from the next drive;
    /// the speed effect is shown or hidden to match.
    /// </summary>
    public virtual void SetSpeedUp(bool speedUp)
    {
        IsInSpeedUp = speedUp;
        if (IsInSpeedUp)
        {
            mActorGo.PlaySpeedEffect();
        }
        else
        {
            mActorGo.StopSpeedEffect();
        }
    }

    public bool IsCollideWithHorizontal()
    {
        if (IsActorGoValid(true))
        {
            return mActorGo.IsCollideWithHorizontal();
        }

        return false;
    }

    public bool IsCollideWithVertical()
    {
        if (IsActorGoValid(true))
        {
            return mActorGo.IsCollideWithVertical();
        }

        return false;
    }

    public void PlaySpeedUpAudio()
    {
        if (IsActorGoValid(true))
        {
            mActorGo.PlaySpeedUpAudio();
        }
    }

    public void PlayCollisionAudio()
    {
        if (IsActorGoValid(true))
        {
            mActorGo.PlayCollisonAudio();
        }
    }

    /// <summary>
    /// Shows the sprite tier matching the ability and hides the others.
    /// </summary>
    public void SetAppearance(ActorAbility ability)
    {
        if (IsActorGoValid(true))
        {
            mActorGo.SetAppearance(ability);
        }
    }
}
