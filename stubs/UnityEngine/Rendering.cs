// Stand-in for Unity (UnityEngine): camera projection, renderer bounds, particles that are only counted, an animator that
// keeps its parameters and state, text meshes, audio that is only recorded, and blank sprites. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float farClipPlane = 1000;

        private static Camera mainCamera;
        private static int mainFrame = -1;

        // Found once a frame.
        public static Camera main
        {
            get
            {
                if (mainFrame != Time.frameCount || !mainCamera)
                {
                    mainCamera = Engine.Active<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
                    mainFrame = Time.frameCount;
                }
                return mainCamera;
            }
        }
        public static Camera[] allCameras => Engine.Active<Camera>().ToArray();

        // Perspective: x and y from 0 to 1 across the view, z the depth in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var height = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            var width = height * Screen.width / Screen.height;
            return new Vector3(0.5f + 0.5f * local.x / width, 0.5f + 0.5f * local.y / height, local.z);
        }
    }

    public class Renderer : Behaviour
    {
        // A unit cube through the transform, as a blank mesh.
        public Bounds bounds => Collider.Box(transform, Vector3.zero, Vector3.one);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private Vector3 shapePosition, shapeRotation, shapeScale = Vector3.one;

        public int particleCount { get; private set; }
        public ShapeModule shape => new ShapeModule(this);

        public void Emit(int count) => particleCount += Math.Max(count, 0);
        public void Emit(EmitParams emitParams, int count) => Emit(count);

        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system) => this.system = system;

            public Vector3 position { get => system.shapePosition; set => system.shapePosition = value; }
            public Vector3 rotation { get => system.shapeRotation; set => system.shapeRotation = value; }
            public Vector3 scale { get => system.shapeScale; set => system.shapeScale = value; }
        }

        public struct EmitParams
        {
            public Color startColor { get; set; }
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> parameters = new Dictionary<int, float>();

        public static int StringToHash(string name) => name.Aggregate(17, (hash, c) => unchecked(hash * 31 + c));

        // The state that Play last named (not Unity's API).
        public string state { get; private set; }

        public float GetFloat(int id) => parameters.TryGetValue(id, out var value) ? value : 0;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public void SetFloat(int id, float value) => parameters[id] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public void SetTrigger(string name) => parameters[StringToHash(name)] = 1;
        public void Play(string stateName) => state = stateName;
    }

    public class TextMesh : Component
    {
        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip) => Debug.Log($"Sound: {(clip ? clip.name : "none")}{(mute ? " (muted)" : "")}");
    }

    // A blank placeholder for the art.
    public class Sprite : Object
    {
    }

    // Editor only: draws nothing here.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}
