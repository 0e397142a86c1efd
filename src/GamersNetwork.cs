/*
 * Keeps registries of leaderboards and achievements keyed by gamersNetworkID, picks one backend
 * implementation, and routes reports, UI calls and achievement loads to it. A report is sent only
 * when the system is initialized and the player is authenticated, and for achievements only after
 * a completed load; otherwise the value is queued on the item. Once initialized and after Start, a
 * coroutine ticks every second. On every third tick it resends queued values while the device
 * reports reachability. Backend results come back through the Callbacks delegates, which move each
 * item's value between its queued, in-flight and confirmed fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// <summary>
// GamersNetwork - replacement for Apple's GameKit, Google's Play Games and other similar systems.
//
// USAGE
// - add GamersNetwork.cs to your project
// - add GamersNetwork component to your scene
// - set up leaderboards & achievements from Inspector
// 
// - GamersNetwork.Instance.RegisterAchievement(achievement)
// - GamersNetwork.Instance.RegisterLeaderboard(leaderboard)
// - achievement.Report(percent)
// - leaderboard.Report(score)
// 
// - GamersNetwork.Instance.ShowAchievements()
// - GamersNetwork.Instance.ShowLeaderboard(leaderboard) - or with no leaderboard if you want to show selection
// 
// </summary>

[AddComponentMenu("TordeRel/GamersNetwork")]
public class GamersNetwork : SingletonMonoBehaviour<GamersNetwork>, IGamersNetworkReporter
{
  /// <summary>
  /// Gates only the informational Debug.Log calls; warnings and errors are logged whatever its
  /// value.
  /// </summary>
  public bool logMessages = true;

  /// <summary>
  /// Chooses which backend GetImplementation creates when useDebugImplementation is off; the
  /// running platform is not checked.
  /// </summary>
  public enum AndroidGamersNetworkImplementations
  {
    OPEN_FEINT,
    THE9GAMEZONE
  }
  public AndroidGamersNetworkImplementations androidGamersNetwork;

  public bool useDebugImplementation; // forces debug (mock up) implementation on any platform
  /// <summary>
  /// When set, initialization, registration, leaderboard reporting and the retry loop are skipped,
  /// and _IsSystemAvailable returns false, so achievement, reset and UI calls return NotAvailable.
  /// </summary>
  public bool disabled;
  public bool initializeOnAwake;

  /// <summary>
  /// Not read in this class; GetImplementation passes this component to the OpenFeint and The9
  /// backends.
  /// </summary>
  public string OpenFeint_AppName;
  public string OpenFeint_Key;
  public string OpenFeint_Secret;
  public string OpenFeint_ID;

  public string the9_AppName;
  public string the9_ID;
  public string the9_Key;
  public string the9_Secret;
  public string the9_Appstore;

  private bool _isInitialized;
  /// <summary>
  /// Latched when an initialization attempt returns NotAvailable, so _IsSystemAvailable stops
  /// retrying initialization.
  /// </summary>
  private bool _noSystemAvailable;
  /// <summary>
  /// Achievement sends stay queued until a load succeeds, because the skip check in
  /// ReportAchievement compares against the loaded confirmed percent.
  /// </summary>
  private bool _achievementsLoaded;
  /// <summary>
  /// Ends the retry loop at its next wake-up.
  /// </summary>
  private bool _isDestroying;
  private bool _coroutineStarted;
  /// <summary>
  /// Lets Initialize start the loop itself when it runs after Start; before Start, Start does it.
  /// </summary>
  private bool _startCalledAlready;

  private IGamersNetworkImplementation _implementation;
  /// <summary>
  /// Keyed by gamersNetworkID; achievements loaded from the backend without a registered match are
  /// added under keys built from their implementation ID.
  /// </summary>
  private Dictionary<string, GamersNetworkLeaderboard> _leaderboards;
  private Dictionary<string, GamersNetworkAchievement> _achievements;

  /// <summary>
  /// Raised only on the first authentication callback.
  /// </summary>
  public Action OnPlayerAuthenticated;

  /// <summary>
  /// Delegates the implementation invokes; the string arguments are gamersNetworkIDs, looked up
  /// again in the dictionaries.
  /// </summary>
  public class Callbacks
  {
    public Action playerAuthenticated;
    public Action<string> reportLeaderboardSuccess;
    public Action<string> reportLeaderboardFailed;
    public Action<string> reportAchievementSuccess;
    public Action<string> reportAchievementFailed;
    public Action<List<GamersNetworkAchievement>> achievementsLoadingSuccess;
    public Action achievementsLoadingFailed;
  }
  /// <summary>
  /// Rebuilt on every _Initialize attempt that finds an implementation, and cleared on destroy.
  /// </summary>
  protected Callbacks _callbacks;

  /// <summary>
  /// Set only by the authentication callback and never cleared.
  /// </summary>
  private bool _isPlayerAuthenticated;

  //----------------------------------------------------------------------------------------------------------------

  protected override void Awake()
  {
    base.Awake();

    // Starts only the initialization here; the loop waits for Start because _startCalledAlready is
    // still false.
    if (initializeOnAwake)
      Initialize();
  }

  private void Start()
  {
    // Initialization already ran (from Awake or an earlier call), so the loop starts now;
    // otherwise a later Initialize starts it.
    if (_isInitialized)
      _StartCheckerCoroutine();

    _startCalledAlready = true;
  }

  private void _StartCheckerCoroutine()
  {
    if (!disabled && !_coroutineStarted)
    {
      StartCoroutine(_CheckEverySecond());
      _coroutineStarted = true;
    }
  }

  public void Initialize()
  {
    if (!disabled)
    {
      // The error result is dropped, and the loop is started even if this attempt failed; a failed
      // attempt leaves _isInitialized false, so _IsSystemAvailable retries later unless the result
      // was NotAvailable.
      _Initialize();
      if (_startCalledAlready)
      {
        _StartCheckerCoroutine();
      }
    }
  }

  protected override void OnDestroy()
  {
    _implementation = null;
    _leaderboards = null;
    _achievements = null;
    _callbacks = null;

    // The loop checks this flag only after each one-second wait, so it stops on its next wake-up.
    _isDestroying = true;
    base.OnDestroy();
  }

  private IEnumerator _CheckEverySecond()
  {
    int count = 0;
    while (!_isDestroying)
    {
      yield return new WaitForSeconds(1.0f);

      // count starts at 0 and grows after each wait, so resends run after the 1st, 4th, 7th…
      // second, and only when reachability is not NotReachable.
      if (count % 3 == 0)
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
          _ReportWaitingAchievements();
          _ReportWaitingLeaderboards();
        }

      // The backend tick runs every second, whatever the reachability.
      if (_implementation != null)
        _implementation.CalledEverySecond();

      count++;
    }
  }

  // resends achievements not yet reported due to offline status
  private void _ReportWaitingAchievements()
  {
    // Sending waits for the achievement load, so a failed load is tried again first.
    if (isPlayerAuthenticated && !_achievementsLoaded)
      _implementation.LoadAchievements();

    foreach (var pair in _achievements)
    {
      float percent = pair.Value._reportPercentValueLater;
      // Taken off the queue first, so the report compares it with the sent or confirmed percent
      // rather than with itself.
      pair.Value._reportPercentValueLater = -1.0f;
      // A negative value means nothing was queued; ReportAchievement either sends this value or
      // queues it again.
      if (percent >= 0.0f)
        ReportAchievement(pair.Value, percent);
    }
  }

  // resends leaderboards not yet reported due to offline status
  private void _ReportWaitingLeaderboards()
  {
    foreach (var pair in _leaderboards)
    {
      // -1 marks an empty slot, so a queued score of 0 is still resent; ReportLeaderboardScore
      // clears the slot when it sends and leaves it set when it postpones again.
      if (pair.Value._reportScoreLater >= 0)
        ReportLeaderboardScore(pair.Value, pair.Value._reportScoreLater);
    }
  }

  public bool IsInitialized()
  {
    return _isInitialized;
  }

  ////////////////////////////
  // initialization 
  ////////////////////////////

  private GamersNetworkError _Initialize()
  {
    if (disabled)
      return GamersNetworkError.Success;

    // Repeated calls after a success do nothing, so a second backend is never created.
    if (_isInitialized)
      return GamersNetworkError.Success;

    // re-initialize dictionaries (safety measurement to prevent deserialization problems)
    _ValidateDictionaries();

    // A new implementation object is created on each attempt until one succeeds.
    _implementation = GetImplementation();

    if (_implementation == null)
    {
      Debug.LogWarning("No GamersNetwork implementation");
      return GamersNetworkError.UnsupportedPlatform;
    }

    // set native callbacks
    _SetCallbacks();

    // Callbacks must be set before this call, because a backend can fire them from inside
    // Initialize; the debug one authenticates and reports a finished achievement load here, before
    // _isInitialized is set.
    var error = _implementation.Initialize(_callbacks);

    if (error == GamersNetworkError.Success)
    {
      _isInitialized = true;
    }

    // Only NotAvailable latches; any other error leaves both flags false, so the next availability
    // check tries again.
    if (error == GamersNetworkError.NotAvailable)
    {
      _noSystemAvailable = true;
    }
    return error;
  }

  private void _ValidateDictionaries()
  {
    // Created lazily, because registration and lookups can run before initialization.
    if (_leaderboards == null)
      _leaderboards = new Dictionary<string, GamersNetworkLeaderboard>();

    if (_achievements == null)
      _achievements = new Dictionary<string, GamersNetworkAchievement>();
  }

  private void _SetCallbacks()
  {
    _callbacks = new Callbacks();
    _callbacks.playerAuthenticated = _OnPlayerAuthenticated;
    _callbacks.reportLeaderboardSuccess = _OnReportLeaderboardSuccess;
    _callbacks.reportLeaderboardFailed = _OnReportLeaderboardFailed;
    _callbacks.reportAchievementSuccess = _OnReportAchievementSuccess;
    _callbacks.reportAchievementFailed = _OnReportAchievementFailed;
    _callbacks.achievementsLoadingFailed = _OnAchievementsLoadingFailed;
    _callbacks.achievementsLoadingSuccess = _OnAchievementsLoadingSuccess;
  }

  private IGamersNetworkImplementation GetImplementation()
  {
    IGamersNetworkImplementation implementation = null;
    // The debug flag takes precedence over the enum; if nothing matches, null is returned and
    // _Initialize reports UnsupportedPlatform.
    if (useDebugImplementation)
      implementation = new GamersNetworkImplementation_Debug();
    else if (androidGamersNetwork == AndroidGamersNetworkImplementations.OPEN_FEINT)
      implementation = new GamersNetworkImplementation_OpenFeint(this);
    else if (androidGamersNetwork == AndroidGamersNetworkImplementations.THE9GAMEZONE)
      implementation = new GamersNetworkImplementation_The9GameZone(this);
    return implementation;
  }

  ////////////////////////////
  // reporting
  ////////////////////////////

  public GamersNetworkError ReportLeaderboardScore(GamersNetworkLeaderboard leaderboard, long score)
  {
    if (disabled)
      return GamersNetworkError.NotAvailable;

    // Logged before the availability checks, so calls that are later refused are logged too.
    if (logMessages)
      Debug.Log(string.Format("GamersNetwork: ReportLeaderboardScore {0} at {1}", leaderboard.gamersNetworkID, score));

    // This check can itself trigger an initialization attempt.
    if (!_IsSystemAvailable())
      return GamersNetworkError.NotAvailable;

    if (_implementation == null)
      return GamersNetworkError.UnsupportedPlatform;

    if (_CanReportNow())
    {
      // Clears the queue and records the score as in flight, so the success callback can confirm
      // it and the failure callback can queue it again.
      leaderboard._reportScoreLater = -1;
      leaderboard._currentlyReportingScore = score;
      return _implementation.ReportLeaderboardScore(leaderboard, score);
    }

    // Replaces any earlier queued score, even a higher one, and still returns Success.
    leaderboard._reportScoreLater = score;
    return GamersNetworkError.Success;
  }

  private void _CheckIsRegisteredLeaderboard(GamersNetworkLeaderboard leaderboard)                // debug only !
  {
    if (_leaderboards == null || !_leaderboards.ContainsValue(leaderboard))
    {
      Debug.LogError("GamersNetwork: unregistered leaderboard " + leaderboard.gamersNetworkID);
    }
  }

  private void _CheckIsRegisteredAchievement(GamersNetworkAchievement achievement)                // debug only !
  {
    if (_achievements == null || !_achievements.ContainsValue(achievement))
    {
      Debug.LogError("GamersNetwork: unregistered achievement " + achievement.gamersNetworkID);
    }
  }

  // offline capable
  // can be called any time after GamersNetwork's Start()
  public void RegisterAchievement(GamersNetworkAchievement achievement)
  {
    if (disabled)
      return;

    _ValidateDictionaries();
    string gamersNetworkID = achievement.gamersNetworkID;
    GamersNetworkAchievement registeredAchievement;
    // The first registration under an ID wins; a duplicate is warned about and ignored.
    if (_achievements.TryGetValue(gamersNetworkID, out registeredAchievement))
    {
      Debug.LogWarning("Achievement registered twice: " + gamersNetworkID);
      return;
    }

    // copy reporting data if this achievement was already registered with other gamersNetworkID
    if (_implementation != null)
    {
      // Looks for an entry with the same backend ID, for example one loaded under "§ACH1§";
      // registering "win" with implementation ID ACH1 takes its confirmed percent, removes
      // "§ACH1§" and adds "win", so each backend achievement has one entry.
      registeredAchievement = GetAchievementWithImplementationID(_implementation.GetImplementationID(achievement));
      if (registeredAchievement != null)
      {
        achievement._successfullyReportedPercentValue = registeredAchievement._successfullyReportedPercentValue;

        // delete previously registered with another gamersNetworkID, so _achievements dictionary stays valid
        _achievements.Remove(registeredAchievement.gamersNetworkID);
      }
    }

    // store it in dictionary
    _achievements.Add(gamersNetworkID, achievement);
  }

  // create achievement from load achievements
  private void _RegisterAchievementWithImplementationID(GamersNetworkAchievement achievement)
  {
    // Adds a loaded achievement that has no registered counterpart; otherwise it only copies the
    // confirmed percent onto the existing entry.
    var implementationID = _implementation.GetImplementationID(achievement);
    var registeredAchievement = GetAchievementWithImplementationID(implementationID);
    if (registeredAchievement == null)
    {
      // The implementation ID "ACH1" becomes the key "§ACH1§"; RegisterAchievement removes this
      // entry later if a registered achievement maps to the same ID.
      achievement.gamersNetworkID = string.Format("§{0}§", implementationID);
      _achievements.Add(achievement.gamersNetworkID, achievement);
      return;
    }

    registeredAchievement._successfullyReportedPercentValue = achievement._successfullyReportedPercentValue;
  }

  // returns all the registered achievements
  public GamersNetworkAchievement[] GetAchievements()
  {
    // Returns null rather than an empty array when disabled.
    if (disabled)
      return null;

    _ValidateDictionaries();
    // Returns a snapshot; changing the array does not change the registry.
    GamersNetworkAchievement[] achievements = new GamersNetworkAchievement[_achievements.Count];
    _achievements.Values.CopyTo(achievements, 0);
    return achievements;
  }

  // offline capable
  // can be called any time after GamersNetwork's Start()
  public void RegisterLeaderboard(GamersNetworkLeaderboard leaderboard)
  {
    // Unlike achievements, leaderboards are not merged by implementation ID.
    if (disabled)
      return;

    _ValidateDictionaries();
    string gamersNetworkID = leaderboard.gamersNetworkID;
    GamersNetworkLeaderboard registeredLeaderboard;
    if (_leaderboards.TryGetValue(gamersNetworkID, out registeredLeaderboard))
    {
      Debug.LogWarning("Leaderboard registered twice: " + gamersNetworkID);
      return;
    }

    _leaderboards.Add(gamersNetworkID, leaderboard);
  }

  public GamersNetworkError ReportAchievement(GamersNetworkAchievement achievement, float percent)
  {
    // The P format multiplies by 100, so dividing first makes a report of 50 print as 50%.
    if (logMessages)
      Debug.Log(string.Format("GamersNetwork: ReportAchievement {0} at {1:P}", achievement.gamersNetworkID, percent / 100.0f));

    // Covers the disabled case as well, because _IsSystemAvailable returns false then.
    if (!_IsSystemAvailable())
      return GamersNetworkError.NotAvailable;

    if (_implementation == null)
      return GamersNetworkError.NotAvailable;

    // Example: with a confirmed 50, reporting 50 is skipped and 75 is sent. A skipped value also
    // returns Success, and a postponed one replaces any value already queued.
    if (_CanReportNow() && _achievementsLoaded)
    {
      // we don't want to send the same values twice or more times, as it can result in error
      // (e.g. under The9 SDK might return 19200 :) )
      if (percent > achievement.percent)
      {
        // Marks the value as in flight for the result callbacks.
        achievement._currentlyReportingPercentValue = percent;
        achievement._reportPercentValueLater = -1.0f;
        return _implementation.ReportAchievement(achievement, percent);
      }
      else if (logMessages)
        Debug.Log(string.Format("GamersNetwork: skipped because achievement {0} is already at {1:P}", achievement.gamersNetworkID, achievement.percent / 100.0f));
    }
    else
      achievement._reportPercentValueLater = percent;

    return GamersNetworkError.Success; // yes, this is a success because we created a request to report and we don't know a better result as the request is postponed and not actually executed now
  }

  // resets all the achievements registered with the actual GamersNetworkID(s) set
  public GamersNetworkError ResetAchievements()
  {
    if (logMessages)
      Debug.Log("GamersNetwork: ResetAchievements()");

    if (!_IsSystemAvailable())
      return GamersNetworkError.NotAvailable;

    if (_implementation == null)
      return GamersNetworkError.NotAvailable;

    // Local progress is cleared only when the backend reset succeeds.
    var error = _implementation.ResetAchievements();

    if (error == GamersNetworkError.Success)
    {
      foreach (var pair in _achievements)
      {
        // Clears queued, in-flight and confirmed values on every entry, including ones added from
        // a backend load.
        pair.Value._Reset();
      }
    }

    return error;
  }

  private bool _IsSystemAvailable()
  {
    if (disabled)
      return false;

    // Once initialized, the check stays true; authentication is checked separately by
    // _CanReportNow.
    if (_isInitialized)
      return true;

    if (_noSystemAvailable)
      return false;

    // After this, _noSystemAvailable is true only if init returned NotAvailable. Initialize also
    // starts the retry loop when Start has already run.
    Initialize();    // initialization can set that the system is not available
    // Initialize does nothing when disabled, so this returns true only when the system is not
    // marked unavailable.
    return !_noSystemAvailable;
  }

  private bool _CanReportNow()
  {
    // Returns false before initialization or authentication; callers then queue the value instead
    // of sending it.
    if (_isInitialized)
    {
      if (!isPlayerAuthenticated)
      {
        if (logMessages)
          Debug.Log("GamersNetwork: player not authenticated, postponing report");
        return false;
      }
      return true;
    }
    return false;
  }

  ////////////////////////////
  // retrieving
  ////////////////////////////

  public bool isPlayerAuthenticated
  {
    get
    {
      return _isPlayerAuthenticated;
    }
  }

  public GamersNetworkLeaderboard GetLeaderboardWithGamersNetworkID(string gamersNetworkID)
  {
    _ValidateDictionaries();
    GamersNetworkLeaderboard leaderboard;
    // An unknown ID logs an error and returns null; the result callbacks rely on this null to skip
    // their update.
    if (!_leaderboards.TryGetValue(gamersNetworkID, out leaderboard))
      Debug.LogError("GamersNetwork: Unknown leaderboard with ID: " + gamersNetworkID);
    return leaderboard;
  }

  public GamersNetworkAchievement GetAchievementWithGamersNetworkID(string gamersNetworkID)
  {
    _ValidateDictionaries();
    GamersNetworkAchievement achievement;
    if (!_achievements.TryGetValue(gamersNetworkID, out achievement))
      Debug.LogError("GamersNetwork: Unknown achievement with ID: " + gamersNetworkID);
    return achievement;
  }

  public GamersNetworkLeaderboard GetLeaderboardWithImplementationID(string implementationID)
  {
    if (_leaderboards == null || _leaderboards.Count == 0)
      return null;

    // Linear scan that asks the implementation for each entry's backend ID, returning the first
    // match; with a non-empty registry it needs _implementation to be set.
    return (from kvp in _leaderboards where (_implementation.GetImplementationID(kvp.Value) == implementationID) select kvp.Value).FirstOrDefault();
  }

  public GamersNetworkAchievement GetAchievementWithImplementationID(string implementationID)
  {
    if (_achievements == null || _achievements.Count == 0)
      return null;

    // Same scan as for leaderboards. The registration path guards it with a null check on
    // _implementation; the load-success path calls it with the backend in place.
    return (from kvp in _achievements where (_implementation.GetImplementationID(kvp.Value) == implementationID) select kvp.Value).FirstOrDefault();
  }

  ////////////////////////////
  // UI
  ////////////////////////////

  public GamersNetworkError ShowAchievements()
  {
    if (logMessages)
      Debug.Log("GamersNetwork: ShowAchievements()");

    if (!_IsSystemAvailable())
      return GamersNetworkError.NotAvailable;

    if (_implementation == null)
      return GamersNetworkError.NotAvailable;

    return _implementation.ShowAchievements();
  }

  public GamersNetworkError ShowLeaderboard(GamersNetworkLeaderboard leaderboard = null)    // show selection if leaderboard is null
  {
    if (logMessages)
      Debug.Log("GamersNetwork: ShowLeaderboard( " + (leaderboard != null ? leaderboard.gamersNetworkID : null) + " ) ");

    if (!_IsSystemAvailable())
      return GamersNetworkError.NotAvailable;

    if (_implementation == null)
      return GamersNetworkError.NotAvailable;

    // Passes a null leaderboard through, which the backend treats as a request for the selection
    // screen.
    return _implementation.ShowLeaderboard(leaderboard);
  }

  ////////////////////////////
  // handle callbacks
  ////////////////////////////

  private void _OnPlayerAuthenticated()
  {
    if (logMessages)
      Debug.Log("GamersNetwork: PlayerAuthenticated");

    // Repeated authentication callbacks are ignored, so the load and the event happen once.
    if (!_isPlayerAuthenticated)
    {
      _isPlayerAuthenticated = true;
      // Starts the achievement load; achievement sends wait for its success callback.
      _implementation.LoadAchievements();

      if (OnPlayerAuthenticated != null)
        OnPlayerAuthenticated();
    }
  }
  private void _OnReportLeaderboardFailed(string leaderboardID)
  {
    GamersNetworkLeaderboard leaderboard = GetLeaderboardWithGamersNetworkID(leaderboardID);
    if (leaderboard != null)
    {
      Debug.LogWarning("GamersNetwork: ReportLeaderboardFailed: " + leaderboard.gamersNetworkID);
      // Example: in-flight 1200 becomes queued 1200 and the in-flight slot becomes -1, so the loop
      // sends it again within three seconds.
      leaderboard._reportScoreLater = leaderboard._currentlyReportingScore;
      leaderboard._currentlyReportingScore = -1;
    }
  }
  private void _OnReportLeaderboardSuccess(string leaderboardID)
  {
    GamersNetworkLeaderboard leaderboard = GetLeaderboardWithGamersNetworkID(leaderboardID);
    if (leaderboard != null)
    {
      if (logMessages)
        Debug.Log("GamersNetwork: ReportLeaderboardSuccess: " + leaderboard.gamersNetworkID);
      // The in-flight score becomes the confirmed one.
      leaderboard._successfullyReportedScore = leaderboard._currentlyReportingScore;
      leaderboard._currentlyReportingScore = -1;
    }
  }
  private void _OnReportAchievementFailed(string achievementID)
  {
    GamersNetworkAchievement achievement = GetAchievementWithGamersNetworkID(achievementID);
    if (achievement != null)
    {
      Debug.LogWarning("GamersNetwork: ReportAchievementFailed: " + achievement.gamersNetworkID);
      // After this, the next pass clears the queue before reporting, so the requeued value is
      // compared with the confirmed percent and sent again if it is higher.
      achievement._reportPercentValueLater = achievement._currentlyReportingPercentValue;
      achievement._currentlyReportingPercentValue = -1.0f;
    }
  }
  private void _OnReportAchievementSuccess(string achievementID)
  {
    GamersNetworkAchievement achievement = GetAchievementWithGamersNetworkID(achievementID);
    if (achievement != null)
    {
      if (logMessages)
        Debug.Log("GamersNetwork: ReportAchievementSuccess: " + achievement.gamersNetworkID);

      // The in-flight value becomes the confirmed one, which the percent getter falls back to.
      achievement._successfullyReportedPercentValue = achievement._currentlyReportingPercentValue;
      achievement._currentlyReportingPercentValue = -1.0f;
      achievement._reportPercentValueLater = -1.0f;
    }
  }
  private void _OnAchievementsLoadingFailed()
  {
    Debug.LogError("GamersNetwork: Failed to load achievements");
    // Sends stay queued while this is false. The retry loop loads again until a load succeeds.
    _achievementsLoaded = false;
  }
  private void _OnAchievementsLoadingSuccess(List<GamersNetworkAchievement> achievements)
  {
    foreach (var achievement in achievements)
    {
      var implementationID = _implementation.GetImplementationID(achievement);
      // Loaded entries are matched to registered ones by backend ID, not by gamersNetworkID.
      var registeredAchievement = GetAchievementWithImplementationID(implementationID);

      if (logMessages)
        Debug.Log("Achievement loaded: " + implementationID + " title: " + achievement.title + " percent: " + achievement._successfullyReportedPercentValue);

      // if achievement is hidden, it won't do much harm overwrite it
      // BUT WE MUST SAVE THE PERCENT OF THE EXISTING ONE so user is not punished for new achievement being registered

      if (registeredAchievement != null)
      {
        // Only the confirmed percent and the title are overwritten; queued and in-flight values
        // remain, and the percent getter still prefers them.
        registeredAchievement._successfullyReportedPercentValue = achievement._successfullyReportedPercentValue;
        registeredAchievement.title = achievement.title;
      }
      else
        _RegisterAchievementWithImplementationID(achievement);   // keep loaded achievement registered
    }

    // Set after the whole list is processed, which opens the achievement send path.
    _achievementsLoaded = true;
  }
}
