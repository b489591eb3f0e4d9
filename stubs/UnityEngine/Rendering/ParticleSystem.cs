// Stands in for Unity's ParticleSystem: play, stop and emission state only; no particles exist.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        [NonSerialized] bool told;
        [NonSerialized] bool playing;
        bool emission = true;
        float rate = 10f;

        /// <summary>Playing since Play, or from the start when playOnAwake, until Stop; never while
        /// the object is inactive.</summary>
        public bool isPlaying
        {
            get { return (told ? playing : playOnAwake) && go.activeInHierarchy; }
        }

        public bool enableEmission
        {
            get { return emission; }
            set { emission = value; }
        }

        public float emissionRate
        {
            get { return rate; }
            set { rate = value; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.SetPlaying(true);
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.SetPlaying(false);
        }

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
            // There are no particles to remove.
        }

        void SetPlaying(bool value)
        {
            told = true;
            playing = value;
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? go.GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }
    }
}
