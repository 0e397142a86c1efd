using System;
using UnityEngine;
using Xunit;

public class GamersNetworkTests : SceneTest
{
    /// <summary>
    /// The game refers to these by gamersNetworkID, while each backend uses its own ID. "first" and
    /// "time" match the entries the services hold.
    /// </summary>
    private GamersNetworkAchievement _achievement = new GamersNetworkAchievement { gamersNetworkID = "FirstBridge", openFeintID = "first", the9ID = "first" };
    private GamersNetworkLeaderboard _leaderboard = new GamersNetworkLeaderboard { gamersNetworkID = "BestTime", openFeintID = "time", the9ID = "time" };

    private static OnlineGameService Service(string backend)
    {
        // Any name other than OPEN_FEINT maps to The9 GameZone. DEBUG never reaches this method.
        return backend == "OPEN_FEINT" ? OnlineGameService.OpenFeint : OnlineGameService.The9GameZone;
    }

    /// <summary>
    /// The service knows one achievement, "first", at the player's heldPercent.
    /// </summary>
    private static GamersNetwork Network(string backend, float heldPercent = 0.0f, bool initializeOnAwake = true)
    {
        if (backend != "DEBUG")
        {
            // The service achievement is added before the network wakes, so it is there when the
            // network loads its achievements.
            Service(backend).achievements.Add(new OnlineGameService.Achievement { id = "first", title = "First Bridge", percent = heldPercent });
        }
        return Add<GamersNetwork>(network =>
        {
            network.initializeOnAwake = initializeOnAwake;
            network.useDebugImplementation = backend == "DEBUG";
            // The backend string must match an enum member name exactly, or Enum.Parse throws.
            if (backend != "DEBUG") network.androidGamersNetwork = Enum.Parse<GamersNetwork.AndroidGamersNetworkImplementations>(backend);
            network.OpenFeint_Key = network.the9_Key = "key";
            network.OpenFeint_Secret = network.the9_Secret = "secret";
        });
    }

    [Theory]
    [InlineData("DEBUG")]
    [InlineData("OPEN_FEINT")]
    [InlineData("THE9GAMEZONE")]
    public void RegisteredReportsReachTheBackend(string backend)
    {
        GamersNetwork network = Network(backend);
        network.RegisterAchievement(_achievement);
        network.RegisterLeaderboard(_leaderboard);
        _achievement.Report(60.0f);
        _leaderboard.Report(42);
        // These fields record what the backend accepted, not just what was asked for.
        Assert.Equal(60.0f, _achievement._successfullyReportedPercentValue);
        Assert.Equal(42, _leaderboard._successfullyReportedScore);
        if (backend != "DEBUG")
        {
            Assert.Equal(60.0f, Service(backend).achievements[0].percent);
            // Best scores are kept under the service's leaderboard ID.
            Assert.Equal(42, Service(backend).bestScores["time"]);
        }
    }

    [Theory]
    [InlineData("OPEN_FEINT")]
    [InlineData("THE9GAMEZONE")]
    public void ReportsMadeOfflineAreSentByTheRetryLoopOnceTheServiceCanBeReached(string backend)
    {
        // Offline before sign-in: both reports wait in the queue.
        Application.internetReachability = NetworkReachability.NotReachable;
        GamersNetwork network = Network(backend);
        network.RegisterAchievement(_achievement);
        network.RegisterLeaderboard(_leaderboard);
        _achievement.Report(60.0f);
        _leaderboard.Report(42);
        // 200 frames offline: no sign-in happens, and nothing reaches the service.
        Run(4.0f);
        Assert.False(network.isPlayerAuthenticated);
        Assert.Equal(0.0f, Service(backend).achievements[0].percent);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Within 4 s of coming back online, the retry loop signs in and sends both queued reports.
        Run(4.0f);
        Assert.Equal(60.0f, Service(backend).achievements[0].percent);
        Assert.Equal(42, Service(backend).bestScores["time"]);

        // Offline after sign-in: the report fails and goes back into the queue.
        Application.internetReachability = NetworkReachability.NotReachable;
        // The player is already signed in, but the report fails offline and is queued again.
        _achievement.Report(80.0f);
        Run(4.0f);
        Assert.Equal(60.0f, Service(backend).achievements[0].percent);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Run(4.0f);
        Assert.Equal(80.0f, Service(backend).achievements[0].percent);
        // The local percent also reads 80 once the service has taken it.
        Assert.Equal(80.0f, _achievement.percent);
    }

    [Fact]
    public void AReportBeforeInitializeInitializesAndTheRetryLoopSendsItOnceOnline()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        // With initializeOnAwake off, the report itself starts initialization.
        GamersNetwork network = Network("OPEN_FEINT", initializeOnAwake: false);
        network.RegisterAchievement(_achievement);
        network.RegisterLeaderboard(_leaderboard);
        Run(0.02f);
        _achievement.Report(60.0f);
        _leaderboard.Report(42);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Run(5.0f);
        Assert.Equal(60.0f, OnlineGameService.OpenFeint.achievements[0].percent);
        Assert.Equal(42, OnlineGameService.OpenFeint.bestScores["time"]);
    }

    [Fact]
    public void AFailedAchievementLoadIsRetriedAndThenTheQueuedReportGoesOut()
    {
        // While loading fails, the queued report is held back. It goes out once a later load
        // succeeds.
        OnlineGameService.OpenFeint.loadFails = true;
        GamersNetwork network = Network("OPEN_FEINT");
        network.RegisterAchievement(_achievement);
        _achievement.Report(60.0f);
        Run(4.0f);
        Assert.Equal(0.0f, OnlineGameService.OpenFeint.achievements[0].percent);
        OnlineGameService.OpenFeint.loadFails = false;
        Run(4.0f);
        Assert.Equal(60.0f, OnlineGameService.OpenFeint.achievements[0].percent);
    }

    [Fact]
    public void SettingThePercentQueuesItForTheRetryLoop()
    {
        GamersNetwork network = Network("OPEN_FEINT");
        network.RegisterAchievement(_achievement);
        // Setting percent directly is read back at once, and it is sent by the retry loop, not
        // immediately.
        _achievement.percent = 30.0f;
        Assert.Equal(30.0f, _achievement.percent);
        Run(4.0f);
        Assert.Equal(30.0f, OnlineGameService.OpenFeint.achievements[0].percent);
    }

    [Fact]
    public void LookupsBeforeAnyRegistrationFindNothing()
    {
        // Each Add creates a separate, new network, so nothing is registered in any of them.
        Assert.Empty(Add<GamersNetwork>().GetAchievements());
        Assert.Null(Add<GamersNetwork>().GetAchievementWithGamersNetworkID("FirstBridge"));
        Assert.Null(Add<GamersNetwork>().GetLeaderboardWithGamersNetworkID("BestTime"));
    }

    [Fact]
    public void APercentNotAboveTheHeldOneIsSkipped()
    {
        GamersNetwork network = Network("OPEN_FEINT", 50.0f);
        network.RegisterAchievement(_achievement);
        // The service already holds 50, so 50 and then 30 are not sent. The 70 goes out at once,
        // with no frames in between.
        _achievement.Report(50.0f);
        _achievement.Report(30.0f);
        Assert.Equal(50.0f, OnlineGameService.OpenFeint.achievements[0].percent);
        _achievement.Report(70.0f);
        Assert.Equal(70.0f, OnlineGameService.OpenFeint.achievements[0].percent);
    }

    [Fact]
    public void ResetAchievementsWipesLocalProgressOnlyOnceTheServiceAccepts()
    {
        GamersNetwork network = Network("OPEN_FEINT");
        network.RegisterAchievement(_achievement);
        _achievement.Report(50.0f);
        Application.internetReachability = NetworkReachability.NotReachable;
        // Offline, the reset is refused and the local 50 is kept.
        Assert.Equal(GamersNetworkError.NotAvailable, network.ResetAchievements());
        Assert.Equal(50.0f, _achievement.percent);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.Equal(GamersNetworkError.Success, network.ResetAchievements());
        // After an accepted reset, the local percent is -1 and the service holds 0.
        Assert.Equal(-1.0f, _achievement.percent);
        Assert.Equal(0.0f, OnlineGameService.OpenFeint.achievements[0].percent);
    }

    [Fact]
    public void ALoadedAchievementIsKeptUnderItsServiceIDUntilTheGameRegistersIt()
    {
        GamersNetwork network = Network("OPEN_FEINT", 40.0f);
        // Before registration, the loaded entry is found under the service ID "first" wrapped in §
        // signs.
        GamersNetworkAchievement loaded = network.GetAchievementWithGamersNetworkID("§first§");
        Assert.Equal("First Bridge", loaded.title);
        Assert.Equal(40.0f, loaded.percent);
        network.RegisterAchievement(_achievement);
        // Registering copies the loaded title and percent into the game's object and replaces the
        // placeholder entry.
        Assert.Equal(40.0f, _achievement.percent);
        Assert.Equal(new[] { _achievement }, network.GetAchievements());
    }
}
