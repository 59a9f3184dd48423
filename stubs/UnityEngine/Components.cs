// Stand-in for the Unity engine's renderers, effects, camera and assets the game uses. They keep
// their state only; nothing is drawn. Camera.ScreenToWorldPoint works as a perspective camera
// looking along +z with a vertical field of view of 60 degrees on a 1080 x 1920 pixel screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color GetColor(string name)
        {
            colors.TryGetValue(name, out Color color);
            return color;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
        private Material instance;

        public Material material
        {
            get { return instance ?? (instance = new Material()); }
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }

        public void SetPositions(Vector3[] values)
        {
            Array.Copy(values, positions, Math.Min(values.Length, positions.Length));
        }

        public int GetPositions(Vector3[] values)
        {
            int count = Math.Min(values.Length, positions.Length);
            Array.Copy(positions, values, count);
            return count;
        }
    }

    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Emits nothing here; Unity spawns the given number of particles.
        /// </summary>
        public void Emit(int count)
        {
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Ignores the trigger here; Unity sets it on the animator's controller, so no state change
        /// can be seen.
        /// </summary>
        public void SetTrigger(string name)
        {
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioClip : Object
    {
    }

    public class Camera : Behaviour
    {
        public const float Width = 1080f;
        public const float Height = 1920f;

        public static Camera main
        {
            get
            {
                foreach (GameObject gameObject in Engine.objects)
                {
                    Camera camera = gameObject.GetComponent<Camera>();
                    if (gameObject.tag == "MainCamera" && gameObject.activeInHierarchy && camera != null)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>A screen point in pixels (origin bottom left), with z the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The camera's rotation and its own field of view play no part here, unlike in Unity.
            float halfHeight = position.z * Mathf.Tan(30f * Mathf.Deg2Rad);
            float x = (position.x - Width / 2) / (Height / 2) * halfHeight;
            float y = (position.y - Height / 2) / (Height / 2) * halfHeight;
            return transform.position + new Vector3(x, y, position.z);
        }
    }
}
