// Replacement for the EduUtils library: a sound manager over AudioSource components on one GameObject.
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Sound
{
    public class SoundClip
    {
        public AudioClip clip;
        public float RelativeVolume = 1f;

        public SoundClip(AudioClip clip)
        {
            this.clip = clip;
        }
    }

    // One playing of a SoundClip. It controls its AudioSource until the manager gives that source to
    // a later sound (only once this one has stopped). A null clip never plays and has length 0.
    public class AudibleSound
    {
        public readonly SoundClip clip;
        internal AudioSource source;
        float volume;

        internal AudibleSound(SoundClip clip, AudioSource source)
        {
            this.clip = clip;
            this.source = source;
            volume = clip.RelativeVolume;
        }

        public bool isPlaying { get { return source != null && source.isPlaying; } }

        public float Length { get { return clip.clip == null ? 0f : clip.clip.length; } }

        public float ActualVolume
        {
            get { return source != null ? source.volume : volume; }
            set { volume = value; if (source != null) source.volume = value; }
        }

        public bool loop
        {
            set { if (source != null) source.loop = value; }
        }

        public void Stop()
        {
            if (source != null) source.Stop();
        }
    }

    public class SoundManager
    {
        static SoundManager instance;

        GameObject host;
        readonly List<AudibleSound> playing = new List<AudibleSound>(); // the latest sound of each source

        // Stops every sound and drops the manager with its GameObject; getInstance makes a new one.
        public static void reset()
        {
            if (instance == null) return;
            if (instance.host != null)
            {
                instance.StopAll();
                Object.Destroy(instance.host);
            }
            instance = null;
        }

        // The manager, made with a new GameObject "SoundManager" when there is none (or the scene destroyed it).
        public static SoundManager getInstance()
        {
            if (instance == null || instance.host == null)
            {
                instance = new SoundManager();
                instance.host = new GameObject("SoundManager");
            }
            return instance;
        }

        public SoundClip addSound(AudioClip clip, string group)
        {
            return new SoundClip(clip); // the group (always "SFX" in the games) changes nothing here
        }

        // Plays on the first AudioSource that is free, adding one when all are busy.
        public AudibleSound Play(SoundClip clip)
        {
            if (clip.clip == null) return new AudibleSound(clip, null);
            AudioSource source = null;
            for (int i = 0; i < playing.Count; i++)
            {
                if (playing[i].source != null && !playing[i].source.isPlaying)
                {
                    source = playing[i].source;
                    playing[i].source = null;
                    playing.RemoveAt(i);
                    break;
                }
            }
            if (source == null) source = host.AddComponent<AudioSource>();
            source.clip = clip.clip;
            source.volume = clip.RelativeVolume;
            source.loop = false;
            source.Play();
            AudibleSound sound = new AudibleSound(clip, source);
            playing.Add(sound);
            return sound;
        }

        public bool IsPlaying(SoundClip clip)
        {
            foreach (AudibleSound s in playing)
                if (s.clip == clip && s.isPlaying) return true;
            return false;
        }

        public void StopAll()
        {
            foreach (AudibleSound s in playing) s.Stop();
        }
    }
}
