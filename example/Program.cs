// The start: does the engine's part for the scripts in src/. It builds one scene in code, runs its
// frames, presses a key and makes the calls that the game makes, then prints what each part did.
// The first argument, OPEN_FEINT or THE9GAMEZONE, picks GamersNetwork's backend; the debug one
// is used without it.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program {

    /// <summary>
    /// Returns 0 when Facebook.instance holds exactly one post at the end and 1 otherwise, so the
    /// exit code tells whether the sign-in and post path went through.
    /// </summary>
    public static int Main(string[] args) {
        // Objects with settings are built inactive and woken once their settings are in, as the
        // engine does when it loads a scene.
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.SetActive(false);
        cameraObject.AddComponent<Camera>().far = 100.0f;
        cameraObject.AddComponent<CameraSettings>().GenerateDepthTexture = true;
        cameraObject.SetActive(true);

        GameObject quad = new GameObject("Screen Quad");
        quad.AddComponent<Renderer>();
        ScreenTransitionFX transition = quad.AddComponent<ScreenTransitionFX>();
        transition.speed = 2.0f;
        int transitionsFinished = 0;
        // The lambda captures the local, so each finish notification raises the count printed
        // after the transition has run.
        transition.notifyTransitionFinished = () => ++transitionsFinished;

        GuiScreenBase gui = new GameObject("GUI").AddComponent<GuiScreenBase>();

        GameObject fxPrefab = new GameObject("Sparks");
        // Kept inactive, the prefab's own components do not run in the frames below, and
        // FindObjectsOfType does not return it, so the emitter found later is a spawned copy.
        fxPrefab.SetActive(false);
        fxPrefab.AddComponent<ParticleEmitter>();
        fxPrefab.AddComponent<PoolableOneShot>();
        FxTester fxTester = new GameObject("FX Tester").AddComponent<FxTester>();
        fxTester.transform.position = new Vector3(0.0f, 2.0f, 0.0f);
        fxTester.FxPrefab = fxPrefab;
        // The later print reports whether the spawned sparks went inactive, which is how
        // ObjectPoolController.Destroy puts an instance back into its pool.
        fxTester.PoolableFx = true;
        fxTester.Key = KeyCode.Space;

        PlayerProfile profile = new GameObject("Player Profile").AddComponent<PlayerProfile>();

        BridgeController bridge = new GameObject("Bridge").AddComponent<BridgeController>();
        BridgeJoint left = _Joint("Left Bank", -1.0f, true);
        BridgeJoint middle = _Joint("Middle", 0.0f, false);
        BridgeJoint right = _Joint("Right Bank", 1.0f, true);
        // BridgeLink's Start measures each link's rest length from these positions: 1.0 for both
        // links. At MassPerLength 1 each link weighs 1.0, and a link breaks once it is longer than
        // 1.1 (MaxStretch 0.1).
        _Link(left, middle);
        _Link(middle, right);

        GameObject networkObject = new GameObject("GamersNetwork");
        networkObject.SetActive(false);
        GamersNetwork network = networkObject.AddComponent<GamersNetwork>();
        network.initializeOnAwake = true;
        // With no argument the debug backend is used and service stays null, so the service-side
        // prints and ShowAchievements below are skipped.
        network.useDebugImplementation = args.Length == 0;
        if (args.Length > 0) {
            // Enum.Parse is case-sensitive here and throws on a name that is not a member of the
            // enum, which ends the run before any frame.
            network.androidGamersNetwork = (GamersNetwork.AndroidGamersNetworkImplementations)Enum.Parse(typeof(GamersNetwork.AndroidGamersNetworkImplementations), args[0]);
        }
        // Both backends' settings get the same values, so whichever backend the argument picks
        // signs in with them.
        network.OpenFeint_AppName = network.the9_AppName = "Bridge Builder";
        network.OpenFeint_ID = network.the9_ID = "1234";
        network.OpenFeint_Key = network.the9_Key = "key";
        network.OpenFeint_Secret = network.the9_Secret = "secret";
        network.the9_Appstore = "the9";
        // This is the same OnlineGameService object that the chosen implementation's constructor
        // passes on, so the program can read back what reached it.
        OnlineGameService service = args.Length == 0 ? null : network.androidGamersNetwork == GamersNetwork.AndroidGamersNetworkImplementations.OPEN_FEINT ? OnlineGameService.OpenFeint : OnlineGameService.The9GameZone;
        if (service != null) {
            // The achievement is put on the service before the network object wakes, so it is
            // already there when first_bridge is reported.
            service.achievements.Add(new OnlineGameService.Achievement { id = "first_bridge", title = "First Bridge" });
        }
        networkObject.SetActive(true);

        FacebookWebInterface webInterface = new FacebookWebInterface();
        GameObject facebookObject = new GameObject("Facebook");
        facebookObject.SetActive(false);
        FacebookAuthorizerController facebook = facebookObject.AddComponent<FacebookAuthorizerController>();
        facebook.urlWebInterface = webInterface.url;
        facebook.applicationId = "123456789";
        facebook.readPermissions = new string[] { "email" };
        facebook.publishPermissions = new string[] { "publish_actions" };
        facebookObject.SetActive(true);

        // A single frame lets the new objects start before their state is printed.
        _Run(1);
        Console.WriteLine("Camera: depth texture mode {0}; the screen quad is {1} at {2}", Camera.main.depthTextureMode, quad.transform.localScale, quad.transform.position);
        gui.UpdateScreenSize(1920, 1200);
        Console.WriteLine("GUI: a 200x100 box centred on a 1920x1200 screen is at {0}", gui.PosRel(new Vector2(0.5f, 0.5f), new Vector2(200, 100)));
        Console.WriteLine("Profile: all levels unlocked: {0}", profile.allLevelsUnlocked);

        EngineHost.PressKey(KeyCode.Space);
        _Run(2);
        // If nothing was spawned the array is empty and the [0] index throws.
        ParticleEmitter sparks = GameObject.FindObjectsOfType<ParticleEmitter>()[0];
        Console.WriteLine("FX: Space spawned {0} at {1}, bursting {2} particles", sparks.gameObject.name, sparks.transform.position, sparks.particleCount);
        // 60 frames are 1.2 s of engine time at 0.02 s a frame.
        _Run(60);
        Console.WriteLine("FX: after their lifetime {0} particles are left and the sparks are back in the pool: {1}", sparks.particleCount, !sparks.gameObject.activeSelf);

        Material transitionMaterial = new Material("_transitionValue");
        transition.Transition(transitionMaterial);
        // 13 frames of 0.02 s give the 0.26 s named in the print.
        _Run(13);
        Console.WriteLine("Transition: at speed 2, after 0.26 s _transitionValue is {0:F2} and the quad is shown: {1}", transitionMaterial.GetFloat("_transitionValue"), quad.GetComponent<Renderer>().enabled);
        // Twenty more frames take the transition to 33 frames in all, 0.66 s.
        _Run(20);
        Console.WriteLine("Transition: finished {0} time(s), the quad is shown: {1}", transitionsFinished, quad.GetComponent<Renderer>().enabled);

        // BridgeController steps the joints only in FixedUpdate while this flag is true. The 250
        // frames that follow are the 5 s in the print.
        bridge.isSimulationRunning = true;
        _Run(250);
        Console.WriteLine("Bridge: after 5 s the middle joint ({0:F1} kg) hangs at {1}", middle.GetMass(), middle.GetCurrentPos());

        GamersNetworkAchievement achievement = new GamersNetworkAchievement();
        achievement.gamersNetworkID = "FirstBridge";
        achievement.openFeintID = achievement.the9ID = "first_bridge";
        GamersNetworkLeaderboard leaderboard = new GamersNetworkLeaderboard();
        leaderboard.gamersNetworkID = "BestTime";
        leaderboard.openFeintID = leaderboard.the9ID = "best_time";
        network.RegisterAchievement(achievement);
        network.RegisterLeaderboard(leaderboard);
        // The backend sends the service the ID that GetImplementationID picks, openFeintID or
        // the9ID, both first_bridge here. Its callbacks get FirstBridge.
        achievement.Report(100.0f);
        leaderboard.Report(42);
        _Run(1);
        Console.WriteLine("GamersNetwork ({0}): {1} is at {2}%", args.Length == 0 ? "debug" : args[0], achievement.gamersNetworkID, achievement.percent);
        if (service != null) {
            // service.achievements[0] is the entry added before the network object woke.
            Console.WriteLine("GamersNetwork: {0} holds first_bridge at {1}% and best_time at {2}", service.serviceName, service.achievements[0].percent, service.bestScores["best_time"]);
            network.ShowAchievements();
        }

        string postResult = null;
        // Both handlers only set postResult, which ends the wait loop below. A null error counts
        // as success, and the result is shown as the post id.
        FacebookController.PostImage(new byte[] { 1, 2, 3 }, "My first bridge", (error, result) => postResult = error ?? "posted as " + result, () => postResult = "sign-in failed");
        Stopwatch waited = Stopwatch.StartNew();
        Stopwatch inBrowser = null;
        // The loop gives up after 10 s of wall-clock time, not engine time. Each pass runs one
        // frame and sleeps 10 ms.
        while (postResult == null && waited.Elapsed.TotalSeconds < 10) {
            _Run(1);
            // inBrowser starts on the first frame in which EngineHost has recorded an opened URL.
            if (inBrowser == null && EngineHost.OpenedURLs.Count > 0) {
                inBrowser = Stopwatch.StartNew();
            }
            if (inBrowser != null && inBrowser.IsRunning && inBrowser.Elapsed.TotalSeconds > 1.5) {
                // The person has signed in in the browser and comes back to the game.
                EngineHost.Focus(true);
                // Stopping the stopwatch makes IsRunning false, so focus is given back only once.
                inBrowser.Stop();
            }
            Thread.Sleep(10);
        }
        Console.WriteLine("Facebook: the browser opened {0}", EngineHost.OpenedURLs.Count > 0 ? EngineHost.OpenedURLs[0] : "nothing");
        Console.WriteLine("Facebook: the image was {0}; Facebook holds {1} post(s), the first saying \"{2}\"", postResult, Facebook.instance.posts.Count, Facebook.instance.posts.Count > 0 ? Facebook.instance.posts[0]["message"] : "");
        webInterface.Dispose();
        return Facebook.instance.posts.Count == 1 ? 0 : 1;
    }

    /// <summary>
    /// The Rigidbody matters because EnableRigidbody in BridgeConstructionElement does nothing on
    /// an object without one.
    /// </summary>
    private static BridgeJoint _Joint(string name, float x, bool grounded) {
        GameObject jointObject = new GameObject(name);
        jointObject.transform.position = new Vector3(x, 0.0f, 0.0f);
        jointObject.AddComponent<Rigidbody>();
        BridgeJoint joint = jointObject.AddComponent<BridgeJoint>();
        joint.Grounded = grounded;
        return joint;
    }

    /// <summary>
    /// Only the joints are set here. The link's Start later measures its rest length and attaches
    /// itself to both joints.
    /// </summary>
    private static void _Link(BridgeJoint first, BridgeJoint second) {
        BridgeLink link = new GameObject("Link").AddComponent<BridgeLink>();
        link.Joints = new BridgeJoint[] { first, second };
    }

    /// <summary>
    /// Each frame advances the engine by a fixed 0.02 s, so 50 frames make one second.
    /// </summary>
    private static void _Run(int frames) {
        for (int i = 0; i < frames; ++i) {
            EngineHost.Frame(0.02f);
        }
    }
}
