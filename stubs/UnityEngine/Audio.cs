// Stand-in for Unity's engine (AudioSource, AudioClip): keep the clip, play no sound.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
    }
}
