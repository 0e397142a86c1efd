// Stand-in for the Unity engine's player loop, the host side that the example and the tests
// drive: it runs a frame, sends the focus, presses a key, and clears the scene.
using System.Collections.Generic;

namespace UnityEngine {

    public static class EngineHost {
        internal static readonly List<GameObject> _scene = new List<GameObject>();
        internal static HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _keysPressed = new HashSet<KeyCode>();
        internal static int _frameCount;
        private static float _fixedTimeLeft;

        /// <summary>
        /// The URLs that the browser opened, in order.
        /// </summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        /// <summary>
        /// The names of the sounds played, in order.
        /// </summary>
        public static readonly List<string> PlayedSounds = new List<string>();

        /// <summary>
        /// One frame: Start once for each new enabled behaviour, the FixedUpdate steps with the
        /// physics step after each, the particles' ageing, Update, the coroutines, LateUpdate.
        /// </summary>
        public static void Frame(float deltaTime) {
            ++_frameCount;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            _keysDown = _keysPressed;
            _keysPressed = new HashSet<KeyCode>();

            foreach (MonoBehaviour behaviour in _ActiveBehaviours()) {
                if (behaviour.enabled && !behaviour._started) {
                    behaviour._started = true;
                    behaviour._Send("Start");
                }
            }
            for (_fixedTimeLeft += deltaTime; _fixedTimeLeft >= Time.fixedDeltaTime * 0.999f; _fixedTimeLeft -= Time.fixedDeltaTime) {
                _Send("FixedUpdate");
                foreach (GameObject gameObject in _ActiveObjects()) {
                    Rigidbody body = gameObject.GetComponent<Rigidbody>();
                    if (body) {
                        body._Step(Time.fixedDeltaTime);
                    }
                }
            }
            foreach (GameObject gameObject in _ActiveObjects()) {
                ParticleEmitter emitter = gameObject.GetComponent<ParticleEmitter>();
                if (emitter) {
                    emitter._Age(deltaTime);
                }
            }
            _Send("Update");
            foreach (MonoBehaviour behaviour in _ActiveBehaviours()) {
                behaviour._StepCoroutines();
            }
            _Send("LateUpdate");
            _keysDown.Clear();
        }

        /// <summary>
        /// Sends OnApplicationFocus to every behaviour of the active objects.
        /// </summary>
        public static void Focus(bool hasFocus) {
            foreach (MonoBehaviour behaviour in _ActiveBehaviours()) {
                behaviour._Send("OnApplicationFocus", hasFocus);
            }
        }

        /// <summary>
        /// The key goes down in the next frame.
        /// </summary>
        public static void PressKey(KeyCode key) {
            _keysPressed.Add(key);
        }

        /// <summary>
        /// Destroys every object, as loading an empty scene does, and forgets the records.
        /// </summary>
        public static void Reset() {
            foreach (GameObject gameObject in _scene.ToArray()) {
                Object.Destroy(gameObject);
            }
            _keysPressed.Clear();
            OpenedURLs.Clear();
            PlayedSounds.Clear();
        }

        private static List<GameObject> _ActiveObjects() {
            return _scene.FindAll(gameObject => gameObject._activeInHierarchy);
        }

        private static List<MonoBehaviour> _ActiveBehaviours() {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in _ActiveObjects()) {
                behaviours.AddRange(gameObject._Behaviours());
            }
            return behaviours;
        }

        /// <summary>
        /// To the started behaviours that are still enabled and active when their turn comes.
        /// </summary>
        private static void _Send(string message) {
            foreach (MonoBehaviour behaviour in _ActiveBehaviours()) {
                if (behaviour._started && !behaviour._destroyed && behaviour.enabled && behaviour.gameObject._activeInHierarchy) {
                    behaviour._Send(message);
                }
            }
        }
    }
}
