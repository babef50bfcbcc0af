/*
 * Stand-in for Unity's 2D physics, plain: a box is the axis-aligned bounds of its transformed
 * corners. IsTouching tests the overlap of two boxes, and Raycast returns the nearest box in the
 * layer mask that the ray meets within the distance. Each layer name gets its own index.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        /// <summary>
        /// Unity's IsTouching uses the contacts from the last physics step and works for any
        /// collider shape. This tests the current bounds at once, and only box against box.
        /// </summary>
        public bool IsTouching(Collider2D collider)
        {
            BoxCollider2D other = collider as BoxCollider2D;
            if (other == null || !IsLive() || !other.IsLive())
            {
                return false;
            }
            Vector2 min, max, otherMin, otherMax;
            Bounds(out min, out max);
            other.Bounds(out otherMin, out otherMax);
            return min.x < otherMax.x && otherMin.x < max.x && min.y < otherMax.y && otherMin.y < max.y;
        }

        internal bool IsLive()
        {
            return enabled && !mDestroyed && gameObject.activeInHierarchy;
        }

        internal void Bounds(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                Vector3 corner = transform.TransformPoint(new Vector3((i % 2 == 0 ? -0.5f : 0.5f) * size.x, (i < 2 ? -0.5f : 0.5f) * size.y, 0f));
                min = new Vector2(Math.Min(min.x, corner.x), Math.Min(min.y, corner.y));
                max = new Vector2(Math.Max(max.x, corner.x), Math.Max(max.y, corner.y));
            }
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public void MovePosition(Vector2 position)
        {
            // Unity applies MovePosition during the next physics step. Here the transform moves at
            // once and keeps its z.
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            hit.distance = float.MaxValue;
            Vector2 dir = direction.normalized;
            List<BoxCollider2D> boxes = new List<BoxCollider2D>();
            foreach (Transform root in EngineLoop.sRoots)
            {
                root.Collect(boxes, false, false);
            }
            foreach (BoxCollider2D box in boxes)
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0 || !box.IsLive())
                {
                    continue;
                }
                Vector2 min, max;
                box.Bounds(out min, out max);
                // Slab test: the ray enters the box at the latest entry over both axes.
                float enter = 0f, exit = distance;
                if (!Slab(origin.x, dir.x, min.x, max.x, ref enter, ref exit) || !Slab(origin.y, dir.y, min.y, max.y, ref enter, ref exit))
                {
                    continue;
                }
                if (enter < hit.distance)
                {
                    hit.collider = box;
                    hit.distance = enter;
                }
            }
            if (hit.collider == null)
            {
                hit.distance = 0f;
            }
            return hit;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(dir) < 1E-06f)
            {
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / dir;
            float t2 = (max - origin) / dir;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }
    }

    public struct LayerMask
    {
        static Dictionary<string, int> sLayers = new Dictionary<string, int> { { "Default", 0 } };

        public static int NameToLayer(string layerName)
        {
            int layer;
            if (!sLayers.TryGetValue(layerName, out layer))
            {
                // Unity returns -1 for a layer name that is not defined. Here any unknown name is
                // given a new index.
                layer = sLayers.Count + 7;
                sLayers.Add(layerName, layer);
            }
            return layer;
        }
    }
}
