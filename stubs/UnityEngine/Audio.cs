/*
 * Stand-in for Unity's audio: the sound device is the console. AudioSource.Play prints the clip's
 * name, and isPlaying stays true for the clip's length of game time, or until Stop when looping.
 */
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        float mEndTime = float.MinValue;

        public bool isPlaying
        {
            get { return Time.time < mEndTime; }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            Console.Out.WriteLine("[sound] " + clip.name);
            mEndTime = loop ? float.MaxValue : Time.time + clip.length;
        }

        public void Stop()
        {
            mEndTime = float.MinValue;
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }
}
