// Stand-in for the Unity engine (not Unity itself): an Animator that plays the clips its layout gives it,
// with parameters and clip events. No controller graph: a trigger or Play naming a clip starts that clip (a
// trigger at the animator's next update, as Unity's does).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        /// <summary>Stand-in only: the object whose scripts get the event; the animator's own object when null.</summary>
        public GameObject receiver;
    }

    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public float length { get; }

        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in only: the clips this animator can play, by name.</summary>
        public List<AnimationClip> clips = new List<AnimationClip>();
        public AnimatorUpdateMode updateMode;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<string, object> shown = new Dictionary<string, object>();
        AnimationClip current, next;
        float clipTime;

        public void SetTrigger(string name)
        {
            AnimationClip clip = clips.FirstOrDefault(c => c.name == name);
            if (clip != null && (clip == next || clip == current && clipTime < clip.length)) return;
            Host.Say($"{gameObject.name} animator trigger {name}");
            if (clip != null) next = clip;
        }

        public void Play(string stateName)
        {
            Host.Say($"{gameObject.name} animator plays {stateName}");
            // A name that matches no clip sets current to null and stops what was playing, whereas
            // Unity warns that the state could not be found.
            Enter(clips.FirstOrDefault(c => c.name == stateName));
        }

        public void SetBool(string name, bool value) => Set(name, value);
        public void SetInteger(string name, int value) => Set(name, value);
        public void SetFloat(string name, float value) => Set(name, value);
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;

        void Set(string name, object value)
        {
            if (parameters.TryGetValue(name, out object old) && old.Equals(value)) return;
            if (!shown.ContainsKey(name)) shown[name] = value is bool ? (object)false : value is int ? (object)0 : 0f;
            parameters[name] = value;
            Host.Changed(Flush);
        }

        void Flush()
        {
            foreach (var p in parameters.ToArray())
                if (!shown[p.Key].Equals(p.Value))
                {
                    shown[p.Key] = p.Value;
                    Host.Say($"{gameObject.name} animator {p.Key} = {System.Convert.ToString(p.Value, CultureInfo.InvariantCulture)}");
                }
        }

        void Enter(AnimationClip clip)
        {
            current = clip;
            next = null;
            clipTime = 0f;
        }

        /// <summary>
        /// layerIndex is ignored, since this stub has no layers.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = current } };

        internal void Advance()
        {
            if (next != null && enabled) Enter(next);
            // Clips never loop here: once clipTime reaches the clip's length it stays there and no
            // further events fire, whereas Unity replays a clip whose loop setting is on.
            if (current == null || !enabled || clipTime >= current.length) return;
            AnimationClip clip = current;
            float before = clipTime;
            clipTime += updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            foreach (AnimationEvent e in clip.events)
                if (e.time > before - 1e-6f && e.time <= clipTime && current == clip)
                    (e.receiver ?? gameObject).SendMessage(e.functionName);
        }
    }
}
