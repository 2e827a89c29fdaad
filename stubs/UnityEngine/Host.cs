// Stand-in for the Unity engine (UnityEngine): the host driver that does the engine's part for the
// example and the tests. It keeps the scene, runs frames (Start before a behaviour's first Update,
// then Update, invokes, coroutines, particles, end of frame, destroys, scene loads), and delivers
// taps, key releases and animation events the way the engine does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameStep = 1f / 60f;

        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double at;
            internal float repeat;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static int pendingScene = -1;
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        private static GameObject stage;
        private static int frame;
        private static bool resetting, loading;

        /// <summary>Runs one frame of dt real seconds (scaled by Time.timeScale for game time).</summary>
        public static void Step(float dt = FrameStep)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            // The step is not capped, where Unity limits deltaTime to Time.maximumDeltaTime after
            // a long frame.
            Time.deltaTime = dt * Time.timeScale;
            Time.timeAsDouble += Time.deltaTime;
            Time.realtimeAsDouble += dt;
            keysUp = pendingKeys;
            pendingKeys = new HashSet<KeyCode>();
            Application.WriteScreenshots();

            foreach (MonoBehaviour behaviour in LiveBehaviours())
                if (behaviour.live && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start", null);
                }
            foreach (MonoBehaviour behaviour in LiveBehaviours())
                if (behaviour.live && behaviour.started)
                    Call(behaviour, "Update", null);

            RunInvokes();
            ResumeCoroutines(false);
            foreach (GameObject go in SceneObjects().Where(g => g.activeInHierarchy))
            {
                foreach (ParticleSystem particles in go.GetComponents<ParticleSystem>())
                    particles.Simulate(Time.deltaTime);
                // Pitch is ignored: the position grows by real seconds, where Unity's playback
                // advances faster or slower with pitch.
                foreach (AudioSource source in go.GetComponents<AudioSource>())
                    if (source.isPlaying)
                        source.time += dt;
            }
            ResumeCoroutines(true);

            Object[] doomed = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object obj in doomed)
                DestroyNow(obj);
            keysUp.Clear();
            if (pendingScene >= 0)
                LoadScene();
        }

        /// <summary>Runs frames of dt until the given real seconds have passed.</summary>
        public static void Run(float seconds, float dt = FrameStep)
        {
            for (int i = (int)Math.Ceiling(seconds / dt - 1e-4); i > 0; i--)
                Step(dt);
        }

        /// <summary>A press and release on the object; only reaches it while it is active with an
        /// enabled Collider2D. Returns whether it did.</summary>
        public static bool Tap(GameObject target)
        {
            if (!target.activeInHierarchy || !target.GetComponents<Collider2D>().Any(c => c.enabled))
                return false;
            // Only these two messages go out, with no camera raycast and no OnMouseUpAsButton,
            // both of which Unity has.
            foreach (string message in new[] { "OnMouseDown", "OnMouseUp" })
                foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
                    if (behaviour.live)
                        Call(behaviour, message, null);
            return true;
        }

        /// <summary>The key reads as released (Input.GetKeyUp) during the next frame only.</summary>
        public static void ReleaseKey(KeyCode key) => pendingKeys.Add(key);

        /// <summary>Calls a method by name on the object's scripts, as an animation event, a physics
        /// callback or a native plug-in message does.</summary>
        public static void Fire(GameObject target, string method, object argument = null) => target.SendMessage(method, argument);

        /// <summary>Makes a prefab loadable with Resources.Load; it stays out of the scene.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.isPrefab = true;
            roots.Remove(prefab);
            prefabs[path] = prefab;
        }

        /// <summary>A new object kept inactive, its scripts asleep, until Open puts it in the scene,
        /// as scene data is laid out before the engine wakes it.</summary>
        public static GameObject Stage(string name)
        {
            if (stage == null)
            {
                stage = new GameObject("(staged)");
                stage.SetActive(false);
            }
            var go = new GameObject(name);
            go.transform.parent = stage.transform;
            return go;
        }

        /// <summary>The descendant at the path of child indices, made where missing.</summary>
        public static GameObject Child(GameObject parent, params int[] path)
        {
            foreach (int index in path)
            {
                while (parent.transform.childCount <= index)
                    new GameObject(parent.name + "/" + parent.transform.childCount).transform.parent = parent.transform;
                parent = parent.transform.GetChild(index).gameObject;
            }
            return parent;
        }

        /// <summary>Puts staged objects in the scene, all at once as a scene loads, so each can be
        /// found before any wakes; then the engine wakes them (Awake, OnEnable) in order.</summary>
        public static void Open(params GameObject[] objects)
        {
            loading = true;
            foreach (GameObject go in objects)
                go.transform.parent = null;
            loading = false;
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    Activate(go);
        }

        /// <summary>Raised by Reset, so stand-ins can clear the state they keep.</summary>
        public static event Action Resetting = delegate { };

        /// <summary>Destroys every object and clears the engine's state, for a fresh scene.</summary>
        public static void Reset()
        {
            resetting = true;
            foreach (GameObject go in roots.ToArray())
                DestroyNow(go);
            resetting = false;
            roots.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            prefabs.Clear();
            pendingKeys.Clear();
            keysUp.Clear();
            pendingScene = -1;
            SceneManagement.SceneManager.activeBuildIndex = 0;
            Time.timeScale = 1f;
            Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeAsDouble = Time.realtimeAsDouble = 0;
            PlayerPrefs.DeleteAll();
            Debug.logged.Clear();
            AndroidJavaObject.calls.Clear();
            Application.Reset();
            Random.InitState(0);
            Resetting();
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<Transform>(roots.ToArray().Reverse().Select(g => g.transform));
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--)
                    stack.Push(t.children[i]);
            }
        }

        private static List<MonoBehaviour> LiveBehaviours() =>
            SceneObjects().ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.live).ToList();

        internal static void OnActiveChanged(GameObject go, bool was)
        {
            if (loading)
                return;
            bool now = go.activeInHierarchy;
            if (!was && now)
                Activate(go);
            else if (was && !now)
                Deactivate(go);
        }

        private static void Activate(GameObject go)
        {
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
            {
                if (!go.activeInHierarchy)
                    return;
                Wake(behaviour);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (go.activeInHierarchy && child.gameObject.activeSelf && child.parent == go.transform)
                    Activate(child.gameObject);
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake", null);
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                SetLive(behaviour, true);
        }

        private static void Deactivate(GameObject go)
        {
            coroutines.RemoveAll(c => c.owner.gameObject == go);
            foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
                SetLive(behaviour, false);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
        }

        internal static void SetLive(MonoBehaviour behaviour, bool value)
        {
            if (behaviour.live == value)
                return;
            behaviour.live = value;
            Call(behaviour, value ? "OnEnable" : "OnDisable", null);
        }

        /// <summary>Calls an engine message or a method by name, at any visibility; one written as a
        /// coroutine runs as one. Returns whether the script has such a method.</summary>
        internal static bool Call(MonoBehaviour target, string name, object argument)
        {
            MethodInfo method = Find(target, name, argument != null);
            if (method == null)
                return false;
            if (Invoke(target, method, argument) is System.Collections.IEnumerator routine)
                target.StartCoroutine(routine);
            return true;
        }

        /// <summary>The script's method of that name, most derived first, preferring the one that
        /// takes an argument exactly when there is one.</summary>
        internal static MethodInfo Find(MonoBehaviour target, string name, bool withArgument)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1));
                methods[(type, name)] = found = list.ToArray();
            }
            return found.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? found.FirstOrDefault();
        }

        /// <summary>Invokes the method, rethrowing what it throws as itself (ignored while resetting).</summary>
        internal static object Invoke(MonoBehaviour target, MethodInfo method, object argument)
        {
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e) when (!resetting)
            {
                // A script's exception escapes the caller, such as Step or Tap, whereas Unity logs
                // it and goes on with the frame.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }

        internal static void Advance(Coroutine coroutine)
        {
            coroutine.frame = frame;
            coroutine.scaledAt = coroutine.realAt = double.NaN;
            coroutine.endOfFrame = false;
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            switch (coroutine.routine.Current)
            {
                case WaitForSeconds wait:
                    coroutine.scaledAt = Time.timeAsDouble + wait.seconds;
                    break;
                case WaitForSecondsRealtime wait:
                    coroutine.realAt = Time.realtimeAsDouble + wait.seconds;
                    break;
                case WaitForEndOfFrame _:
                    coroutine.endOfFrame = true;
                    break;
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutines.Contains(coroutine) || coroutine.endOfFrame != endOfFrame)
                    continue;
                bool ready = endOfFrame ? true
                    : !double.IsNaN(coroutine.scaledAt) ? Time.timeAsDouble >= coroutine.scaledAt - 1e-6
                    : !double.IsNaN(coroutine.realAt) ? Time.realtimeAsDouble >= coroutine.realAt - 1e-6
                    : true;
                if (ready && (endOfFrame || coroutine.frame < frame))
                    Advance(coroutine);
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation invocation in invokes.ToArray())
            {
                for (int guard = 0; guard < 1000 && invokes.Contains(invocation) && Time.timeAsDouble >= invocation.at - 1e-6; guard++)
                {
                    if (invocation.repeat > 0f)
                        invocation.at += invocation.repeat;
                    else
                        invokes.Remove(invocation);
                    Call(invocation.owner, invocation.method, null);
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is Component component)
            {
                Retire(component);
                component.gameObject.components.Remove(component);
                return;
            }
            var go = (GameObject)obj;
            if (go.activeInHierarchy)
                Deactivate(go);
            MarkDestroyed(go);
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
                Retire(component);
            foreach (Transform child in go.transform.children.ToArray())
                MarkDestroyed(child.gameObject);
            go.destroyed = true;
        }

        private static void Retire(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                SetLive(behaviour, false);
                if (behaviour.awoken)
                    Call(behaviour, "OnDestroy", null);
                coroutines.RemoveAll(c => c.owner == behaviour);
                invokes.RemoveAll(i => i.owner == behaviour);
            }
            component.destroyed = true;
        }

        private static void LoadScene()
        {
            foreach (GameObject go in roots.ToArray())
                if (!go.keepOnLoad)
                    DestroyNow(go);
            SceneManagement.SceneManager.activeBuildIndex = pendingScene;
            pendingScene = -1;
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = Copy(source, map);
            // Only fields typed as an Object are remapped, so references inside lists or arrays
            // still point into the source, unlike Unity's Instantiate.
            foreach (Component component in map.Values.OfType<Component>().ToArray())
                for (Type t = component.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(Object).IsAssignableFrom(field.FieldType) && field.GetValue(component) is Object old && map.TryGetValue(old, out Object replacement))
                            field.SetValue(component, replacement);
            return copy;
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, isPrefab = true };
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localRotation = source.transform.localRotation;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                // A shallow copy shares lists and arrays with the source unless OnCloned renews
                // them, where Unity gives each copy its own serialized data.
                var clone = (Component)component.ShallowCopy();
                clone.Attach(go);
                clone.OnCloned();
                go.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Copy(child.gameObject, map);
                childCopy.transform.parent = go.transform;
                childCopy.isPrefab = false;
            }
            return go;
        }
    }
}
