// Stand-in for the Unity engine (not Unity itself): audio clips that hold real samples, and sources whose
// play time runs in real time while they play. Nothing is sent to a sound device.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0f : (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        public bool SetData(float[] values, int offsetSamples)
        {
            Array.Copy(values, 0, data, offsetSamples * channels, Math.Min(values.Length, data.Length - offsetSamples * channels));
            return true;
        }

        /// <summary>Fills the array from the offset on, interleaved by channel, wrapping round at the clip's end.</summary>
        public bool GetData(float[] values, int offsetSamples)
        {
            if (data.Length == 0) return false;
            for (int i = 0; i < values.Length; i++) values[i] = data[(offsetSamples * channels + i) % data.Length];
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>Starts the clip when its scene has loaded.</summary>
        public bool playOnAwake;
        float vol = 1f, shownVolume = 1f;
        bool paused;
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        public int timeSamples => clip == null ? 0 : (int)(time * clip.frequency);

        public float volume
        {
            get => vol;
            set
            {
                vol = Math.Clamp(value, 0f, 1f);
                Host.Changed(Flush);
            }
        }

        void Flush()
        {
            if (shownVolume == vol) return;
            shownVolume = vol;
            Host.Say($"{gameObject.name} volume {vol.ToString("0.##", CultureInfo.InvariantCulture)}");
        }

        string Clip(AudioClip c) => c == null ? "nothing" : c.name;

        public void Play()
        {
            Host.Say($"{gameObject.name} plays {Clip(clip)}");
            time = 0f;
            paused = false;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            if (isPlaying || paused) Host.Say($"{gameObject.name} stops {Clip(clip)}");
            isPlaying = paused = false;
            time = 0f;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            Host.Say($"{gameObject.name} pauses {Clip(clip)}");
            isPlaying = false;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            Host.Say($"{gameObject.name} resumes {Clip(clip)}");
            paused = false;
            isPlaying = true;
        }

        public void PlayOneShot(AudioClip oneShot) => Host.Say($"{gameObject.name} sounds {Clip(oneShot)}");

        internal void Advance()
        {
            if (!isPlaying || !enabled) return;
            time += Time.unscaledDeltaTime;
            // There is no loop setting, so every clip stops at its end, unlike a Unity AudioSource
            // with loop on.
            if (time < clip.length) return;
            Host.Say($"{gameObject.name} finished {Clip(clip)}");
            isPlaying = false;
            time = 0f;
        }
    }
}
