// Stand-ins for the engine's renderer, sound, particle, cursor and inspector pieces, URP's Light2D, the
// SortingGroup, uGUI (UnityEngine.UI) and TextMesh Pro (TMPro). They keep plain state and draw or play nothing.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public class Sprite : Object { }
    public class Texture2D : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Renderer owner;
        public Material() { }
        public Material(Material source) { foreach (var pair in source.floats) floats[pair.Key] = pair.Value; }
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out var value) ? value : 0f;
    }

    public class Renderer : Component
    {
        Material _material;
        public string sortingLayerName = "Default";

        /// <summary>As in the engine, each renderer gets its own copy of its material on first use.</summary>
        public Material material
        {
            get
            {
                if (_material is null || _material.owner != this)
                    _material = new Material(_material ?? new Material()) { owner = this };
                return _material;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; private set; }
        /// <summary>What PlayOneShot played last, and at what volume scale.</summary>
        public AudioClip lastOneShot;
        public float lastOneShotVolume;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            lastOneShot = oneShot;
            lastOneShotVolume = volumeScale;
        }
    }

    public class ParticleSystem : Component
    {
        float rate = 10f;
        public bool isPlaying { get; private set; }
        /// <summary>How many particles Emit has sent out.</summary>
        public int emitted;

        public EmissionModule emission => new EmissionModule(this);
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Emit(int count) => emitted += count;

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime { get => system.rate; set => system.rate = value.constant; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        /// <summary>The texture last set.</summary>
        public static Texture2D current { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public enum FillMethod { Horizontal, Radial360 }
        public float fillAmount = 1f;
        public FillMethod fillMethod;
    }
}

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : UnityEngine.MonoBehaviour
    {
        public int value;
    }

    public abstract class TMP_InputValidator : UnityEngine.ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
