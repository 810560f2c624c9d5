// Part of the Unity engine stand-in: Camera, SpriteRenderer and AudioSource (nothing is drawn or
// heard; an AudioSource plays for its clip's length), Handheld.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] float endTime = -1;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;

        public bool isPlaying
        {
            get { return Time.time < endTime && isActiveAndEnabled; }
        }

        public void Play()
        {
            endTime = clip == null || !isActiveAndEnabled ? -1 : Time.time + clip.length;
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Vibrate");
        }
    }
}
