/*
 * Stand-in for Unity's camera and renderers. The camera is orthographic: WorldToScreenPoint and
 * ScreenToWorldPoint use its position, orthographicSize and the screen size, and Camera.main is
 * the enabled camera tagged MainCamera. Renderers keep the values they are given; nothing is drawn.
 * Animator.Play plays a state: where the prefab gives that state a clip, the clip's end event goes
 * to its GameObject after the clip's length in game time, as Unity's animation event. Gizmos hold
 * their colour.
 */
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                List<Camera> cameras = new List<Camera>();
                foreach (Transform root in EngineLoop.sRoots)
                {
                    root.Collect(cameras, false, false);
                }
                return cameras.Find(c => c.enabled && c.gameObject.tag == "MainCamera");
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3((position.x - cam.x) / halfWidth * Screen.width / 2f + Screen.width / 2f,
                (position.y - cam.y) / halfHeight * Screen.height / 2f + Screen.height / 2f,
                position.z - cam.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(cam.x + (position.x - Screen.width / 2f) / (Screen.width / 2f) * halfWidth,
                cam.y + (position.y - Screen.height / 2f) / (Screen.height / 2f) * halfHeight,
                cam.z + position.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public sealed class TrailRenderer : Renderer
    {
    }

    public sealed class Animator : Behaviour
    {
        /** Stand-in only: the clips that end with an event, each as state:seconds:event. */
        public string[] clips = new string[0];
        /** The state that Play last asked for. */
        internal string mState;
        int mPlays;

        public void Play(string stateName)
        {
            mState = stateName;
            int play = ++mPlays;
            foreach (string clip in clips)
            {
                string[] parts = clip.Split(':');
                if (parts[0] == stateName)
                {
                    // A state played again, or a destroyed object, cancels the old clip's event.
                    EngineLoop.After(float.Parse(parts[1], CultureInfo.InvariantCulture), () =>
                    {
                        if (play == mPlays && !mDestroyed)
                        {
                            gameObject.SendMessage(parts[2]);
                        }
                    });
                }
            }
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        /** Lines are drawn in the editor's scene view only, so the player draws none. */
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
