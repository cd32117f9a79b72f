// Stand-in for the maker's audio library: keeps which clips play and logs each play and stop.
using System.Collections.Generic;
using Cyvatix.Core;
using UnityEngine;

namespace Cyvatix.Audio
{
    public class AudioManager : SingletonGlobal<AudioManager>
    {
        public enum TypesAudioSource
        {
            Sfx,
            Music
        }

        // When each clip stops: after its length, or never for a looped clip.
        private readonly Dictionary<AudioClip, float> playing = new Dictionary<AudioClip, float>();

        public void PlaySound(AudioClip clip, TypesAudioSource type, bool loop = false)
        {
            playing[clip] = loop ? float.PositiveInfinity : Time.time + clip.length;
            Debug.Log("[audio] play " + clip.name);
        }

        public void StopSound(AudioClip clip, float fade)
        {
            if (IsPlaying(clip))
            {
                Debug.Log("[audio] stop " + clip.name);
            }
            playing.Remove(clip);
        }

        public bool IsPlaying(AudioClip clip)
        {
            float end;
            return playing.TryGetValue(clip, out end) && Time.time < end;
        }
    }
}
