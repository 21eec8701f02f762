// Stand-in for Unity's player loop (UnityEngine): the host's API to run frames and unload the scene, and the
// lifecycle messages, coroutines, Invoke, Destroy and Instantiate behind the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static partial class Engine
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> live = new List<Component>();
        private static readonly List<Component> pendingStart = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour target, MethodInfo method, float due)> invokes = new List<(MonoBehaviour, MethodInfo, float)>();
        private static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

        // Hooks the other parts of the stand-in fill in.
        static partial void StepPhysics(float deltaTime);
        static partial void StepTweens(float deltaTime);
        static partial void EndFrameInput();
        static partial void ResetPhysics();
        static partial void ResetTweens();
        static partial void ResetInput();
        static partial void ResetLocalization();

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Frame(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            // Not capped here: Unity limits Time.deltaTime to Time.maximumDeltaTime, a third of a
            // second by default, so a long frame moves scaled time further than it would in Unity.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            RunStarts();
            StepPhysics(Time.deltaTime);
            CallAll("Update");
            RunInvokes();
            StepCoroutines();
            StepTweens(Time.deltaTime);
            CallAll("LateUpdate");
            RunDestroys();
            EndFrameInput();
        }

        /// <summary>Runs frames of 1/60 s until the given time has passed.</summary>
        public static void Run(float seconds, float frameTime = 1f / 60f)
        {
            for (float t = 0f; t < seconds - frameTime * 0.5f; t += frameTime) Frame(frameTime);
        }

        /// <summary>The scene unload: every object is destroyed at once and all engine state starts over.</summary>
        public static void Unload()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null) DestroyGameObject(go);
            }
            objects.Clear();
            live.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            // Unity keeps time, frame count, timeScale and the cursor state across a scene load;
            // this unload starts them over.
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Gizmos.lines.Clear();
            ResetPhysics();
            ResetTweens();
            ResetInput();
            ResetLocalization();
        }

        /// <summary>Calls OnDrawGizmos on every enabled component, as the editor's scene view would.</summary>
        public static void DrawGizmos() => CallAll("OnDrawGizmos");

        /// <summary>Marks a hierarchy as an asset: it gets no messages and only its copies join the scene.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            bool wasActive = root.activeInHierarchy;
            root.isPrefab = true;
            if (wasActive) Deactivate(root);
            return root;
        }

        /// <summary>Components that are enabled on active objects, for the other parts of the stand-in.</summary>
        internal static List<T> Live<T>() where T : class
        {
            List<T> found = new List<T>();
            foreach (Component c in live)
            {
                if (c is T t && c.IsOn) found.Add(t);
            }
            return found;
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static GameObject Find(string name) => objects.Find(go => go.name == name && go.activeInHierarchy);

        internal static void Attach(Component component, GameObject go)
        {
            component.owner = go;
            go.components.Add(component);
            int order = OrderOf(component.GetType());
            int index = live.Count;
            while (index > 0 && OrderOf(live[index - 1].GetType()) > order) index--;
            live.Insert(index, component);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                Type needed = require.m_Type0;
                if (!needed.IsAbstract && !go.components.Exists(c => needed.IsInstanceOfType(c) && !c.destroyed)) AddComponent(go, needed);
            }

            Component component = (Component)Activator.CreateInstance(type, true);
            FillSerialized(component, typeof(Component), 0);
            Attach(component, go);
            if (go.activeInHierarchy) Wake(component);
            return component;
        }

        private static int OrderOf(Type type)
        {
            DefaultExecutionOrder attribute = type.GetCustomAttribute<DefaultExecutionOrder>(true);
            return attribute == null ? 0 : attribute.order;
        }

        // ---- activity -------------------------------------------------------------------------

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfValue == value) return;
            bool wasActive = go.activeInHierarchy;
            go.activeSelfValue = value;
            HierarchyChanged(go, wasActive);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive) Activate(go);
            else if (wasActive && !nowActive) Deactivate(go);
        }

        private static void Activate(GameObject root)
        {
            List<Component> found = new List<Component>();
            Collect(root, found, true);
            found.Sort((a, b) => OrderOf(a.GetType()).CompareTo(OrderOf(b.GetType())));
            foreach (Component c in found)
            {
                if (!c.destroyed && c.owner.activeInHierarchy) Wake(c);
            }
        }

        private static void Deactivate(GameObject root)
        {
            List<Component> found = new List<Component>();
            Collect(root, found, false);
            foreach (Component c in found) Disable(c);
        }

        private static void Collect(GameObject go, List<Component> found, bool activeOnly)
        {
            if (activeOnly && !go.activeSelfValue) return;
            found.AddRange(go.components);
            foreach (Transform child in go.transform) Collect(child.gameObject, found, activeOnly);
        }

        /// <summary>Awake once, then OnEnable when the component is on; Start waits for the next frame.</summary>
        private static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c.IsOn && !c.enabledCalled)
            {
                c.enabledCalled = true;
                Call(c, "OnEnable");
                if (!c.started) pendingStart.Add(c);
            }
        }

        private static void Disable(Component c)
        {
            if (c is MonoBehaviour mb) StopCoroutines(mb);
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Call(c, "OnDisable");
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (!b.owner.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Call(b, "OnDisable");
            }
        }

        // ---- messages -------------------------------------------------------------------------

        private static MethodInfo FindMethod(Type type, string name, Type argument)
        {
            if (methods.TryGetValue((type, name, argument), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Members))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] parameters = m.GetParameters();
                    if (parameters.Length == 0 || (argument != null && parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(argument)))
                    {
                        found = m;
                        if (parameters.Length == 1) break;
                    }
                }
            }
            methods[(type, name, argument)] = found;
            return found;
        }

        private static void Call(Component c, string name) => Invoke(c, FindMethod(c.GetType(), name, null), null);

        /// <summary>Calls a message method by name, non-public too; an exception is logged, as Unity does.</summary>
        internal static void SendMessage(Component c, string name, object argument)
        {
            MethodInfo method = FindMethod(c.GetType(), name, argument?.GetType());
            Invoke(c, method, method != null && method.GetParameters().Length == 1 ? new[] { argument } : null);
        }

        private static void Invoke(object target, MethodInfo method, object[] arguments)
        {
            if (method == null) return;
            try
            {
                method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static void CallAll(string name)
        {
            foreach (Component c in live.ToArray())
            {
                if (c.started && c.IsOn) Call(c, name);
            }
        }

        private static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                Component[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                Array.Sort(batch, (a, b) => OrderOf(a.GetType()).CompareTo(OrderOf(b.GetType())));
                foreach (Component c in batch)
                {
                    if (c.started || !c.IsOn) continue;
                    c.started = true;
                    // A Start that returns IEnumerator only has its enumerator made and dropped,
                    // so its body never runs; Unity runs such a Start as a coroutine.
                    Call(c, "Start");
                }
            }
        }

        internal static void Invoke(MonoBehaviour target, string name, float delay)
        {
            MethodInfo method = FindMethod(target.GetType(), name, null);
            if (method == null) Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
            else invokes.Add((target, method, Time.time + delay));
        }

        private static void RunInvokes()
        {
            foreach (var entry in invokes.ToArray())
            {
                if (entry.due > Time.time) continue;
                invokes.Remove(entry);
                if (!Object.IsNull(entry.target)) Invoke(entry.target, entry.method, null);
            }
        }

        // ---- coroutines -----------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine == null) return;
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        internal static Coroutine FindCoroutine(IEnumerator routine) => coroutines.Find(c => c.routine == routine);

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == (object)owner) StopCoroutine(c);
            }
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.Ready()) c.Advance();
                if (c.done) coroutines.Remove(c);
            }
        }

        // ---- destroy --------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (!Object.IsNull(target)) destroys.Add((target, Time.time + delay));
        }

        private static void RunDestroys()
        {
            foreach (var entry in destroys.ToArray())
            {
                if (entry.due > Time.time) continue;
                destroys.Remove(entry);
                if (entry.target is GameObject go) DestroyGameObject(go);
                else if (entry.target is Component c) DestroyComponent(c);
                else entry.target.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform) DestroyGameObject(child.gameObject);
            foreach (Component c in go.components.ToArray()) Disable(c);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            Transform parent = go.transform.parent;
            if (parent != null) parent.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Disable(c);
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            live.Remove(c);
            if (!(c is Transform)) c.owner.components.Remove(c);
        }

        // ---- instantiate ----------------------------------------------------------------------

        /// <summary>Copies an asset's fields, or a GameObject hierarchy: references inside the copy point at the copies, assets are shared.</summary>
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject)
            {
                // An asset's copy gets its serialized fields; references to other objects stay shared.
                Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
                // The copy gets no Awake or OnEnable here; Unity sends both to a newly created
                // ScriptableObject.
                CopyFields(original, asset, typeof(ScriptableObject), new Dictionary<object, object>());
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyHierarchy(source, null, map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component c) CopyFields(c, pair.Value, typeof(Component), map);
            }
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.SetPositionAndRotation(position.Value, rotation.Value);

            if (parent != null) copy.transform.SetParent(parent, false);
            copy.isPrefab = false;
            if (parent == null && copy.activeInHierarchy) Activate(copy);
            return (Object)map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, GameObject parentCopy, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.isPrefab = true;
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parentCopy != null)
            {
                go.transform.SetParent(parentCopy.transform, false);
                go.isPrefab = false;
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component component = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(component, go);
                map[c] = component;
            }
            foreach (Transform child in source.transform) CopyHierarchy(child.gameObject, go, map);
            return go;
        }

        /// <summary>
        /// What Unity's serializer does for a new component or asset: serialized fields that are null get an empty
        /// string, list, array or a new instance of their serializable class (UnityEvents among them).
        /// </summary>
        internal static void FillSerialized(object target, Type stopAt, int depth)
        {
            for (Type t = target.GetType(); t != null && t != stopAt && t != typeof(object) && depth < 8; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Members))
                {
                    if (!IsSerialized(f) || f.GetValue(target) != null) continue;
                    Type type = f.FieldType;
                    object value = null;
                    if (type == typeof(string)) value = "";
                    else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                    else if (type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type)
                        && (type.IsDefined(typeof(SerializableAttribute), false) || typeof(IList).IsAssignableFrom(type)))
                    {
                        value = type.GetConstructor(Type.EmptyTypes) == null
                            ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type)
                            : Activator.CreateInstance(type);
                        FillSerialized(value, null, depth + 1);
                    }
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        private static void CopyFields(object source, object target, Type stopAt, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Members))
                {
                    if (IsSerialized(f)) f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string) return value;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            if (value is Object asset) return map.TryGetValue(asset, out object copied) ? copied : asset;
            if (value is UnityEventBase unityEvent) return unityEvent.CopyFor(target => target is Object o && map.TryGetValue(o, out object c) ? c : target);
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = type.IsValueType || type.GetConstructor(Type.EmptyTypes) == null
                    ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type)
                    : Activator.CreateInstance(type);
                if (type.IsValueType) copy = value;
                CopyFields(value, copy, null, map);
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }
}
