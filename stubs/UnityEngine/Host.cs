// Stand-in for the Unity engine (not Unity itself): the player loop that runs the frames, the build list and
// scene loading, the typed keys, and the lines that tell what a player would notice.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Scene names by build index.</summary>
        public static string[] buildList = new string[0];
        /// <summary>Builds a scene's objects, by scene name.</summary>
        public static Dictionary<string, Action> layouts = new Dictionary<string, Action>();
        /// <summary>Receives each line that tells of a change a player would notice.</summary>
        public static Action<string> output = Console.WriteLine;
        public static bool quit;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        internal static int deferAwake;
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<(Object obj, float when)> timedDestroys = new List<(Object, float)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float when)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static Dictionary<string, List<Object>> resources = new Dictionary<string, List<Object>>();
        internal static HashSet<Transform> moved = new HashSet<Transform>();
        internal static List<GameObject> spawned = new List<GameObject>();
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static string activeScene = "";
        static string pendingScene;
        static readonly List<Action> changed = new List<Action>(), sends = new List<Action>();
        static readonly List<string> lines = new List<string>();
        static float fixedTime;

        /// <summary>Clears every object, timer and asset list, as a fresh start of the player does.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear(); pendingAwake.Clear(); destroyQueue.Clear(); timedDestroys.Clear();
            coroutines.Clear(); invokes.Clear(); resources.Clear(); moved.Clear(); spawned.Clear();
            held.Clear(); down.Clear(); up.Clear(); changed.Clear(); sends.Clear(); lines.Clear();
            deferAwake = 0; pendingScene = null; activeScene = ""; quit = false; fixedTime = 0;
            Time.Reset();
            Physics2D.touching.Clear();
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
        }

        /// <summary>Registers an asset that Resources.LoadAll finds under path.</summary>
        public static void AddResource(string path, Object asset)
        {
            if (!resources.TryGetValue(path, out List<Object> list)) resources[path] = list = new List<Object>();
            list.Add(asset);
        }

        /// <summary>Takes an object out of the scene: it becomes an asset (a prefab) that Instantiate clones.</summary>
        public static GameObject Asset(GameObject go)
        {
            go.Walk(g =>
            {
                g.asset = true;
                objects.Remove(g);
                pendingAwake.RemoveAll(mb => mb.gameObject == g);
            });
            return go;
        }

        /// <summary>Loads a scene now, by name, whether or not the build list holds it.</summary>
        public static void Open(string scene)
        {
            foreach (GameObject g in objects.Where(g => !g.keep).ToArray()) Kill(g, false);
            activeScene = scene;
            int kept = objects.Count;
            int index = Array.IndexOf(buildList, scene);
            Say($"scene {scene} loaded" + (index < 0 ? "" : $" (build index {index})"));
            if (layouts.TryGetValue(scene, out Action build))
            {
                deferAwake++;
                build();
                deferAwake--;
            }
            else Say($"scene {scene} has no layout in this example");
            AwakePending();
            // Only objects that the layout has just built start their playOnAwake sources, so a
            // later clone or a later activation does not start playing, unlike Unity, which plays
            // such a source when it is enabled.
            foreach (AudioSource source in objects.Skip(kept).Where(g => g.activeInHierarchy && !destroyQueue.Contains(g))
                                                  .SelectMany(g => g.components).OfType<AudioSource>().ToArray())
                if (source.playOnAwake) source.Play();
            FlushChanges(true);
        }

        internal static void LoadIndex(int index)
        {
            if (index >= 0 && index < buildList.Length) Load(buildList[index]);
            else Debug.Log($"Scene with build index {index} couldn't be loaded: it is not in the build list");
        }

        internal static void Load(string scene) => pendingScene = scene;

        internal static void AwakePending()
        {
            if (deferAwake > 0) return;
            foreach (MonoBehaviour mb in pendingAwake.ToArray())
                if (!mb.IsGone && mb.gameObject.activeInHierarchy)
                {
                    pendingAwake.Remove(mb);
                    mb.DoAwake();
                }
        }

        internal static void AwakeAll(GameObject g)
        {
            if (deferAwake == 0 && g.activeInHierarchy)
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                    if (pendingAwake.Remove(mb)) mb.DoAwake();
        }

        public static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.unscaledDeltaTime);
            for (int i = 0; i < frames && !quit; i++) Frame();
        }

        /// <summary>One frame of the player loop: fixed steps and physics, Start, Update, invokes,
        /// coroutines, animation, audio, then the deferred destroys and scene load.</summary>
        public static void Frame()
        {
            Time.Advance();
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                // A script awoken since the last frame has not started yet, so it misses these
                // fixed steps because Start runs after them; Unity calls Start before a script's
                // first FixedUpdate.
                foreach (MonoBehaviour mb in Live()) if (mb.started) mb.Call("FixedUpdate");
                Physics2D.Step();
            }
            foreach (MonoBehaviour mb in Live())
                if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; mb.Call("Start"); }
            foreach (Action send in sends.ToArray()) send();
            sends.Clear();
            // This loop calls no LateUpdate after Update, unlike Unity's.
            foreach (MonoBehaviour mb in Live()) if (mb.started) mb.Call("Update");
            foreach (var inv in invokes.Where(i => i.when <= Time.time).OrderBy(i => i.when).ToArray())
                if (invokes.Remove(inv) && inv.owner != null) inv.owner.Call(inv.method);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) co.done = true;
                if (!co.done && co.Ready) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Component c in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToArray())
            {
                if (c is Animator a) a.Advance();
                if (c is AudioSource s) s.Advance();
            }
            foreach (var d in timedDestroys.Where(d => d.when <= Time.time).ToArray())
            {
                timedDestroys.Remove(d);
                Object.Destroy(d.obj);
            }
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o is GameObject g) Kill(g, true);
                else if (o is Component c && !c.IsGone) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                FlushChanges(false);
                Open(scene);
            }
            FlushChanges(false);
            down.Clear();
            up.Clear();
        }

        static IEnumerable<MonoBehaviour> Live() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>()
                   .Where(mb => mb.enabled && mb.awoken).ToArray().Where(mb => !mb.IsGone && mb.isActiveAndEnabled);

        static void Kill(GameObject g, bool tell)
        {
            if (g.destroyed) return;
            // A copy that drops itself before its first frame was never seen.
            if (tell && !g.asset && Time.frameCount - g.bornFrame > 1) Say("removed " + g.name);
            g.Walk(x =>
            {
                if (x.destroyed) return;
                x.destroyed = true;
                foreach (MonoBehaviour mb in x.components.OfType<MonoBehaviour>().ToArray())
                    if (mb.awoken) mb.Call("OnDestroy");
                objects.Remove(x);
            });
            g.transform.parent?.children.Remove(g.transform);
        }

        /// <summary>Calls a public method on the named object's scripts in the next frame's update, as a UI
        /// button or event does; false if none has it.</summary>
        public static bool Send(string objectName, string method, string arg)
        {
            GameObject g = GameObject.Find(objectName) ?? objects.FirstOrDefault(o => o.name == objectName);
            MonoBehaviour[] targets = g?.components.OfType<MonoBehaviour>().Where(mb => MonoBehaviour.Method(mb.GetType(), method)?.IsPublic == true).ToArray();
            if (targets == null || targets.Length == 0) return false;
            foreach (MonoBehaviour mb in targets) sends.Add(() => mb.Call(method, arg));
            Frame();
            return true;
        }

        internal static void Changed(Action flush)
        {
            if (!changed.Contains(flush)) changed.Add(flush);
        }

        public static void Say(string line) => lines.Add(line);

        static void FlushChanges(bool silentChanges)
        {
            int told = lines.Count;
            var spawns = spawned.Where(g => g != null).GroupBy(g => g.transform.parent == null ? "" : " under " + g.transform.parent.gameObject.name);
            foreach (var group in spawns) Say("spawned " + string.Join(", ", group.Select(g => g.name)) + group.Key);
            spawned.Clear();
            foreach (Action flush in changed.ToArray()) flush();
            changed.Clear();
            if (silentChanges) lines.RemoveRange(told, lines.Count - told);
            foreach (string line in lines) output?.Invoke($"[{Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture),6}] {line}");
            lines.Clear();
        }

        /// <summary>Tells where each object moved since the last call now stands.</summary>
        public static void TellMoves()
        {
            foreach (Transform t in moved.Where(t => t != null && !t.gameObject.asset))
                output?.Invoke($"[{Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture),6}] {t.gameObject.name} moved to {t.position}");
            moved.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() =>
            new Scene { name = Host.activeScene, buildIndex = Array.IndexOf(Host.buildList, Host.activeScene) };

        /// <summary>
        /// A scene name that is not in the build list still loads here at the end of the frame,
        /// with no error, whereas Unity logs an error and loads nothing.
        /// </summary>
        public static void LoadScene(string sceneName) => Host.Load(sceneName);

        public static void LoadScene(int sceneBuildIndex) => Host.LoadIndex(sceneBuildIndex);
    }
}
