/*
 * Stand-in for Unity's object model: Object, GameObject, Component, Behaviour and MonoBehaviour.
 * AddComponent, and Instantiate of an active object, call Awake at once; SetActive(true) calls
 * Awake on components that have not had it. Destroy takes effect at the end of the frame, and a
 * destroyed object compares equal to null, as in Unity. EngineLoop runs Start, Update and the
 * coroutines once a frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string mName = string.Empty;
        internal bool mDestroyed;

        public string name
        {
            get { return this is Component ? ((Component)this).gameObject.name : mName; }
            set
            {
                if (this is Component)
                {
                    ((Component)this).gameObject.name = value;
                }
                else
                {
                    mName = value;
                }
            }
        }

        /** Builds a fresh live copy of a prefab asset, or of a root object built from a prefab. */
        public static T Instantiate<T>(T original) where T : Object
        {
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            // Unity's Instantiate clones any object, scene objects included. Here only a prefab
            // asset, or an object built from one, can be copied; anything else logs an error and
            // gives null.
            if (source == null || source.mPrefab == null)
            {
                Debug.LogError("Instantiate: the object was not built from a prefab");
                return null;
            }
            GameObject copy = PrefabLoader.Instantiate(source.mPrefab);
            if (component != null)
            {
                return copy.GetComponent(component.GetType()) as T;
            }
            return copy as T;
        }

        /** Destroys a GameObject, or removes a component, at the end of the frame. */
        public static void Destroy(Object obj)
        {
            if (obj != null && !EngineLoop.sDestroyQueue.Contains(obj))
            {
                EngineLoop.sDestroyQueue.Add(obj);
            }
        }

        /** Keeps the root object of target through scene loads. */
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go != null)
            {
                // Unity keeps only a root object, or a component on one, and warns for a child.
                // Here a child instead marks the root of its whole hierarchy to be kept.
                go.transform.Root().gameObject.mKeepOnLoad = true;
            }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.mDestroyed;
            bool yNull = ReferenceEquals(y, null) || y.mDestroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : (other == null && mDestroyed);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mIsAsset;
        internal bool mKeepOnLoad;
        /** The prefab file that this object is the root of, if any. */
        internal PrefabFile mPrefab;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false, false)
        {
        }

        internal GameObject(string name, bool isAsset, bool rectTransform)
        {
            this.name = name;
            mIsAsset = isAsset;
            Transform trans = rectTransform ? new RectTransform() : new Transform();
            trans.mGameObject = this;
            mComponents.Add(trans);
            if (!isAsset)
            {
                EngineLoop.sRoots.Add(trans);
            }
        }

        public Transform transform
        {
            get { return (Transform)mComponents[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.mActiveSelf)
                    {
                        return false;
                    }
                }
                return !mDestroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }
            mActiveSelf = value;
            // Only Awake runs here. Unity's SetActive also calls OnEnable when an object becomes
            // active in the hierarchy and OnDisable when it stops being so, and this stub does
            // neither.
            if (value && !mIsAsset && activeInHierarchy)
            {
                EngineLoop.AwakeTree(this);
            }
        }

        public T GetComponent<T>()
        {
            for (int i = 0; i < mComponents.Count; i++)
            {
                if (mComponents[i] is T)
                {
                    return (T)(object)mComponents[i];
                }
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            for (int i = 0; i < mComponents.Count; i++)
            {
                if (type.IsInstanceOfType(mComponents[i]))
                {
                    return mComponents[i];
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.mGameObject = this;
            // Public list and array fields start empty, as Unity serializes them.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.GetValue(component) != null)
                {
                    continue;
                }
                if (field.FieldType.IsArray)
                {
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
                else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            mComponents.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && !mIsAsset)
            {
                EngineLoop.sBehaviours.Add(behaviour);
                if (EngineLoop.sBuilding == 0 && activeInHierarchy)
                {
                    // Unity calls OnEnable right after Awake for an enabled behaviour. This stub
                    // calls only Awake.
                    behaviour.Awake();
                }
            }
            return component;
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return transform.GetComponentInChildren<T>(includeInactive);
        }

        /** Finds an active object by a path from a root object, else by name at any depth. */
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            for (int pass = 0; pass < (parts.Length == 1 ? 2 : 1); pass++)
            {
                foreach (Transform root in EngineLoop.sRoots.ToArray())
                {
                    Transform found = pass == 1 ? root.FindDeep(name) : (root.name == parts[0] ? root.Find(string.Join("/", parts, 1, parts.Length - 1)) : null);
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
            }
            return null;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        /** Calls the named method, private ones included, on each behaviour of this object. */
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component component in mComponents.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour == null)
                {
                    continue;
                }
                MethodInfo method = EngineLoop.FindMethod(behaviour.GetType(), methodName);
                if (method == null)
                {
                    continue;
                }
                received = true;
                object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
                EngineLoop.Call(behaviour, method, args);
            }
            if (!received)
            {
                Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
            }
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        /** Searches this object, then its children depth first. */
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> results = new List<T>();
            transform.Collect(results, includeInactive, true);
            return results.Count > 0 ? results[0] : default(T);
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            transform.Collect(results, false, false);
        }

        /** Searches this object, then its parents. */
        public T GetComponentInParent<T>()
        {
            // By default Unity's GetComponentInParent skips inactive objects. This walk returns
            // the first match on any ancestor, active or not.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In Unity, enabled is a property whose change calls OnEnable or OnDisable. Here it is a
        /// plain field, and setting it calls nothing.
        /// </summary>
        public bool enabled = true;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Unity's RequireComponent takes up to three types. This one holds just one, so each
        /// attribute makes AddComponent add at most one required component.
        /// </summary>
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mStarted;

        internal void Awake()
        {
            if (!mAwoken)
            {
                mAwoken = true;
                EngineLoop.SendEngineMessage(this, "Awake");
            }
        }

        /** Runs the routine's first step now, and the rest once a frame after Update. */
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            EngineLoop.sCoroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.mDone = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    /** A running coroutine. A yielded null waits one frame, and WaitForSeconds waits game time. */
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mRoutine;
        /** Set when the routine ends or is stopped; a routine stopped in its own step ends there. */
        internal bool mDone;
        internal float mResumeTime;
        internal int mYieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mRoutine = routine;
        }

        internal void Step()
        {
            bool more;
            try
            {
                more = mRoutine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                more = false;
            }
            if (!more || mDone)
            {
                mDone = true;
                return;
            }
            // Only WaitForSeconds is told apart here. A yielded Coroutine or any other instruction
            // is handled like null, whereas Unity waits for a yielded coroutine to finish.
            WaitForSeconds wait = mRoutine.Current as WaitForSeconds;
            // It resumes in a later frame, once game time reaches the end of the wait.
            mResumeTime = wait != null ? EngineLoop.DueTime(wait.mSeconds) : Time.time;
            mYieldFrame = EngineLoop.sFrame;
        }
    }
}
