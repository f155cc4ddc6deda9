// Stands in for the Unity engine: the built-in components the scripts use. They hold their state
// and do the plain sums (bounds, camera projection, raycasts); nothing is simulated, drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>
    /// An orthographic camera looking along +z, as the game's controls camera is.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        float HalfWidth
        {
            get { return orthographicSize * Screen.width / Screen.height; }
        }

        /// <summary>
        /// Ignores the camera's rotation and rect and always projects orthographically, unlike
        /// Unity, which uses both and can project in perspective.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * HalfWidth) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * HalfWidth, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }

        /// <summary>
        /// The ray always points along world +z from the camera's plane, whatever the camera's
        /// rotation, unlike Unity.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 s)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), Vector3.forward);
        }
    }

    public class Collider : Component
    {
        public Bounds bounds
        {
            // The box is the transform's position and absolute lossy scale, not the collider's own
            // shape as in Unity.
            get { return Physics.BoxOf(transform); }
        }
    }

    public class WheelCollider : Collider
    {
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        /// <summary>Physics would turn the wheel; the host sets it.</summary>
        public float rpm { get; set; }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float drag { get; set; }
        public Vector3 centerOfMass { get; set; }
        public bool isKinematic { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
        }

        /// <summary>
        /// Moves the transform at once, while Unity applies MovePosition at the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }
    }

    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }

    public static class Physics
    {
        internal static Bounds BoxOf(Transform t)
        {
            Vector3 s = t.lossyScale;
            return new Bounds(t.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
        }

        /// <summary>
        /// The nearest active collider whose box the ray crosses within maxDistance, layer 2 (Ignore
        /// Raycast) left out.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float best = float.MaxValue;
            // Walks every active object rather than a physics scene and tests only the first
            // Collider each one has; a ray whose origin lies inside a box hits it at distance
            // zero, unlike Unity, which ignores colliders that contain the origin.
            foreach (GameObject go in Engine.gameObjects)
            {
                if (!go.activeInHierarchy || go.layer == 2)
                {
                    continue;
                }
                Collider c = go.GetComponent<Collider>();
                if (c == null)
                {
                    continue;
                }
                Bounds b = c.bounds;
                float near = 0, far = maxDistance;
                bool crosses = true;
                for (int i = 0; i < 3 && crosses; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (System.Math.Abs(d) < 1e-9f)
                    {
                        crosses = o >= b.min[i] && o <= b.max[i];
                        continue;
                    }
                    float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                    crosses = near <= far;
                }
                if (crosses && near < best)
                {
                    best = near;
                    hitInfo.collider = c;
                    hitInfo.point = ray.origin + ray.direction * near;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color c) ? c : new Color(1, 1, 1, 1);
        }
    }

    public class Renderer : Component
    {
        Material materialValue;

        public Material material
        {
            get { return materialValue ??= new Material(); }
        }

        public Bounds bounds
        {
            get { return Physics.BoxOf(transform); }
        }
    }

    /// <summary>An audio clip is only a length here; the host gives it.</summary>
    public class AudioClip : Object
    {
        public AudioClip(float length)
        {
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        float volumeValue = 1;

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1;
        public bool isPlaying { get; private set; }

        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }

        public void Play()
        {
            // isPlaying stays true until Stop; it never ends with the clip as it does in Unity.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Plays nothing in this stub, unlike Unity.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot)
        {
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    /// <summary>An animation clip is only a length here; the host gives it.</summary>
    public class AnimationClip : Object
    {
        public AnimationClip(float length)
        {
            this.length = length;
        }

        public float length { get; }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        /// <summary>Set by Play, so the host can see that the animation was started.</summary>
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }
    }

    public class Animator : Behaviour
    {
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

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
