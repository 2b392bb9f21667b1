// Stand-in for the Unity engine (not Unity itself): objects, components, hierarchy, lifetime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        internal virtual bool IsGone => destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.IsGone, bGone = b is null || b.IsGone;
            if (aGone || bGone) return aGone && bGone;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsGone;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null) return;
            if (t > 0f) Host.timedDestroys.Add((obj, Time.time + t));
            else if (!Host.destroyQueue.Contains(obj)) Host.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            go?.transform.root.gameObject.Walk(g => g.keep = true);
        }

        /// <summary>
        /// The rotation argument is dropped because this stub's Quaternion holds no rotation, so
        /// clones keep no orientation, unlike in Unity.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            Host.deferAwake++;
            GameObject clone = Clone(source, map);
            clone.name = source.name + "(Clone)";
            if (parent != null) clone.transform.SetParent(parent);
            foreach (var pair in map)
                if (pair.Key is Transform from) ((Transform)pair.Value).position = from.position - source.transform.position + position;
                else if (pair.Key is Component comp) CopyFields(comp, (Component)pair.Value, map);
            Host.deferAwake--;
            Host.AwakePending();
            Host.spawned.Add(clone);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, active = source.active, shownActive = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component comp in source.components)
                if (!(comp is Transform)) map[comp] = go.AddComponent(comp.GetType());
            foreach (Transform child in source.transform)
                Clone(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly) continue;
                    // Values are copied by reference, so a public List or array is shared between
                    // the original and the clone, and a public NonSerialized field is copied as
                    // well; Unity gives the clone its own serialized copy and skips NonSerialized
                    // fields.
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                    f.SetValue(to, value);
                }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, asset;
        internal readonly int bornFrame = Time.frameCount;
        internal bool active = true, shownActive = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];

        public bool activeInHierarchy => active && !IsGone && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Host.Changed(Flush);
            // Activation runs Awake for scripts that have not had it yet but calls no OnEnable,
            // and deactivation calls no OnDisable, unlike Unity.
            if (activeInHierarchy) Walk(g => Host.AwakeAll(g));
        }

        void Flush()
        {
            if (IsGone || asset || shownActive == active) return;
            shownActive = active;
            Host.Say((active ? "shown " : "hidden ") + name);
        }

        internal void Walk(Action<GameObject> action)
        {
            action(this);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Walk(action);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !asset)
            {
                if (Host.deferAwake > 0 || !activeInHierarchy) Host.pendingAwake.Add(mb);
                else mb.DoAwake();
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A message that no script takes is dropped silently, where Unity by default logs that
            // it has no receiver.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                mb.Call(methodName, value);
        }

        /// <summary>
        /// Matches the whole name only, whereas Unity also reads a name containing '/' as a path.
        /// </summary>
        public static GameObject Find(string name) =>
            Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// A tag that no object has gives null, without Unity's exception for a tag that is not
        /// defined at all.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        GameObject owner;
        public GameObject gameObject { get => owner; internal set { owner = value; name = value.name; } }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        internal override bool IsGone => destroyed || gameObject == null || gameObject.destroyed;
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 pos;
        public Transform parent { get; private set; }

        /// <summary>
        /// Positions are kept in world space and children do not follow: moving a parent leaves its
        /// children where they stand, while in Unity they move with it.
        /// </summary>
        public Vector3 position
        {
            get => pos;
            set
            {
                if (pos == value) return;
                pos = value;
                if (Host.deferAwake == 0) Host.moved.Add(this);
            }
        }

        public Transform root => parent == null ? this : parent.root;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set { if (on != value) { on = value; OnEnabledChanged(); } }
        }
        internal virtual void OnEnabledChanged() { }
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal object waiting;
        internal float until;
        internal int frame;
        internal bool done;

        internal void Step()
        {
            try { done = !routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); done = true; }
            if (done) return;
            waiting = routine.Current;
            frame = Time.frameCount;
            if (waiting is WaitForSeconds w) until = Time.time + w.seconds;
        }

        /// <summary>
        /// Any yielded value other than WaitForSeconds waits exactly one frame, so yielding a
        /// nested coroutine does not wait for it to finish, as it would in Unity.
        /// </summary>
        internal bool Ready => waiting is WaitForSeconds ? Time.time >= until : Time.frameCount > frame;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        internal object Call(string name, object arg = null)
        {
            MethodInfo m = Method(GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                return m.Invoke(this, ps.Length == 0 ? null : new[] { arg == null || ps[0].ParameterType.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) });
            }
            catch (TargetInvocationException e)
            {
                // As Unity's console does, an exception in a script is logged and the frame goes on.
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal void DoAwake()
        {
            if (awoken) return;
            awoken = true;
            Call("Awake");
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Run(routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null) =>
            Call(methodName, value) is IEnumerator routine ? Run(routine, methodName) : null;

        Coroutine Run(IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = this, name = name, routine = routine };
            Host.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in Host.coroutines.Where(c => c.owner == this && c.name == methodName)) co.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Host.coroutines.Where(c => c.owner == this)) co.done = true;
        }

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));

        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }
}
