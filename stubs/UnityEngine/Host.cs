// Stand-in of Unity: the engine's frame loop, scene objects and physics step, driven by the host program (example/).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        public const float Step60 = 1f / 60f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static bool building;
        internal static int frame;
        internal static int pendingScene = -1;
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, int> sceneNames = new Dictionary<string, int>();
        public static int activeScene;

        public static float ground = float.NegativeInfinity;
        public static Action<string> log = Console.WriteLine;
        public static readonly List<string> sounds = new List<string>();
        public static readonly List<string> triggers = new List<string>();
        public static readonly List<string> labels = new List<string>();
        public static string guiClick;
        public static int adsShown;
        public static bool quitRequested;

        /// <summary>Registers a scene builder under its build index and name.</summary>
        public static void AddScene(int index, string name, Action build)
        {
            scenes[index] = build;
            if (name != null) sceneNames[name] = index;
        }

        /// <summary>Marks a GameObject and its children as an asset (a prefab): outside the scene.</summary>
        public static GameObject Asset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Transform t in go.transform.children) Asset(t.gameObject);
            return go;
        }

        /// <summary>Clears the whole world: objects, time, input and prefs (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingScene = -1;
            Time.time = 0;
            Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            Input.Clear();
            PlayerPrefs.DeleteAll();
            sounds.Clear();
            triggers.Clear();
            labels.Clear();
            adsShown = 0;
            quitRequested = false;
        }

        /// <summary>One frame of 1/60 s.</summary>
        public static void Frame()
        {
            frame++;
            Time.deltaTime = Step60 * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Step60;
            labels.Clear();
            foreach (MonoBehaviour mb in Running())
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame, and only while timeScale is above 0,
                // unlike Unity, which runs it zero or more times per frame to keep a fixed physics
                // step.
                foreach (MonoBehaviour mb in Running()) if (Runs(mb)) Call(mb, "FixedUpdate", null);
                Physics();
            }
            foreach (MonoBehaviour mb in Running()) if (Runs(mb) && mb.started) Call(mb, "Update", null);
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.resumeFrame < frame && c.resumeAt <= Time.time) Step(c);
            coroutines.RemoveAll(c => c.done);
            foreach (Pending p in invokes.ToArray())
                if (p.at <= Time.time && invokes.Remove(p) && p.owner && p.owner.gameObject.activeInHierarchy) Call(p.owner, p.method, null);
            // OnGUI is called once per frame here, whereas Unity calls it once per GUI event, so
            // at least for layout and repaint each frame.
            foreach (MonoBehaviour mb in Running()) if (Runs(mb) && mb.started) Call(mb, "OnGUI", null);
            guiClick = null;
            DestroyDue();
            Input.EndFrame();
            if (pendingScene >= 0) LoadNow();
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && mb.awoken;
        }

        static List<MonoBehaviour> Running()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        internal static void Step(Coroutine c)
        {
            if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
            if (!c.routine.MoveNext()) { c.done = true; return; }
            c.resumeFrame = frame;
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        /// <summary>
        /// Bodies only fall under gravity and stop flat at the host's ground height; colliders,
        /// joints, drag and contacts take no part, unlike Unity's physics solver, which resolves
        /// them.
        /// </summary>
        static void Physics()
        {
            float dt = Time.deltaTime;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
                // A body with zero velocity and zero spin reads as sleeping and is skipped, so
                // gravity never sets a body moving from rest, whereas Unity starts new bodies
                // awake and lets them fall.
                if (rb == null || rb.isKinematic || rb.IsSleeping()) continue;
                rb.velocity += Physics2D.gravity * rb.gravityScale * dt;
                Vector3 p = go.transform.position + (Vector3)(rb.velocity * dt);
                go.transform.rotation = go.transform.rotation * Quaternion.Euler(0, 0, rb.angularVelocity * dt);
                if (p.y <= ground)
                {
                    p.y = ground;
                    rb.velocity = Vector2.zero;
                    rb.angularVelocity = 0;
                }
                go.transform.position = p;
            }
        }

        static void DestroyDue()
        {
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
                if (d.Value <= Time.time && destroys.Remove(d)) DestroyNow(d.Key);
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void LoadNow()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.kept) DestroyNow(go);
            destroys.Clear();
            activeScene = index;
            Build(scenes[index]);
            foreach (MonoBehaviour mb in Running())
                if (mb.gameObject.activeInHierarchy) Call(mb, "OnLevelWasLoaded", index);
            DestroyDue(); // what Awake destroyed is gone before any Start, as in Unity
        }

        /// <summary>Runs a scene builder; its objects get Awake after the whole scene is built, in creation order.</summary>
        static void Build(Action build)
        {
            int first = objects.Count;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first).ToArray())
                if (go.activeInHierarchy) AwakeAll(go, false);
        }

        internal static void AwakeAll(GameObject go, bool children = true)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Awake(mb);
            if (children)
                foreach (Transform t in go.transform.children.ToArray()) AwakeAll(t.gameObject);
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake", null);
        }

        /// <summary>Calls a script's method by name, whatever its access, with or without the argument.</summary>
        public static object Call(MonoBehaviour mb, string method, object arg)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != method) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) return Invoke(m, mb, new object[0]);
                    if (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)))
                        return Invoke(m, mb, new[] { arg });
                }
            return null;
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        internal static GameObject Clone(GameObject original) { return Clone(original, original.transform.position, original.transform.rotation); }

        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject clone = CloneTree(original, null, map);
            foreach (Object o in new List<Object>(map.Values))
                if (o is Component c && !(c is Transform)) Remap(c, map);
            building = wasBuilding;
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            if (!building) AwakeAll(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = go;
            if (src.transform.GetType() != typeof(Transform)) go.AddComponent(src.transform.GetType());
            go.transform.CopyFrom(src.transform);
            if (src.transform is RectTransform r) { RectTransform n = (RectTransform)go.transform; n.offsetMin = r.offsetMin; n.offsetMax = r.offsetMax; n.anchorMin = r.anchorMin; n.anchorMax = r.anchorMax; }
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                // The shallow copy takes every field, private ones included, unlike Unity's
                // Instantiate, which copies only serialized fields and gives the others their
                // initial values.
                Component n = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                n.gameObject = go;
                if (n is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        Array copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) copy.SetValue(ne, i);
                        f.SetValue(c, copy);
                    }
                }
            c.Cloned();
        }
    }
}
