// Stand-in for the Unity engine's runtime services: the log, the input, the clock, the web
// requests and the application, with only the members that the scripts in src/ call.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum KeyCode {
        None = 0,
        Space = 32,
        F = 102
    }

    public static class Input {
        /// <summary>
        /// True during the frame after EngineHost.PressKey.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) {
            return EngineHost._keysDown.Contains(key);
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
    }

    public class WaitForSeconds {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) {
            _seconds = seconds;
        }
    }

    /// <summary>
    /// A real HTTP GET; text is empty when the request failed.
    /// </summary>
    public class WWW {
        internal static readonly HttpClient _http = new HttpClient();
        private readonly Task<string> _request;

        public WWW(string url) {
            _request = _http.GetStringAsync(url);
        }

        public bool isDone {
            get { return _request.IsCompleted; }
        }

        public string text {
            get { return _request.Status == TaskStatus.RanToCompletion ? _request.Result : ""; }
        }
    }

    public enum NetworkReachability {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application {
        /// <summary>
        /// The host sets it to take the network away and give it back.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Stands in for the browser and the person in it, who opens the page; the URL is
        /// recorded in EngineHost.OpenedURLs.
        /// </summary>
        public static void OpenURL(string url) {
            EngineHost.OpenedURLs.Add(url);
            try {
                WWW._http.GetStringAsync(url).GetAwaiter().GetResult();
            }
            catch (HttpRequestException exc) {
                Debug.LogWarning("Browser: " + exc.Message);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute {
        public AddComponentMenu(string menuName) {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute {
        public readonly Type type;

        public RequireComponent(Type requiredComponent) {
            type = requiredComponent;
        }
    }
}
