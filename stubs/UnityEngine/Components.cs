// Stand-in for the game engine's plain physics, animator, sprites, camera and audio components.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Plain physics: bodies move each frame; colliders are world-aligned boxes. The first touch
    /// of a solid collider sends OnCollisionEnter to both sides and stops the body; leaving a
    /// trigger sends OnTriggerExit to both sides.
    /// </summary>
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// Bodies advance once per rendered frame by Time.deltaTime, while Unity's physics steps on
        /// the fixed timestep.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            if (dt <= 0) return;
            Collider[] colliders = Runtime.Scene.Where(go => go && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Collider>()).Where(c => c && c.enabled).ToArray();
            foreach (Rigidbody body in Runtime.Scene.Where(go => go && go.activeInHierarchy)
                .Select(go => go.GetComponent<Rigidbody>()).Where(b => b).ToArray())
            {
                if (body.stopped || (!body.useGravity && body.velocity == Vector3.zero)) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                body.transform.position += body.velocity * dt;
                body.transform.localEulerAngles += body.angularVelocity * (Mathf.Rad2Deg * dt);
                Collider own = body.GetComponent<Collider>();
                if (!own) continue;
                foreach (Collider other in colliders)
                {
                    if (other.gameObject == body.gameObject || !other || !own) continue;
                    bool touching = own.Overlaps(other);
                    if (other.isTrigger)
                    {
                        // No OnTriggerEnter is ever sent, only OnTriggerExit on leaving, and a
                        // trigger is only left while the body still moves; Unity sends both
                        // events.
                        if (touching) body.insideTriggers.Add(other);
                        else if (body.insideTriggers.Remove(other))
                        {
                            Runtime.Send(body.gameObject, "OnTriggerExit", other);
                            Runtime.Send(other.gameObject, "OnTriggerExit", own);
                        }
                    }
                    else if (touching && !body.stopped)
                    {
                        // A solid touch freezes the body with no bounce or slide, and no
                        // OnCollisionStay or OnCollisionExit follows; Unity resolves the contact
                        // and sends all three.
                        body.stopped = true;
                        body.velocity = Vector3.zero;
                        Runtime.Send(body.gameObject, "OnCollisionEnter", new Collision { gameObject = other.gameObject, collider = other });
                        Runtime.Send(other.gameObject, "OnCollisionEnter", new Collision { gameObject = body.gameObject, collider = own });
                    }
                }
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public float mass = 1f;
        internal bool stopped;
        internal HashSet<Collider> insideTriggers = new HashSet<Collider>();

        internal override void Cloned() { insideTriggers = new HashSet<Collider>(); }

        /// <summary>As the engine's default mode: force × fixed step / mass is added to the velocity.</summary>
        public void AddForce(Vector3 force)
        {
            stopped = false;
            velocity += force * (Time.fixedDeltaTime / mass);
        }

        /// <summary>
        /// Torque is not divided by the inertia tensor, as Unity does.
        /// </summary>
        public void AddTorque(Vector3 torque) { angularVelocity += torque * Time.fixedDeltaTime; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual bool Overlaps(Collider other) { return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) / 2;
            Vector3 c = transform.position + Vector3.Scale(s, center);
            min = c - half;
            max = c + half;
        }

        internal override bool Overlaps(Collider other)
        {
            // Only box-to-box pairs can overlap here, while Unity tests every collider shape.
            if (!(other is BoxCollider box)) return false;
            Bounds(out Vector3 aMin, out Vector3 aMax);
            box.Bounds(out Vector3 bMin, out Vector3 bMax);
            return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>One state per layer; its normalized time is the scaled time since the object was last activated over the state's length.</summary>
    public class Animator : Behaviour
    {
        public float stateLength = 1f;
        internal float activatedAt;
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();

        internal override void Cloned() { bools = new Dictionary<string, bool>(bools); }

        /// <summary>
        /// The flags are stored but never drive a change of state, unlike Unity's animator
        /// transitions.
        /// </summary>
        public void SetBool(string name, bool value) { bools[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = (Time.time - activatedAt) / stateLength };
        }
    }

    /// <summary>A name only; art is a blank placeholder.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);
    }

    /// <summary>A placeholder clip: a name and a length.</summary>
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>Playing a clip prints one line; it plays until the clip's length of scaled time passes, or for ever when looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        private bool playing, paused;
        private float startedAt, pausedAt;

        public bool isPlaying
        {
            get { return playing && !paused && clip != null && (loop || Time.time - startedAt < clip.length); }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
            startedAt = Time.time;
            Debug.Log("[sound] " + clip.name);
        }

        public void Stop() { playing = false; paused = false; }

        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
            pausedAt = Time.time;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt += Time.time - pausedAt;
        }
    }
}
