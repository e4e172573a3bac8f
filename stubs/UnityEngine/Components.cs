// Stand-in for the Unity engine: rendering, light, camera, audio and animation components that keep
// what the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        Material _Material;

        public bool enabled = true;

        public Material material
        {
            get { return _Material ?? (_Material = new Material()); }
            set { _Material = value; }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in World.objects)
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera camera && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // The centre of the view, (0.5, 0.5), is the camera's forward ray.
        public Ray ViewportPointToRay(Vector3 position)
        {
            // Any viewport point gives this same forward ray in this stub, unlike Unity, which
            // casts the ray through the given point.
            return new Ray(transform.position, transform.forward);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    // Plays from Play until Stop, and for a one-shot clip's length (audio runs in real time).
    public class AudioSource : Behaviour
    {
        bool _Playing;
        double _OneShotEnd;

        public AudioClip clip;
        public float volume = 1f;

        // Host-side: every clip this source was asked to play, in order.
        public readonly List<AudioClip> playedClips = new List<AudioClip>();

        public bool isPlaying
        {
            get { return _Playing || Time.realtime < _OneShotEnd; }
        }

        public void Play()
        {
            if (clip != null)
            {
                // isPlaying stays true here until Stop, even for a clip that does not loop, unlike
                // Unity, where it turns false at the clip's end.
                _Playing = true;
                playedClips.Add(clip);
            }
        }

        public void Stop()
        {
            _Playing = false;
            _OneShotEnd = 0;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
            {
                playedClips.Add(clip);
                _OneShotEnd = System.Math.Max(_OneShotEnd, Time.realtime + clip.length);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    // Keeps the state asked for; it has no root motion.
    public class Animator : Behaviour
    {
        string _State = "";

        public float speed = 1f;

        public Vector3 deltaPosition
        {
            get { return Vector3.zero; }
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            // The state changes at once and the duration is ignored in this stub. In Unity the
            // current state info keeps reporting the old state while the transition runs.
            _State = stateName;
        }

        public void Play(string stateName)
        {
            _State = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = _State };
        }
    }

    public class AnimationClip : Object
    {
    }

    // Keeps its clips and the one playing.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> _Clips = new Dictionary<string, AnimationClip>();
        string _PlayingClip;

        public AnimationClip clip;

        public bool IsPlaying(string name)
        {
            return _PlayingClip == name;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _Clips[newName] = clip;
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            _PlayingClip = clip.name;
            return true;
        }

        public bool Play(string animation)
        {
            if (!_Clips.ContainsKey(animation))
            {
                return false;
            }
            _PlayingClip = animation;
            return true;
        }

        public void Stop()
        {
            _PlayingClip = null;
        }
    }
}
