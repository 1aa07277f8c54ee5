// Plain stand-in for Unity's built-in components and assets that the game uses: Camera,
// BoxCollider2D, Sprite, SpriteRenderer, AudioClip, AudioSource, Mesh, MeshFilter and Animator
// with its clips and animation events. Nothing is drawn or heard; state is kept so it can be read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>The first active camera, as Unity's MainCamera tag finds it.</summary>
        public static Camera main => Engine.Hierarchy().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class BoxCollider2D : Behaviour {
        public Vector2 size = new Vector2(1, 1);
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.localScale, size));
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour {
        public Sprite sprite;
    }

    public class AudioClip : Object { }

    /// <summary>Plays nothing: each clip started is written to the log.</summary>
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; Debug.Log("AudioSource plays " + clip?.name); }
        public void Stop() { isPlaying = false; Debug.Log("AudioSource stops " + clip?.name); }
        public void PlayOneShot(AudioClip oneShot) { Debug.Log("AudioSource plays one shot " + oneShot?.name); }
    }

    public class Mesh : Object {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component {
        public Mesh mesh;
    }

    public class AnimationEvent {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object {
        public float length = 1;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class RuntimeAnimatorController : Object {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    /// <summary>
    /// Parameters and clips: a trigger plays the clip of that name, and the clip's events call
    /// their function on this object on the following frames, as Unity's animation events do.
    /// </summary>
    public class Animator : Behaviour {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly List<Playing> playing = new List<Playing>();

        private sealed class Playing { public AnimationClip clip; public float time; public bool fresh = true; }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;

        public void SetTrigger(string name) {
            var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == name);
            if (clip != null) playing.Add(new Playing { clip = clip });
        }

        public void Rebind() {
            bools.Clear();
            playing.Clear();
        }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration) { playing.Clear(); }

        public void Update(float deltaTime) { Tick(deltaTime); }

        internal void Tick(float deltaTime) {
            foreach (var play in playing.ToArray()) {
                if (play.fresh) {
                    play.fresh = false;
                    continue;
                }
                float from = play.time;
                play.time += deltaTime * speed;
                foreach (var e in play.clip.events.Where(e => e.time >= from && e.time < play.time)) {
                    gameObject.SendMessage(e.functionName);
                }
                if (play.time >= play.clip.length) playing.Remove(play);
            }
        }
    }
}
