// Stand-in for Unity's audio: clips with a length and sources that keep clip, volume, pitch and playing state and record PlayOneShot calls; no sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        /// <summary>
        /// Every clip given to PlayOneShot while the source was active and enabled, in order.
        /// </summary>
        public List<AudioClip> oneShots = new List<AudioClip>();
        bool playing;
        bool paused;
        float start_time;
        float paused_at;

        // Played time in clip seconds: pitch is the playback speed.
        float Position
        {
            get { return (Time.time - start_time) * System.Math.Abs(pitch); }
        }

        public bool isPlaying
        {
            get { return playing && !paused && clip != null && Position < clip.length; }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            // Like Unity, Play on a paused source resumes it.
            start_time = paused ? Time.time - paused_at : Time.time;
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                paused_at = Time.time - start_time;
                paused = true;
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (isActiveAndEnabled)
            {
                oneShots.Add(clip);
            }
        }
    }
}
