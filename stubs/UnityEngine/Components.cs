// Stand-in for the Unity engine's built-in components, with only the members that the scripts in
// src/ call. The physics step, the particles' ageing and the sound device are EngineHost's.
using System.Collections.Generic;

namespace UnityEngine {

    /// <summary>
    /// The fixed step moves a non-kinematic body by its velocity and the forces added; there is
    /// no gravity of its own.
    /// </summary>
    public class Rigidbody : Component {
        public float mass = 1.0f;
        public bool isKinematic = false;
        public Vector3 velocity;
        internal Vector3 _force;

        public void AddForce(Vector3 force) {
            _force = _force + force;
        }

        internal void _Step(float deltaTime) {
            if (!isKinematic) {
                velocity = velocity + _force * (deltaTime / mass);
                transform.position = transform.position + velocity * deltaTime;
            }
            _force = Vector3.zero;
        }
    }

    public enum DepthTextureMode {
        None = 0,
        Depth = 1,
        DepthNormals = 2
    }

    public class Camera : Behaviour {
        public DepthTextureMode depthTextureMode = DepthTextureMode.None;
        public float near = 0.3f;
        public float far = 1000.0f;
        public bool orthographic = false;
        public float orthographicSize = 5.0f;
        public float aspect = 16.0f / 9.0f;
        public float fieldOfView = 60.0f;

        /// <summary>
        /// The first camera of the active objects in the scene, or null.
        /// </summary>
        public static Camera main {
            get {
                Camera[] cameras = FindObjectsOfType<Camera>();
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }
    }

    public class Renderer : Component {
        public bool enabled = true;
        public Material material;
    }

    /// <summary>
    /// There are no shaders here: a material is made with the names of its shader's float
    /// properties.
    /// </summary>
    public class Material : Object {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material(params string[] floatProperties) {
            foreach (string property in floatProperties) {
                _floats[property] = 0.0f;
            }
        }

        public bool HasProperty(string propertyName) {
            return _floats.ContainsKey(propertyName);
        }

        public void SetFloat(string propertyName, float value) {
            if (HasProperty(propertyName)) {
                _floats[propertyName] = value;
            }
        }

        public float GetFloat(string propertyName) {
            return HasProperty(propertyName) ? _floats[propertyName] : 0.0f;
        }
    }

    /// <summary>
    /// Emit bursts maxEmission particles, each living maxEnergy seconds.
    /// </summary>
    public class ParticleEmitter : Component {
        public float maxEmission = 10.0f;
        public float maxEnergy = 1.0f;
        private readonly List<float> _energies = new List<float>();

        public int particleCount {
            get { return _energies.Count; }
        }

        public void Emit() {
            for (int i = 0; i < (int)maxEmission; ++i) {
                _energies.Add(maxEnergy);
            }
        }

        internal void _Age(float deltaTime) {
            for (int i = 0; i < _energies.Count; ++i) {
                _energies[i] -= deltaTime;
            }
            _energies.RemoveAll(energy => energy <= 0.0f);
        }
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        /// <summary>
        /// There is no sound device here: what is played is recorded in EngineHost.PlayedSounds.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
            EngineHost.PlayedSounds.Add(clip.name);
        }
    }

    public static class Resources {
        /// <summary>
        /// There are no assets here: each asset is a blank placeholder named by its path.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new() {
            T asset = new T();
            asset.name = path;
            return asset;
        }
    }
}
