/*
 * Stand-in for Unity's Transform and RectTransform, in 2D: a position, a rotation about z and a
 * scale, composed up the parent chain. localEulerAngles reads back in the range 0 to 360.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, the x and y of localEulerAngles are stored but take no part in any point,
    /// direction or SetParent calculation, so only turns about z move anything.
    /// </summary>
    public class Transform : Component
    {
        internal Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();
        Vector3 mLocalPosition;
        Vector3 mLocalEulerAngles;
        Vector3 mLocalScale = Vector3.one;

        internal Transform()
        {
        }

        /// <summary>
        /// This property is read-only here; in Unity parent can also be assigned, which acts as
        /// SetParent with worldPositionStays true.
        /// </summary>
        public Transform parent
        {
            get { return mParent; }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
        /// throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 position = this.position;
            float angle = WorldAngle();
            Vector3 scale = WorldScale();

            List<Transform> siblings = Siblings();
            if (siblings != null)
            {
                siblings.Remove(this);
            }
            mParent = parent;
            siblings = Siblings();
            if (siblings != null)
            {
                siblings.Add(this);
            }

            if (worldPositionStays)
            {
                this.position = position;
                mLocalEulerAngles.z = angle - (parent != null ? parent.WorldAngle() : 0f);
                Vector3 parentScale = parent != null ? parent.WorldScale() : Vector3.one;
                mLocalScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
        }

        public void SetAsLastSibling()
        {
            List<Transform> siblings = Siblings();
            if (siblings != null)
            {
                siblings.Remove(this);
                siblings.Add(this);
            }
        }

        /** Finds a child by name, or a descendant by a path such as "a/b", inactive ones included. */
        public Transform Find(string name)
        {
            Transform current = this;
            if (name.Length == 0)
            {
                return current;
            }
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.mChildren)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Vector3 position
        {
            get { return mParent != null ? mParent.TransformPoint(mLocalPosition) : mLocalPosition; }
            set { mLocalPosition = mParent != null ? mParent.InverseTransformPoint(value) : value; }
        }

        public Vector3 localEulerAngles
        {
            get { return new Vector3(Wrap(mLocalEulerAngles.x), Wrap(mLocalEulerAngles.y), Wrap(mLocalEulerAngles.z)); }
            set { mLocalEulerAngles = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scaled = new Vector3(point.x * mLocalScale.x, point.y * mLocalScale.y, point.z * mLocalScale.z);
            Vector3 local = Rotate(scaled, mLocalEulerAngles.z) + mLocalPosition;
            return mParent != null ? mParent.TransformPoint(local) : local;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = mParent != null ? mParent.InverseTransformPoint(point) : point;
            Vector3 unrotated = Rotate(local - mLocalPosition, -mLocalEulerAngles.z);
            return new Vector3(unrotated.x / mLocalScale.x, unrotated.y / mLocalScale.y, unrotated.z / mLocalScale.z);
        }

        /** Turns a direction by the rotations up the chain, leaving out scale. */
        public Vector3 TransformDirection(Vector3 direction)
        {
            return Rotate(direction, WorldAngle());
        }

        internal float WorldAngle()
        {
            return mLocalEulerAngles.z + (mParent != null ? mParent.WorldAngle() : 0f);
        }

        Vector3 WorldScale()
        {
            Vector3 parentScale = mParent != null ? mParent.WorldScale() : Vector3.one;
            return new Vector3(mLocalScale.x * parentScale.x, mLocalScale.y * parentScale.y, mLocalScale.z * parentScale.z);
        }

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            double radians = degrees * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians);
            float sin = (float)Math.Sin(radians);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        static float Wrap(float degrees)
        {
            degrees %= 360f;
            return degrees < 0f ? degrees + 360f : degrees;
        }

        List<Transform> Siblings()
        {
            if (mParent != null)
            {
                return mParent.mChildren;
            }
            return gameObject.mIsAsset ? null : EngineLoop.sRoots;
        }

        internal Transform Root()
        {
            return mParent != null ? mParent.Root() : this;
        }

        internal Transform FindDeep(string name)
        {
            foreach (Transform child in mChildren)
            {
                Transform found = child.name == name ? child : child.FindDeep(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal void Collect<T>(List<T> results, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject.mComponents)
            {
                if (component is T)
                {
                    results.Add((T)(object)component);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in mChildren)
            {
                child.Collect(results, includeInactive, firstOnly);
                if (firstOnly && results.Count > 0)
                {
                    return;
                }
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        /** The position within the parent; anchors and pivots sit at the centre. */
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
    }
}
