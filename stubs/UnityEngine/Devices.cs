// Plain stand-ins for what these scripts use of the engine's devices: AudioSource remembers and
// prints what plays (there is no sound); the Animator's calls do nothing; Rigidbody2D, the colliders,
// the Camera and the Canvas keep state only (there is no animation, physics or renderer).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>The host's clip, known by its name.</summary>
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play()
        {
            Debug.Log("Audio: play " + (clip != null ? clip.name : "nothing") + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            Debug.Log("Audio: stop " + (clip != null ? clip.name : "nothing"));
        }

        public void PlayOneShot(AudioClip shot) { Debug.Log("Audio: sound " + (shot != null ? shot.name : "nothing")); }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    public class Animator : Behaviour
    {
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public void Play(int stateNameHash, int layer, float normalizedTime) { }

        public void StopPlayback() { }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public void AddForce(Vector2 force) { velocity += force; }
    }

    public class Collider2D : Behaviour { }

    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public Transform transform { get; }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }

    public class Canvas : Behaviour { }
}

// Named by a using directive only; nothing of it is called.
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}
