// Stand-in for the Unity engine's assets and built-in components (Material, Texture, AudioClip,
// AudioSource, AudioListener, QualitySettings, Rigidbody, WheelCollider, MeshRenderer, Canvas,
// WaitForSeconds, inspector attributes): plain C# with no rendering, sound or physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Material has no parameterless constructor and needs a shader or another material,
    /// but this stub is made with neither.
    /// </summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetColor(string property, Color color) { properties[property] = color; }
        public Color GetColor(string property) { return properties.TryGetValue(property, out object v) ? (Color)v : default(Color); }
        public void SetFloat(string property, float value) { properties[property] = value; }
        public float GetFloat(string property) { return properties.TryGetValue(property, out object v) ? (float)v : 0f; }
        public void SetTexture(string property, Texture texture) { properties[property] = texture; }
        public Texture GetTexture(string property) { return properties.TryGetValue(property, out object v) ? (Texture)v : null; }
    }

    public class Texture : Object { }

    public class AudioClip : Object
    {
        /// <summary>
        /// Here length is a settable field; in Unity it is read-only and a clip is made through
        /// AudioClip.Create.
        /// </summary>
        public float length;
    }

    // Plays nothing; a clip counts as playing until its length has passed in real time.
    public class AudioSource : Behaviour
    {
        double startedAt = double.NegativeInfinity;
        public AudioClip clip;

        public void Play() { startedAt = Engine.realTime; }
        public bool isPlaying { get { return clip != null && Engine.realTime < startedAt + clip.length; } }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class QualitySettings
    {
        static int level = 2;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
    }

    public class WheelCollider : Component
    {
        public float suspensionDistance = 0.3f;
        public JointSpring suspensionSpring;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class Canvas : Behaviour { }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
