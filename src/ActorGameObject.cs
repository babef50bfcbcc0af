/*
 * Unity component that owns an actor's transform, sprite, collider, rigidbody, speed effect,
 * sounds and three tiered appearance sprites. OnCreate must run first: it caches every reference
 * by component lookup and child name, and sets up direct children that carry
 * ActorPartialGameObject. All other methods use those cached fields. Wall collision checks are
 * handed to the combat scene through CombatMgr.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorGameObject : MonoBehaviour
{
    private Transform mCacheTrans;
    private SpriteRenderer mSpRender;
    private List<ActorPartialGameObject> mPartial;
    private BoxCollider2D mBoxCollider2D;
    private GameObject mGoSpeedEffect;
    private Animator mSpeedAnimator;
    private SoundEffect mSoundSpeedUp;
    private SoundEffect mSoundCollision;
    private Animator mAnimatorWeak;
    private Animator mAnimatorMedium;
    private Animator mAnimatorStrong;
    private Rigidbody2D mRig2d;

    public void OnCreate()
    {
        mCacheTrans = transform;
        mSpRender = GetComponent<SpriteRenderer>();
        mBoxCollider2D = GetComponent<BoxCollider2D>();
        mPartial = new List<ActorPartialGameObject>();
        // Only direct children are scanned; partials get OnCreate here and later follow SetFace
        // when syncFace is set.
        for (int i = 0, imax = mCacheTrans.childCount; i < imax; i++)
        {
            Transform child = mCacheTrans.GetChild(i);
            ActorPartialGameObject actorPartial = child.GetComponent<ActorPartialGameObject>();
            if (actorPartial != null)
            {
                actorPartial.OnCreate();
                mPartial.Add(actorPartial);
            }
        }

        mGoSpeedEffect = mCacheTrans.FindChild("speed_effect").gameObject;
        mGoSpeedEffect.SetActive(false);
        // The true argument includes inactive objects, which is needed because the effect was just
        // disabled.
        mSpeedAnimator = mGoSpeedEffect.GetComponentInChildren<Animator>(true);

        mSoundSpeedUp = mCacheTrans.FindChild("sound_speed_up").GetComponent<SoundEffect>();
        mSoundCollision = mCacheTrans.FindChild("sound_collision").GetComponent<SoundEffect>();
        mAnimatorWeak = mCacheTrans.FindChild("jian_01").GetComponent<Animator>();
        mAnimatorMedium = mCacheTrans.FindChild("jian_02").GetComponent<Animator>();
        mAnimatorStrong = mCacheTrans.FindChild("jian_03").GetComponent<Animator>();
        mRig2d = GetComponent<Rigidbody2D>();
    }

    public void OnDispose()
    {

    }

    public void LocalMoveTo(Vector2 toLocalPosition)
    {
        mCacheTrans.localPosition = toLocalPosition;
    }

    public void LocalMoveBy(Vector2 byLocalPosition)
    {
        // Converting to Vector3 sets z to 0, so only x and y change.
        Vector3 anotherPosition = byLocalPosition;
        mCacheTrans.localPosition += anotherPosition;
        // The rigidbody is moved to the new world position so physics agrees with the transform.
        mRig2d.MovePosition(mCacheTrans.position);
    }

    public void LocalRotateTo(Vector3 toLocalEulerAngles)
    {
        mCacheTrans.localEulerAngles = toLocalEulerAngles;
    }

    public void LocalRotateBy(Vector3 byLocalEulerAngles)
    {
        Vector3 vec = mCacheTrans.localEulerAngles;
        mCacheTrans.localEulerAngles = vec + byLocalEulerAngles;
    }

    public void SetFace(Face face)
    {
        // Left flips the sprite on x; any other face shows it unflipped.
        mSpRender.flipX = face == Face.Left;

        for (int i = 0; i < mPartial.Count; i++)
        {
            ActorPartialGameObject partial = mPartial[i];
            if (partial.syncFace)
            {
                partial.SetFace(face);
            }
        }
    }

    public Vector2 GetFaceDirection()
    {
        // World-space direction of the local +x axis, which is where the rotated sprite points; z
        // is dropped.
        return mCacheTrans.TransformDirection(Vector2.right);
    }

    public Vector2 TransformPoint(Vector2 localPosition)
    {
        return mCacheTrans.TransformPoint(localPosition);
    }

    public Vector2 InverseTransformPoint(Vector2 worldPosition)
    {
        return mCacheTrans.InverseTransformPoint(worldPosition);
    }

    public void AddChild(ActorGameObject actorGo)
    {
        // worldPositionStays false keeps the child's local position, rotation and scale, so it
        // lands relative to the new parent.
        actorGo.mCacheTrans.SetParent(mCacheTrans, false);
    }

    public Vector2 GetLocalPosition()
    {
        return mCacheTrans.localPosition;
    }

    public Vector2 GetWorldPosition()
    {
        return mCacheTrans.position;
    }

    public Vector3 GetLocalEulerAngles()
    {
        return mCacheTrans.localEulerAngles;
    }

    public void SetName(string name)
    {
        mCacheTrans.gameObject.name = name;
    }

    public bool IsTouching(ActorGameObject other)
    {
        BoxCollider2D otherCollider = other.mBoxCollider2D;
        // Collider2D.IsTouching reflects contacts from the last physics step, not the current
        // transform.
        if(mBoxCollider2D!=null&&other.mBoxCollider2D!=null)
        {
            return mBoxCollider2D.IsTouching(otherCollider);
        }
        return false;
    }

    public void SetAlpha(float alpha)
    {
        // The tier sprites receive the main sprite's whole colour, RGB included, not only its
        // alpha.
        Color alphaColor = mSpRender.color;
        alphaColor.a = alpha;
        mSpRender.color = alphaColor;

        mAnimatorWeak.gameObject.GetComponent<SpriteRenderer>().color = alphaColor;
        mAnimatorMedium.gameObject.GetComponent<SpriteRenderer>().color = alphaColor;
        mAnimatorStrong.gameObject.GetComponent<SpriteRenderer>().color = alphaColor;
    }

    public void SetScale(float scale)
    {
        // Only the x scale is compared; scaling is always uniform.
        if (!Game.FloatEqual(mCacheTrans.localScale.x, scale))
        {
            mCacheTrans.localScale = Vector3.one * scale;
        }
    }

    public void PlaySpeedEffect()
    {
        mGoSpeedEffect.SetActive(true);
        mSpeedAnimator.Play("speed_effect");
    }

    public void StopSpeedEffect()
    {
        mGoSpeedEffect.gameObject.SetActive(false);
    }


    public bool IsCollideWithHorizontal()
    {
        // Passes this object's box collider to the scene's wall test.
        return Singleton<CombatMgr>.instance.mScene.IsCollideWithHorizontal(mBoxCollider2D);

    }

    public bool IsCollideWithVertical()
    {
        return Singleton<CombatMgr>.instance.mScene.IsCollideWithVertical(mBoxCollider2D);

    }

    public void PlaySpeedUpAudio()
    {
        // Plays only if the previous playback has ended, so rapid calls do not restart the clip.
        if(mSoundSpeedUp.IsEnd())
            mSoundSpeedUp.Play();

    }

    public void PlayCollisonAudio()
    {
        if(mSoundCollision.IsEnd())
            mSoundCollision.Play();
    }

    public void SetAppearance(ActorAbility ability)
    {
        // All tiers are hidden first; an ability outside the three handled values leaves none
        // shown.
        mAnimatorWeak.gameObject.SetActive(false);
        mAnimatorMedium.gameObject.SetActive(false);
        mAnimatorStrong.gameObject.SetActive(false);
        if( ability == ActorAbility.Normal)
        {
            mAnimatorWeak.gameObject.SetActive(true);
            mAnimatorWeak.Play("show");

        }
        else if(ability==ActorAbility.Medium)
        {
            mAnimatorMedium.gameObject.SetActive(true);
            mAnimatorMedium.Play("show");

        }
        else if(ability==ActorAbility.Strong)
        {
            mAnimatorStrong.gameObject.SetActive(true);
            mAnimatorStrong.Play("show");
        }
    }
}
