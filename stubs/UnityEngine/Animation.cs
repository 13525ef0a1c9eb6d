// Stand-in for Unity's Animator, Animation and ParticleSystem: parameters, speed and playing state only; nothing animates and no callbacks are sent (the host sends animation events and OnParticleSystemStopped).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        // Bools and triggers by name; a trigger stays set, as no state machine consumes it. GetBool
        // reads triggers too, as in Unity.
        internal Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            bool v;
            return parameters.TryGetValue(name, out v) && v;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }
    }

    public class Animation : Behaviour
    {
        bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public bool Play()
        {
            playing = true;
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
