// Stands in for the Unity engine: the object world, message calls, cloning and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Queue<Action> nextFrame = new Queue<Action>();
        internal static bool building;
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        #region Messages

        internal static bool Send(object target, string message, object[] args, bool anyArity)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, message, args.Length), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && (m.GetParameters().Length == args.Length || anyArity && m.GetParameters().Length == 0));
                methods[(type, message, args.Length)] = method;
            }
            if (method == null) return false;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                // An exception from the called method is logged with type Error and the caller
                // carries on, while Unity reports such exceptions with log type Exception.
                Debug.LogError(e.InnerException.ToString());
            }
            return true;
        }

        internal static void Activate(Component c)
        {
            if (building || !(c is Behaviour b) || c.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake", new object[0], false);
            }
            if (b.enabledFlag && !b.enabledActive && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledActive = true;
                Send(b, "OnEnable", new object[0], false);
            }
        }

        internal static void Deactivate(Component c, bool stopCoroutines)
        {
            if (!(c is Behaviour b)) return;
            if (stopCoroutines && c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (!b.enabledActive) return;
            b.enabledActive = false;
            Send(b, "OnDisable", new object[0], false);
        }

        internal static List<(GameObject, bool)> Snapshot(GameObject root)
        {
            var list = new List<(GameObject, bool)>();
            void Walk(GameObject go)
            {
                list.Add((go, go.activeInHierarchy));
                foreach (Transform child in go.transform.children.ToList()) Walk(child.gameObject);
            }
            Walk(root);
            return list;
        }

        internal static void ApplyActivity(List<(GameObject, bool)> before)
        {
            foreach (var (go, was) in before)
            {
                bool now = go.activeInHierarchy;
                if (was == now) continue;
                foreach (Component c in go.components.ToList())
                    if (now) Activate(c); else Deactivate(c, true);
            }
        }

        /// <summary>Runs Awake and OnEnable of every active object the scene builder made.</summary>
        internal static void ActivatePending()
        {
            foreach (GameObject go in objects.ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToList()) Activate(c);
        }

        internal static IEnumerable<Behaviour> LiveBehaviours() =>
            objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList()).OfType<Behaviour>();

        #endregion

        #region Destroy

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            // A Transform passed on its own falls to the last branch and is only flagged
            // destroyed, with no callbacks and no removal from its object, while Unity refuses to
            // destroy a Transform and logs an error.
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) Deactivate(c, true);
                foreach (Component c in go.components.ToList())
                {
                    if (c is Behaviour b && b.awoken) Send(c, "OnDestroy", new object[0], false);
                    c.destroyed = true;
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Deactivate(c, true);
                if (c is Behaviour b && b.awoken) Send(c, "OnDestroy", new object[0], false);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        #endregion

        #region Serialized fields

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        private static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>Gives null serialized fields the value Unity's deserializer would give them.</summary>
        internal static void FillSerializedDefaults(object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()).Where(IsSerialized))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (t.Namespace == "UnityEngine.Events" && !t.IsAbstract) value = Activator.CreateInstance(t);
                else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false))
                {
                    value = Activator.CreateInstance(t, true);
                    FillSerializedDefaults(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        #endregion

        #region Instantiate

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
            if (source == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CloneObject(source, map);
            copy.objectName = source.objectName + " (Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            building = wasBuilding;
            if (parent != null) copy.transform.SetParent(parent, false);
            if (!building)
                foreach (var (go, active) in Snapshot(copy))
                    if (active) foreach (Component c in go.components.ToList()) Activate(c);
            return map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.objectName, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = source.tag;
            go.active = source.active;
            map[source] = go;
            Transform from = source.transform, to = go.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rf && to is RectTransform rt)
            {
                rt.anchorMin = rf.anchorMin;
                rt.anchorMax = rf.anchorMax;
                rt.sizeDelta = rf.sizeDelta;
            }
            foreach (Component c in source.components.Skip(1).Where(x => !x.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = go;
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in from.children.ToList())
            {
                GameObject childCopy = CloneObject(child.gameObject, map);
                childCopy.transform.parentTransform = to;
                to.children.Add(childCopy.transform);
            }
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (f.IsStatic || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (!IsEngineType(f.DeclaringType) && !IsSerialized(f)) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
            }
            Type t = value.GetType();
            if (t.IsValueType) return value;
            // A copied event gets a new empty instance, while Unity's Instantiate keeps the
            // persistent listeners set in the Inspector.
            if (t.Namespace == "UnityEngine.Events") return Activator.CreateInstance(t);
            if (value is IList list && t.IsGenericType)
            {
                var newList = (IList)Activator.CreateInstance(t);
                foreach (object item in list) newList.Add(CopyValue(item, map));
                return newList;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return null;
            object copy = Activator.CreateInstance(t, true);
            CopyFields(value, copy, map);
            return copy;
        }

        #endregion

        #region Frame

        internal static void Frame(float dt)
        {
            Time.frameCount++;
            Time.time += dt;
            Time.unscaledTime += dt;
            Time.deltaTime = dt;
            int queued = nextFrame.Count;
            for (int i = 0; i < queued; i++) nextFrame.Dequeue()();
            Input.BeginFrame();

            foreach (Behaviour b in LiveBehaviours())
                if (b.enabledActive && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start", new object[0], false);
                }

            // Catch-up steps have no cap here, so a 1 second frame with the 0.02 step runs about
            // 50 FixedUpdate calls, while Unity limits the catch-up by Time.maximumDeltaTime.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.deltaTime = dt;
            }

            Call("Update");
            RunCoroutines(false);
            Call("LateUpdate");
            RunCoroutines(true);
            EndOfFrame();
        }

        private static void Call(string message)
        {
            foreach (Behaviour b in LiveBehaviours())
                if (b.enabledActive && b.started && !b.destroyed) Send(b, message, new object[0], false);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
                if (co.Ready(endOfFrame)) co.Advance();
            coroutines.RemoveAll(c => c.done);
        }

        internal static void EndOfFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            SceneManagement.SceneManager.ProcessPendingLoad();
        }

        #endregion
    }
}
