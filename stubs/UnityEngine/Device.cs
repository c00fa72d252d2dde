// Stand-in for the parts of Unity that reach the device and the editor (Input, Debug, sound,
// vibration, URLs, sprites, the Inspector's attributes); not the real library. What a phone would
// play, shake or open is printed as one line on standard output, e.g. "[sound] knife-click".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        E = 101,
        W = 119
    }

    public static class Input
    {
        internal static bool pendingTap;
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static bool tap;
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && tap;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        /// <summary>
        /// What the runner was told of before this frame holds for this frame only.
        /// </summary>
        internal static void Latch()
        {
            tap = pendingTap;
            pendingTap = false;
            keys.Clear();
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("warning: " + message);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("[vibrate]");
        }
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            Console.WriteLine("[open] " + url);
        }
    }

    /// <summary>
    /// Art is not shipped: a sprite is a name. Each one made stays loaded, as an asset does.
    /// </summary>
    public class Sprite : Object
    {
        internal static readonly List<Sprite> loaded = new List<Sprite>();

        public Sprite()
        {
            loaded.Add(this);
        }
    }

    /// <summary>
    /// The loaded assets, of which sprites are the only kind here.
    /// </summary>
    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Sprite.loaded.OfType<T>().ToArray();
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>
    /// Heard only while the mixer of its group has "Volume" above -80 dB, the mixer's mute.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public void Play()
        {
            if (outputAudioMixerGroup == null || !outputAudioMixerGroup.audioMixer.GetFloat("Volume", out float volume) || volume > -80f)
            {
                Console.WriteLine("[sound] " + gameObject.name);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}
