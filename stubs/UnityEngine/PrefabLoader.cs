/*
 * Stand-in for Unity's prefab serialization: it reads the plain text view of a prefab
 * (the .prefab files under Assets/Resources). Each line is one GameObject, indented two spaces for each level
 * below the root:
 *   name: Type field=value ...; Type ...        components and the values of their members
 *   name: @Prefab/path; Type field=value        another prefab nested under this name
 * GameObject, Transform and RectTransform set values on the object's own. A value names a node
 * of the same file by its path below the root (. for the root), an asset as @path, a number, bool,
 * enum name or text ("quoted" when it holds spaces), or a vector as x;y;z. Commas separate array
 * items. onClick=Type.Method and onValueChanged=Type.Method(path) bind an event to the method of
 * the component of that type in the same file, with the node at path as its argument.
 * Animator clips=state:seconds:event sends the event to the object when that state's clip ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine
{
    internal sealed class PrefabFile
    {
        internal string mPath;
        internal PrefabNode mRoot;
    }

    internal sealed class PrefabNode
    {
        internal string mName;
        internal int mLine;
        internal List<List<string>> mSpecs = new List<List<string>>();
        internal List<PrefabNode> mChildren = new List<PrefabNode>();
    }

    internal static class PrefabLoader
    {
        sealed class Context
        {
            internal PrefabFile mFile;
            internal GameObject mRoot;
            internal List<Action> mAssignments = new List<Action>();
        }

        static Dictionary<string, PrefabFile> sFiles = new Dictionary<string, PrefabFile>();
        static Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

        /** Builds the inert asset object of a prefab: no Awake, no Update, unseen by Find. */
        internal static GameObject LoadAsset(string path)
        {
            return BuildWhole(GetFile(path), true);
        }

        /** Builds a fresh live copy from the file, then wakes it if it is active. */
        internal static GameObject Instantiate(PrefabFile file)
        {
            GameObject root = BuildWhole(file, false);
            if (EngineLoop.sBuilding == 0 && root.activeInHierarchy)
            {
                // Only Awake runs on the new copy. Unity also calls OnEnable on its enabled
                // behaviours.
                EngineLoop.AwakeTree(root);
            }
            return root;
        }

        /** Builds the file with Awake held back until the whole tree stands. */
        static GameObject BuildWhole(PrefabFile file, bool isAsset)
        {
            EngineLoop.sBuilding++;
            try
            {
                return Build(file, isAsset);
            }
            finally
            {
                EngineLoop.sBuilding--;
            }
        }

        static GameObject Build(PrefabFile file, bool isAsset)
        {
            Context ctx = new Context();
            ctx.mFile = file;
            BuildNode(ctx, file.mRoot, null, isAsset);
            foreach (Action assignment in ctx.mAssignments)
            {
                assignment();
            }
            ctx.mRoot.mPrefab = file;
            return ctx.mRoot;
        }

        static GameObject BuildNode(Context ctx, PrefabNode node, Transform parent, bool isAsset)
        {
            GameObject go;
            int first = 0;
            if (node.mSpecs.Count > 0 && node.mSpecs[0][0].StartsWith("@"))
            {
                go = Build(GetFile(node.mSpecs[0][0].Substring(1)), isAsset);
                go.name = node.mName;
                first = 1;
            }
            else
            {
                bool rect = parent is RectTransform;
                foreach (List<string> spec in node.mSpecs)
                {
                    rect |= spec[0] == "RectTransform" || spec[0] == "Canvas";
                }
                go = new GameObject(node.mName, isAsset, rect);
            }
            if (ctx.mRoot == null)
            {
                ctx.mRoot = go;
            }
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }

            for (int i = first; i < node.mSpecs.Count; i++)
            {
                List<string> spec = node.mSpecs[i];
                object target;
                if (spec[0] == "GameObject")
                {
                    target = go;
                }
                else if (spec[0] == "Transform" || spec[0] == "RectTransform")
                {
                    target = go.transform;
                }
                else
                {
                    Type type = FindType(spec[0]);
                    if (type == null)
                    {
                        Fail(ctx, node, "no component type " + spec[0]);
                        continue;
                    }
                    Component existing = null;
                    foreach (Component component in go.mComponents)
                    {
                        if (component.GetType() == type)
                        {
                            existing = component;
                        }
                    }
                    target = existing != null ? existing : go.AddComponent(type);
                }
                for (int j = 1; j < spec.Count; j++)
                {
                    int eq = spec[j].IndexOf('=');
                    string key = spec[j].Substring(0, eq);
                    string value = spec[j].Substring(eq + 1);
                    ctx.mAssignments.Add(() => Assign(ctx, node, target, key, value));
                }
            }

            foreach (PrefabNode child in node.mChildren)
            {
                BuildNode(ctx, child, go.transform, isAsset);
            }
            return go;
        }

        static void Assign(Context ctx, PrefabNode node, object target, string key, string raw)
        {
            GameObject go = target as GameObject;
            if (go != null && key == "active")
            {
                go.SetActive(bool.Parse(raw));
                return;
            }
            if (go != null && key == "layer")
            {
                go.layer = LayerMask.NameToLayer(raw);
                return;
            }
            Type type = target.GetType();
            FieldInfo field = type.GetField(key, BindingFlags.Public | BindingFlags.Instance);
            PropertyInfo property = field == null ? type.GetProperty(key, BindingFlags.Public | BindingFlags.Instance) : null;
            if (field == null && property == null)
            {
                Fail(ctx, node, "no member " + type.Name + "." + key);
                return;
            }
            Type memberType = field != null ? field.FieldType : property.PropertyType;
            if (typeof(UnityEventBase).IsAssignableFrom(memberType))
            {
                UnityEventBase unityEvent = (UnityEventBase)(field != null ? field.GetValue(target) : property.GetValue(target));
                Action call = Bind(ctx, node, raw);
                if (call != null)
                {
                    unityEvent.mPersistentCalls.Add(call);
                }
                return;
            }
            object value = Convert(ctx, node, raw, memberType);
            if (field != null)
            {
                field.SetValue(target, value);
            }
            else
            {
                property.SetValue(target, value);
            }
        }

        /** Binds Type.Method or Type.Method(path) to the component of that type in the file. */
        static Action Bind(Context ctx, PrefabNode node, string raw)
        {
            int open = raw.IndexOf('(');
            string call = open < 0 ? raw : raw.Substring(0, open);
            int dot = call.LastIndexOf('.');
            Type type = FindType(call.Substring(0, dot));
            List<Component> owners = new List<Component>();
            if (type != null)
            {
                ctx.mRoot.transform.Collect(owners, true, false);
                owners.RemoveAll(c => !type.IsInstanceOfType(c));
            }
            MethodInfo method = type != null ? type.GetMethod(call.Substring(dot + 1), BindingFlags.Public | BindingFlags.Instance) : null;
            if (owners.Count == 0 || method == null)
            {
                Fail(ctx, node, "cannot bind " + raw);
                return null;
            }
            object[] args = null;
            if (open >= 0)
            {
                string argPath = raw.Substring(open + 1, raw.Length - open - 2);
                args = new object[] { Convert(ctx, node, argPath, method.GetParameters()[0].ParameterType) };
            }
            // A Unity persistent call names its own target object. Here the call goes to the first
            // component of the type found anywhere in the file, inactive objects included.
            Component owner = owners[0];
            return () => EngineLoop.Invoke(owner, method, args);
        }

        static object Convert(Context ctx, PrefabNode node, string raw, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string))
            {
                return raw;
            }
            if (type == typeof(int))
            {
                return int.Parse(raw, inv);
            }
            if (type == typeof(float))
            {
                return float.Parse(raw, inv);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(raw);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, raw, true);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                string[] parts = raw.Split(';');
                float[] v = new float[4];
                for (int i = 0; i < parts.Length && i < 4; i++)
                {
                    v[i] = float.Parse(parts[i], inv);
                }
                if (type == typeof(Vector2))
                {
                    return new Vector2(v[0], v[1]);
                }
                return type == typeof(Vector3) ? (object)new Vector3(v[0], v[1], v[2]) : new Color(v[0], v[1], v[2], parts.Length > 3 ? v[3] : 1f);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                string[] items = raw.Length == 0 ? new string[0] : raw.Split(',');
                Array array = Array.CreateInstance(itemType, items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(Convert(ctx, node, items[i], itemType), i);
                }
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            if (raw.StartsWith("@"))
            {
                Object asset = Resources.Load(raw.Substring(1));
                if (asset == null)
                {
                    Fail(ctx, node, "no asset " + raw);
                }
                GameObject prefab = asset as GameObject;
                return prefab != null && type != typeof(GameObject) ? prefab.GetComponent(type) : asset;
            }
            Transform found = ctx.mRoot.transform.Find(raw == "." ? string.Empty : raw);
            if (found == null)
            {
                Fail(ctx, node, "no node " + raw);
                return null;
            }
            return type == typeof(GameObject) ? (object)found.gameObject : found.gameObject.GetComponent(type);
        }

        static void Fail(Context ctx, PrefabNode node, string message)
        {
            Debug.LogError(string.Format("{0}.prefab line {1}: {2}", ctx.mFile.mPath, node.mLine, message));
        }

        static Type FindType(string name)
        {
            Type found;
            if (sTypes.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                bool usesEngine = assembly == typeof(Component).Assembly;
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    usesEngine |= reference.Name == "UnityEngine";
                }
                if (!usesEngine)
                {
                    continue;
                }
                foreach (Type type in assembly.GetTypes())
                {
                    // Unity links scripts by asset identifier. Here a component type is matched by
                    // its short class name alone, and when several assemblies hold one, the last
                    // one found wins.
                    if (type.Name == name && typeof(Component).IsAssignableFrom(type))
                    {
                        found = type;
                    }
                }
            }
            sTypes[name] = found;
            return found;
        }

        static PrefabFile GetFile(string path)
        {
            PrefabFile file;
            if (sFiles.TryGetValue(path, out file))
            {
                return file;
            }
            string fullPath = Resources.FindFile(path);
            if (fullPath == null || !fullPath.EndsWith(".prefab"))
            {
                throw new FileNotFoundException("no prefab " + path);
            }
            file = Parse(path, File.ReadAllLines(fullPath, Encoding.UTF8));
            sFiles[path] = file;
            return file;
        }

        static PrefabFile Parse(string path, string[] lines)
        {
            PrefabFile file = new PrefabFile();
            file.mPath = path;
            List<PrefabNode> stack = new List<PrefabNode>();
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd();
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                int depth = (line.Length - line.TrimStart().Length) / 2;
                int colon = line.IndexOf(':');
                PrefabNode node = new PrefabNode();
                node.mName = line.Substring(0, colon).Trim();
                node.mLine = i + 1;
                node.mSpecs = SplitSpecs(line.Substring(colon + 1));
                if (depth == 0)
                {
                    file.mRoot = node;
                }
                else
                {
                    stack[depth - 1].mChildren.Add(node);
                }
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(node);
            }
            return file;
        }

        /** Splits "Type a=1 b=2; Type c=x;y" into specs of words; a ';' before a space ends a spec. */
        static List<List<string>> SplitSpecs(string text)
        {
            List<List<string>> specs = new List<List<string>>();
            List<string> spec = new List<string>();
            StringBuilder word = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : ' ';
                bool endsSpec = !quoted && c == ';' && (i + 1 >= text.Length || text[i + 1] == ' ');
                if (c == '"')
                {
                    quoted = !quoted;
                }
                else if ((c == ' ' && !quoted) || endsSpec)
                {
                    if (word.Length > 0)
                    {
                        spec.Add(word.ToString());
                        word.Clear();
                    }
                    if ((endsSpec || i == text.Length) && spec.Count > 0)
                    {
                        specs.Add(spec);
                        spec = new List<string>();
                    }
                }
                else
                {
                    word.Append(c);
                }
            }
            return specs;
        }
    }
}
