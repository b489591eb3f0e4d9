// Stands in for Unity's audio (AudioClip, AudioSource): clips have a length, sources keep their play state; nothing is heard.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float seconds = 1f;

        AudioClip()
        {
        }

        /// <summary>Host side: a silent placeholder clip of the given name and length in seconds.</summary>
        public static AudioClip Blank(string name, float length = 1f)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            c.seconds = length;
            return c;
        }

        /// <summary>Length in seconds.</summary>
        public float length
        {
            get { return seconds; }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float vol = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        public float volume
        {
            get { return vol; }
            set { vol = Mathf.Clamp(value, 0f, 1f); }
        }

        /// <summary>True from Play until Stop, or until the clip's length has passed (in unscaled
        /// time) when not looping; false without a clip or while the source is disabled or inactive.</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing || IsNull(clip) || !isActiveAndEnabled) return false;
                return loop || Time.realtimeSinceStartup - startedAt < clip.length;
            }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>A sound played over whatever the source plays; it does not change isPlaying.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }
    }
}
