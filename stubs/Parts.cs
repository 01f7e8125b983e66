// Stand-in for Unity's physics, animation, audio, particles, renderer, UI and ad service, kept as plain
// state that the example's text screen shows; no part of the game.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        internal Vector3 force;

        public void AddForce(Vector3 added)
        {
            force += added;
        }
    }

    public class ConstantForce : Component
    {
        public Vector3 force;

        public override string ToString() => "force " + force;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        /// <summary>
        /// Unity's Collider base class has no size; here every collider acts as a box of this size.
        /// </summary>
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        public override string ToString() => "colour " + material.color;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            flags[name] = value;
        }

        public bool GetBool(string name) => flags.TryGetValue(name, out var value) && value;

        public override string ToString() => string.Join(" ", flags.Select(f => f.Key + (f.Value ? " on" : " off")));
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        string state = "stopped";

        public bool isPlaying => state == "playing";

        public void Play()
        {
            state = "playing";
        }

        public void Pause()
        {
            state = "paused";
        }

        public void Stop()
        {
            state = "stopped";
        }

        public override string ToString() => "sound " + state + (clip != null ? " " + clip.name : "");
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public override string ToString() => isPlaying ? "particles " + startColor : "";
    }

    public class Canvas : Behaviour
    {
        public override string ToString() => enabled ? "shown" : "hidden";
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";

        public override string ToString() => (enabled ? "" : "hidden ") + "\"" + text.Replace("\n", " ") + "\"";
    }

    public class GraphicRaycaster : Behaviour
    {
        public override string ToString() => "input " + (enabled ? "on" : "off");
    }

    public class Scrollbar : Behaviour
    {
        float scrolled;

        public float value { get => scrolled; set => scrolled = System.Math.Clamp(value, 0, 1); }

        public override string ToString() => $"value {value:F2}";
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static int shown { get; internal set; }

        /// <summary>
        /// Show only counts calls here; Unity's plays an advertisement from its ads service.
        /// </summary>
        public static void Show()
        {
            shown++;
        }
    }
}
