// Stand-in for the Unity engine's player loop, with a host API that is not Unity's: the example
// and the tests register scene builders, load scenes, play frames, send contacts and reset the
// engine's static state here. Messages are found by name, one class level at a time; objects made
// while a scene is built wake only once the whole scene is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Frame advances time by exactly this amount (times timeScale) and runs at most one
        /// fixed step, so a frame's length never varies here, whereas Unity's frame time varies and
        /// it may run zero or several FixedUpdates in one frame.
        /// </summary>
        public const double FrameTime = 0.02;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<Tuple<Type, string, Type>, MethodInfo> methods = new Dictionary<Tuple<Type, string, Type>, MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static bool building;
        static int pendingScene = -1;
        internal static int loadedScene, frameCount, fixedSteps;
        internal static double time, realtime;

        /// <summary>Every line that Debug.Log and friends printed since the last Reset.</summary>
        public static readonly List<string> Logs = new List<string>();
        public static IEnumerable<GameObject> Objects => objects.ToList();

        internal static void Log(string line)
        {
            Logs.Add(line);
            Console.WriteLine(line);
        }

        #region Host
        public static void AddScene(string name, Action build) => scenes.Add(new KeyValuePair<string, Action>(name, build));

        internal static void RequestScene(int index) => pendingScene = index;
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.Key == name);

        /// <summary>Destroys every object, then builds the scene; its objects wake after it is built.</summary>
        public static void Load(string name) => Load(SceneIndex(name));

        public static void Load(int index)
        {
            Unload();
            loadedScene = index;
            building = true;
            try { scenes[index].Value(); }
            finally { building = false; }
            foreach (GameObject g in objects.Where(g => g.transform.parent is null).ToList())
                Activate(g);
        }

        /// <summary>Back to a new process: no objects, scenes, prefs, logs; time and timeScale restarted.</summary>
        public static void Reset()
        {
            Unload();
            scenes.Clear();
            PlayerPrefs.DeleteAll();
            Logs.Clear();
            time = realtime = 0;
            frameCount = fixedSteps = loadedScene = 0;
            Time.timeScale = 1;
            RenderTexture.active = null;
        }

        static void Unload()
        {
            pendingScene = -1;
            // Every root object is destroyed, and nothing is kept across a load the way Unity's
            // DontDestroyOnLoad keeps an object.
            foreach (GameObject g in objects.Where(g => g.transform.parent is null).ToList())
                DestroyNow(g);
            destroyQueue.Clear();
            coroutines.Clear();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        public static void Frame()
        {
            frameCount++;
            realtime += FrameTime;
            time += FrameTime * Time.timeScale;
            foreach (MonoBehaviour m in Behaviours())
                if (m.enabledNow && !m.started)
                {
                    m.started = true;
                    Call(m, "Start");
                }
            // Any timeScale above zero gives one fixed step per frame; in Unity, with the default
            // 0.02-second fixed step and 0.02-second frames, a timeScale of 0.5 would give a fixed
            // step only every second frame.
            if (Time.timeScale > 0)
            {
                fixedSteps++;
                foreach (MonoBehaviour m in Behaviours())
                    if (m.enabledNow && m.started) Call(m, "FixedUpdate");
                Physics.Step();
                Resume(true);
            }
            foreach (MonoBehaviour m in Behaviours())
                if (m.enabledNow && m.started) Call(m, "Update");
            Resume(false);
            for (int i = 0; i < destroyQueue.Count; i++)
                if (destroyQueue[i].Value <= time)
                {
                    Object obj = destroyQueue[i].Key;
                    destroyQueue.RemoveAt(i--);
                    DestroyNow(obj);
                }
            if (pendingScene >= 0)
                Load(pendingScene);
        }

        /// <summary>OTHER comes into (or leaves) OBJECT's trigger: both get the message.</summary>
        public static void Trigger(GameObject obj, GameObject other, bool enter)
        {
            // One Enter or Exit message per call; Unity also sends OnTriggerStay on each physics
            // step while the two overlap, which is never sent here.
            string message = enter ? "OnTriggerEnter" : "OnTriggerExit";
            Broadcast(obj, message, other.GetComponent<Collider>(), typeof(Collider));
            Broadcast(other, message, obj.GetComponent<Collider>(), typeof(Collider));
        }

        /// <summary>A contact with the given normal: OnCollisionEnter, then OnCollisionStay, to both.</summary>
        public static void Collide(GameObject obj, GameObject other, Vector3 normal)
        {
            // Enter and Stay both go out in this one call, whereas Unity's physics sends
            // OnCollisionStay only on later steps while the contact lasts and OnCollisionExit when
            // it ends, and Exit is never sent here.
            foreach (string message in new[] { "OnCollisionEnter", "OnCollisionStay" })
            {
                Broadcast(obj, message, new Collision(other, normal), typeof(Collision));
                Broadcast(other, message, new Collision(obj, -normal), typeof(Collision));
            }
        }
        #endregion

        #region Messages
        static List<MonoBehaviour> Behaviours() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Broadcast(GameObject g, string message, object arg, Type argType)
        {
            // Only enabled behaviours get these contact messages here; Unity also sends trigger
            // and collision messages to disabled behaviours.
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
                if (m.enabledNow) Call(m, message, arg, argType);
        }

        internal static void SendMessage(GameObject g, string message, object arg)
        {
            bool received = false;
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
                received |= Call(m, message, arg, arg?.GetType());
            if (!received)
                Debug.LogError("SendMessage " + message + " has no receiver!");
        }

        // Looks on the concrete class first, then on each base: a method that hides a base one wins.
        static bool Call(MonoBehaviour target, string message, object arg = null, Type argType = null)
        {
            var key = Tuple.Create(target.GetType(), message, argType);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(mi => mi.Name == message && Fits(mi.GetParameters(), argType));
                methods[key] = method;
            }
            if (method == null) return false;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { arg };
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }

        static bool Fits(ParameterInfo[] ps, Type argType) =>
            ps.Length == 0 || argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType);
        #endregion

        #region Lifetime
        internal static Component Attach(GameObject g, Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.owner = g;
            g.components.Add(c);
            foreach (FieldInfo f in SerializedFields(type))
                if (f.GetValue(c) == null) f.SetValue(c, Empty(f.FieldType, 0));
            return c;
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (g.activeInHierarchy && !was) Activate(g);
            else if (!g.activeInHierarchy && was) Deactivate(g);
        }

        // Awake (once) and OnEnable for every component that is now active in the hierarchy.
        internal static void Activate(GameObject g)
        {
            if (building) return;
            foreach (GameObject o in g.Tree(false).ToList())
                foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!o.activeInHierarchy || m.enabledNow) continue;
                    if (!m.awoken)
                    {
                        m.awoken = true;
                        Call(m, "Awake");
                        if (!o.activeInHierarchy || m.enabledNow) continue;
                    }
                    m.enabledNow = true;
                    Call(m, "OnEnable");
                }
        }

        static void Deactivate(GameObject g)
        {
            foreach (GameObject o in g.Tree().ToList())
                foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToList())
                    Disable(m);
        }

        // OnDisable, and the component's coroutines end.
        static void Disable(MonoBehaviour m)
        {
            if (!m.enabledNow) return;
            m.enabledNow = false;
            foreach (Coroutine c in coroutines)
                if (c.owner == m) c.done = true;
            Call(m, "OnDisable");
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) destroyQueue.Add(new KeyValuePair<Object, double>(obj, t > 0 ? time + t : double.MinValue));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            GameObject g = obj as GameObject;
            if (g == null)
            {
                var c = (Component)obj;
                if (c is MonoBehaviour m)
                {
                    Disable(m);
                    if (m.awoken) Call(m, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            Deactivate(g);
            foreach (GameObject o in g.Tree().ToList())
            {
                foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToList())
                    if (m.awoken) Call(m, "OnDestroy");
                o.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
                objects.Remove(o);
            }
            g.transform.parent?.children.Remove(g.transform);
        }
        #endregion

        #region Cloning
        // Unity's Instantiate: each component made anew, then its serialized fields copied, with
        // references into the cloned hierarchy pointed at the clones.
        internal static Object Clone(Object original, Action<Transform> place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            place?.Invoke(copy.transform);
            Activate(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            g.SetActiveSilently(source.activeSelf);
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = Attach(g, c.GetType());
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(g.transform, false);
            }
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object clone) ? clone : o;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l) list.Add(CopyValue(item, map));
                    return list;
            }
            Type type = value.GetType();
            if (type.IsValueType || type == typeof(string)) return value;
            object copy = Activator.CreateInstance(type);
            CopyFields(value, copy, map);
            return copy;
        }

        // Public or [SerializeField] instance fields of a type Unity stores, not [NonSerialized].
        static FieldInfo[] SerializedFields(Type type)
        {
            if (fields.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Stored(f.FieldType)));
            return fields[type] = list.ToArray();
        }

        static bool Stored(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray && Stored(t.GetElementType())
            || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Stored(t.GetGenericArguments()[0])
            || t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);

        // What a scene file holds for a list, array or [Serializable] class field: an empty one.
        static object Empty(Type t, int depth)
        {
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || depth > 5) return null;
            object value = Activator.CreateInstance(t);
            foreach (FieldInfo f in SerializedFields(t))
                if (f.GetValue(value) == null) f.SetValue(value, Empty(f.FieldType, depth + 1));
            return value;
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                if (c.done) return;
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                // Any yielded value other than WaitForSeconds, WaitForFixedUpdate or an
                // IEnumerator is treated as a one-frame wait, so a yielded Coroutine resumes on
                // the next frame, where Unity would wait until that coroutine finishes.
                c.wait = top.Current;
                c.frame = frameCount;
                c.step = fixedSteps;
                if (c.wait is WaitForSeconds w) c.until = time + w.seconds - 1e-6;
                return;
            }
        }

        static void Resume(bool fixedStep)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || (c.wait is WaitForFixedUpdate) != fixedStep) continue;
                bool ready = fixedStep ? fixedSteps > c.step
                    : frameCount > c.frame && (!(c.wait is WaitForSeconds) || time >= c.until);
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }
        #endregion
    }
}
