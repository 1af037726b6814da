// Stand-in for the Unity engine (UnityEngine): renderers, materials, sound, particles and gizmos.
// They draw and play nothing; they keep what they are told where Unity keeps it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object { }

    public class Renderer : Component
    {
        static readonly List<string> sortingLayers = new List<string> { "Default" };

        public bool enabled = true;
        public Material material;
        public int sortingLayerID;
        public int sortingOrder;

        /// <summary>Each new name gets the next layer id, "Default" being 0.</summary>
        public string sortingLayerName
        {
            get { return sortingLayers[sortingLayerID]; }
            set
            {
                if (!sortingLayers.Contains(value))
                {
                    sortingLayers.Add(value);
                }
                sortingLayerID = sortingLayers.IndexOf(value);
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to) { }

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
