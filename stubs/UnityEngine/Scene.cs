// A stand-in for the Unity engine: cameras, colliders and raycasts, which compute; render, sound
// and animation types, which hold their values and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A plain orthographic camera: orthographicSize world units from the middle to the top of the screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.s_Objects)
                {
                    if (go && go.active && go.tag == "MainCamera")
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        private float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

        /// <summary>
        /// The ray starts on the camera's own plane and points along its forward axis, and every
        /// camera is treated as orthographic; Unity starts the ray on the near clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            return t.position
                + t.right * ((position.x - Screen.width / 2f) / PixelsPerUnit)
                + t.up * ((position.y - Screen.height / 2f) / PixelsPerUnit)
                + t.forward * position.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            return new Vector3(
                Screen.width / 2f + Vector3.Dot(d, t.right) * PixelsPerUnit,
                Screen.height / 2f + Vector3.Dot(d, t.up) * PixelsPerUnit,
                Vector3.Dot(d, t.forward));
        }
    }

    /// <summary>A box of one world unit about its object's position.</summary>
    public class Collider : Component
    {
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The nearest collider of the masked layers that the ray meets within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = distance;
            bool hit = false;
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
            {
                GameObject go = c.gameObject;
                if (!go.active || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                float d;
                // Every collider is tested as a one-unit axis-aligned cube at its object's
                // position, whatever its shape, rotation or scale, unlike Unity, which uses the
                // collider's real geometry.
                if (HitsBox(ray, c.transform.position, 0.5f, out d) && d <= best)
                {
                    best = d;
                    hit = true;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return hit;
        }

        private static bool HitsBox(Ray ray, Vector3 centre, float half, out float distance)
        {
            float near = float.MinValue;
            float far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] c = { centre.x, centre.y, centre.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-6f)
                {
                    if (o[i] < c[i] - half || o[i] > c[i] + half)
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (c[i] - half - o[i]) / d[i];
                float t2 = (c[i] + half - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = Math.Max(near, 0);
            return near <= far && far >= 0;
        }
    }

    public static class LayerMask
    {
        private static readonly string[] s_Layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null,
            "Character", "HiddenCharacter", "FoW", "FoWEraser", "PathSwitcherFW", "SkillHit"
        };

        /// <summary>The fixed number of a layer name, or -1 for an unknown one.</summary>
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_Layers, layerName);
        }
    }

    public class Renderer : Component
    {
        private Material m_Material;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material();
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        public Material[] materials
        {
            // Only one material is held: the getter gives a one-element array and the setter keeps
            // just the first element, where Unity keeps them all.
            get { return new Material[] { material }; }
            set { m_Material = value != null && value.Length > 0 ? value[0] : null; }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Mesh sharedMesh { get; set; }
        public bool updateWhenOffscreen { get; set; }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Shader shader { get; set; }

        public void SetColor(string propertyName, Color color) { m_Values[propertyName] = color; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Values[propertyName + "_ST_offset"] = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_Values[propertyName + "_ST_scale"] = scale; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Returns a new shader for any name, where Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Mesh : Object
    {
        public int subMeshCount { get; set; }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            // No geometry is combined; only subMeshCount is set, which Unity would derive from the
            // merged meshes.
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
    }

    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static FogMode fogMode { get; set; }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public float length { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    /// <summary>Holds its clips' states and plays nothing; an unknown clip has no state, as in Unity.</summary>
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                return m_States.TryGetValue(name, out s) ? s : null;
            }
        }

        private string m_Playing;

        public bool Play(string animation)
        {
            m_Playing = animation;
            return m_States.ContainsKey(animation);
        }

        public void CrossFade(string animation)
        {
            m_Playing = animation;
        }

        public bool IsPlaying(string name) { return m_States.ContainsKey(name) && m_Playing == name; }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>Plays nothing: playing lasts as long as its clip in game time.</summary>
    public class AudioSource : Behaviour
    {
        private float m_PlayedAt = -1;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return m_PlayedAt >= 0 && clip != null && (loop || Time.time - m_PlayedAt < clip.length); }
        }

        public void Play() { m_PlayedAt = Time.time; }
        public void Stop() { m_PlayedAt = -1; }

        /// <summary>
        /// Plays nothing and creates no object, while Unity makes a temporary audio source at the
        /// position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }

    public class Font : Object
    {
    }
}
