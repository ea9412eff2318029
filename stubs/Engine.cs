// Stand-in for the Unity engine's player loop and scene loading: it keeps the objects of the
// loaded scene, runs frames, timers and coroutines, and copies objects for Instantiate. The example
// (and the tests through it) drive it; it is not the engine's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public double due;
            public float rate = -1f;
            public long seq, minFrame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static double time, realTime;
        internal static string sceneToLoad;
        static List<MonoBehaviour> pendingAwake;
        static long made, seq, frame;

        /// <summary>Builds the named scene's objects; a scene it does not know stays empty.</summary>
        public static Action<string> SceneBuilder;
        public static string SceneName { get; private set; }
        public static int SceneLoads { get; private set; }

        /// <summary>The live objects of the loaded scene, kept ones included, prefabs left out.</summary>
        public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(go => !IsAsset(go)); } }

        /// <summary>Marks an object tree as an asset (a prefab): never found, updated or unloaded.</summary>
        public static void MakeAsset(GameObject go) { go.asset = true; }

        internal static bool IsAsset(GameObject go) { return go.transform.root.gameObject.asset; }

        internal static void Register(GameObject go)
        {
            go.order = made++;
            objects.Add(go);
        }

        internal static void Added(Component component)
        {
            if (!(component is MonoBehaviour m)) return;
            if (pendingAwake != null) pendingAwake.Add(m);
            else if (!IsAsset(m.gameObject)) Wake(m);
        }

        /// <summary>
        /// Awake runs here whether or not the object is active. Unity holds Awake and OnEnable for
        /// a script on an inactive object until that object is activated.
        /// </summary>
        static void Wake(MonoBehaviour m)
        {
            m.awoken = true;
            m.Call("Awake");
            if (m.enabled && !m.destroyed) m.Call("OnEnable");
        }

        /// <summary>Unloads every object not kept and builds the named scene; Awake waits until it is made.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent is null && !go.kept && !go.asset) DestroyNow(go);
            }
            SceneName = name;
            SceneLoads++;
            pendingAwake = new List<MonoBehaviour>();
            if (SceneBuilder != null) SceneBuilder(name);
            List<MonoBehaviour> waking = pendingAwake;
            pendingAwake = null;
            foreach (MonoBehaviour m in waking.OrderBy(m => m.gameObject.order))
            {
                if (!m.destroyed && !IsAsset(m.gameObject)) Wake(m);
            }
        }

        /// <summary>Runs one frame: Starts due, Updates, due Invokes and coroutines, then the end of the frame.</summary>
        public static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            realTime += seconds;
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects.ToArray())
            {
                if (go.activeInHierarchy) live.AddRange(go.components.OfType<MonoBehaviour>().Where(m => m.awoken && m.enabled));
            }
            foreach (MonoBehaviour m in live)
            {
                if (!m.started && !m.destroyed)
                {
                    m.started = true;
                    m.Call("Start");
                }
            }
            foreach (MonoBehaviour m in live)
            {
                if (!m.destroyed && m.enabled && m.gameObject.activeInHierarchy) m.Call("Update");
            }
            RunTimers();
            EndOfFrame();
        }

        /// <summary>Destroys what is due and loads the scene asked for, as at the end of a frame.</summary>
        public static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] due = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in due) DestroyNow(o);
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        /// <summary>Clears every object, timer and setting for a new run.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent is null) DestroyNow(go);
            }
            objects.Clear();
            destroyQueue.Clear();
            timers.Clear();
            time = realTime = 0;
            frame = 0;
            sceneToLoad = SceneName = null;
            Time.timeScale = 1f;
            AudioListener.volume = 1f;
            QualitySettings.SetQualityLevel(2, true);
            Social.boards.Clear();
            ChartboostSDK.Chartboost.Clear();
        }

        /// <summary>
        /// This calls OnDisable but never OnDestroy, which Unity sends to each awoken script it
        /// destroys.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            // A Transform goes only with its game object.
            if (o.destroyed || (o is Transform t && !t.gameObject.destroyed)) return;
            o.destroyed = true;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.transform.parentTransform?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour m)
                {
                    if (m.awoken && m.enabled) m.Call("OnDisable");
                    timers.RemoveAll(t => ReferenceEquals(t.owner, m));
                }
                c.gameObject.components.Remove(c);
            }
        }

        internal static Object Find(Type type)
        {
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                GameObject go = objects[i];
                if (IsAsset(go) || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c)) return c;
                }
            }
            return null;
        }

        // "Parent/Child" names the object and its parents from the nearest up.
        internal static GameObject FindByPath(string path)
        {
            string[] names = path.Split('/');
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                GameObject go = objects[i];
                if (IsAsset(go) || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                int k = names.Length - 1;
                while (k >= 0 && !(t is null) && t.name == names[k])
                {
                    t = t.parentTransform;
                    k--;
                }
                if (k < 0) return go;
            }
            return null;
        }

        internal static void Schedule(MonoBehaviour owner, string method, float delay, float rate)
        {
            timers.Add(new Timer { owner = owner, method = method, due = time + delay, rate = rate, seq = seq++ });
        }

        // Runs a coroutine up to its next yield and schedules the rest: after a WaitForSeconds, or
        // in the next frame.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            timers.Add(new Timer { owner = owner, routine = routine, due = time + (wait == null ? 0 : wait.seconds), minFrame = frame + 1, seq = seq++ });
        }

        static void RunTimers()
        {
            while (true)
            {
                Timer next = null;
                foreach (Timer t in timers)
                {
                    if (t.due <= time + 1e-4 && t.minFrame <= frame && (next == null || t.due < next.due || (t.due == next.due && t.seq < next.seq))) next = t;
                }
                if (next == null) return;
                if (next.rate > 0) next.due += next.rate;
                else timers.Remove(next);
                if (next.routine != null) Resume(next.owner, next.routine);
                else next.owner.Call(next.method);
            }
        }

        // Copies the original's whole hierarchy and every field of its components, pointing
        // references that aim inside the original at the copy's counterparts.
        internal static Object Clone(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + " (Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (parent != null) copy.transform.parent = parent;
            foreach (MonoBehaviour m in map.Values.OfType<MonoBehaviour>().ToArray())
            {
                if (pendingAwake != null) pendingAwake.Add(m);
                else Wake(m);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>
        /// This copies every instance field, private and unserialized ones included, whereas
        /// Unity's Instantiate copies serialized fields only. Remap copies arrays but not lists, so
        /// a List field ends up shared by the original and the copy, while Unity gives the copy its
        /// own list.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object counterpart) ? counterpart : o;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
