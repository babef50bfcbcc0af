/*
 * Stand-in for Unity's UI components: Text, Image, Button, Slider, InputField and ScrollRect, and
 * RectTransformUtility. Nothing is drawn; each keeps its values. Setting an InputField's text
 * raises onValueChanged, as in Unity, and a Slider's value is clamped to 0..1.
 */
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float mValue;

        public float value
        {
            get { return mValue; }
            set { mValue = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string mText = string.Empty;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return mText; }
            set
            {
                string newText = value ?? string.Empty;
                if (newText == mText)
                {
                    return;
                }
                mText = newText;
                onValueChanged.Invoke(mText);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /** The screen point through the camera, in the local space of the rect. */
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f)) : (Vector3)screenPoint;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        /** The calls that the prefab binds. */
        internal System.Collections.Generic.List<System.Action> mPersistentCalls = new System.Collections.Generic.List<System.Action>();

        protected void InvokePersistent()
        {
            foreach (System.Action call in mPersistentCalls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokePersistent();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent();
        }
    }
}
