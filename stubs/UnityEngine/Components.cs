// Stand-in for the engine's built-in components the game uses (Camera, 2D physics, Animator, audio,
// particles) and Texture2D. Nothing is drawn or heard: audio prints what plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                // This checks activeInHierarchy but not enabled. Unity's Camera.main also needs
                // the Camera enabled, so a disabled tagged camera is found here but not in Unity.
                foreach (Component part in Engine.components) {
                    Camera camera = part as Camera;
                    if (camera != null && camera.tag == "MainCamera" && camera.gameObject.activeInHierarchy) {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>Maps a pixel through the orthographic view centred on the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float height = orthographicSize * 2f, width = height * Screen.width / Screen.height;
            Vector3 centre = transform.position;
            // The given z is kept and rotation is ignored, whereas Unity's ScreenToWorldPoint
            // takes z as the distance from the camera.
            return new Vector3(centre.x + (position.x / Screen.width - 0.5f) * width, centre.y + (position.y / Screen.height - 0.5f) * height, position.z);
        }
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Sleep and WakeUp do nothing here; in Unity they change the body's sleep state.
        /// </summary>
        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            Vector3 sa = transform.localScale, sb = other.transform.localScale;
            return Math.Abs(a.x - b.x) * 2f < Math.Abs(size.x * sa.x) + Math.Abs(other.size.x * sb.x)
                && Math.Abs(a.y - b.y) * 2f < Math.Abs(size.y * sa.y) + Math.Abs(other.size.y * sb.y);
        }
    }

    public class Collision2D
    {
        readonly GameObject other;

        internal Collision2D(GameObject other)
        {
            this.other = other;
        }

        public GameObject gameObject
        {
            get { return other; }
        }
    }

    /// <summary>Keeps its bools and speed; nothing is animated.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float speed = 1f;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
            Console.WriteLine("[audio] " + name + " plays");
        }

        public void Stop()
        {
            Console.WriteLine("[audio] " + name + " stops");
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    public enum TextureFormat
    {
        RGB24
    }

    /// <summary>Keeps its size; with no renderer, ReadPixels reads nothing.</summary>
    public class Texture2D : Object
    {
        public readonly int width;
        public readonly int height;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }
}
