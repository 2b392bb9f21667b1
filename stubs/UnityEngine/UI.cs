// Stand-in for the Unity engine (not Unity itself): UI text and images, sprites, sprite renderers and the
// video player. Nothing is drawn; each change a player would see is told through the host's output.
using System.Globalization;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        bool flip, shownFlip;

        public bool flipX
        {
            get => flip;
            set { flip = value; Host.Changed(Flush); }
        }

        void Flush()
        {
            if (shownFlip == flip) return;
            shownFlip = flip;
            Host.Say($"{gameObject.name} faces {(flip ? "right" : "left")}");
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string value = "", shown = "";

        public string text
        {
            get => value;
            set { this.value = value ?? ""; Host.Changed(Flush); }
        }

        void Flush()
        {
            if (shown == value) return;
            shown = value;
            Host.Say($"{gameObject.name} text \"{value}\"");
        }
    }

    public class Image : Behaviour
    {
        Sprite image, shownSprite;
        float fill = 1f;
        int shownFill = 20;
        bool shownEnabled = true;

        public Sprite sprite
        {
            get => image;
            set { image = value; Host.Changed(Flush); }
        }

        /// <summary>Told in steps of 5%.</summary>
        public float fillAmount
        {
            get => fill;
            set { fill = Mathf.Clamp01(value); Host.Changed(Flush); }
        }

        internal override void OnEnabledChanged() => Host.Changed(Flush);

        void Flush()
        {
            if (IsGone) return;
            if (shownEnabled != enabled) Host.Say($"image {gameObject.name} {((shownEnabled = enabled) ? "shown" : "hidden")}");
            if (shownSprite != image) Host.Say($"image {gameObject.name} sprite {(shownSprite = image)?.name}");
            int step = (int)System.Math.Round(fill * 20f);
            if (shownFill != step) Host.Say($"image {gameObject.name} fill {(shownFill = step) * 5}%");
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Host.Say($"{gameObject.name} video plays");
        }
    }
}
