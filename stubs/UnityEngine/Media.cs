// Stand-in for the Unity engine's sound, art and render parts: no renderer or speaker is rebuilt;
// a sound that plays prints one line "♪ <source object name>: <clip name>" to standard output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Blank placeholder: carries a name.</summary>
    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Material : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("♪ " + name + ": " + clip?.name);
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Console.WriteLine("♪ " + name + ": " + clip?.name);
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => _bools[name] = value;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class RenderTexture : Object { }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest) { }
    }
}
