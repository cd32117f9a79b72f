// Stands in for the engine's assets and simple components: Sprite, AudioClip, TextAsset,
// ScriptableObject, SpriteRenderer, ParticleSystem.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Here this is a writable field fixed at one second; in Unity, length is a read-only
        /// property of the loaded clip.
        /// </summary>
        public float length = 1f;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;

        public Color color = Color.white;

        public int sortingOrder;

        public int sortingLayerID;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }
}
