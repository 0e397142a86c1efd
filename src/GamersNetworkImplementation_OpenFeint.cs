/*
 * Drives one OnlineGameService for GamersNetwork. The settings given at construction are used to
 * sign in once Initialize stores the callbacks, and CalledEverySecond retries while no sign-in has
 * succeeded. Reports, loading and show calls go to the service under the ID that
 * GetImplementationID picks from the caller's IDs. The outcome comes back as a GamersNetworkError
 * and, for sign-in, reports and loading, through the matching callback as well. Initialize must
 * come first, since those callbacks are read from the set it stores. The The9 GameZone subclass
 * reuses all of it, changing only the service, the settings and which ID field is read and
 * written.
 */
using System.Collections.Generic;
using UnityEngine;

// OpenFeint implementation of GamersNetworkImplementation

public class GamersNetworkImplementation_OpenFeint : IGamersNetworkReporter, IGamersNetworkImplementation
{
  private OnlineGameService _service;
  private GamersNetwork.Callbacks _callbacks;
  /// <summary>
  /// _signedIn only gates the retries. Reports and loads are sent to the service whether it is set
  /// or not.
  /// </summary>
  private bool _signedIn;

  private string _appName;
  private string _id;
  private string _key;
  private string _secret;
  /// <summary>
  /// _store is null for OpenFeint and the9_Appstore for The9 GameZone, and it is passed to SignIn
  /// as is.
  /// </summary>
  private string _store;

  public GamersNetworkImplementation_OpenFeint(GamersNetwork gamersNetwork)
    : this(OnlineGameService.OpenFeint, gamersNetwork.OpenFeint_AppName, gamersNetwork.OpenFeint_ID, gamersNetwork.OpenFeint_Key, gamersNetwork.OpenFeint_Secret, null)
  {
  }

  // the The9 GameZone implementation works the same way, with its own service, settings and IDs
  protected GamersNetworkImplementation_OpenFeint(OnlineGameService service, string appName, string id, string key, string secret, string store)
  {
    _service = service;
    _appName = appName;
    _id = id;
    _key = key;
    _secret = secret;
    _store = store;
  }

  // general
  public GamersNetworkError Initialize(GamersNetwork.Callbacks callbacks)
  {
    _callbacks = callbacks;
    Debug.Log(GetType().Name + ".Initialize()");
    // Success is returned even if this first sign-in is refused. playerAuthenticated then fires
    // later, from the first CalledEverySecond whose sign-in succeeds.
    _SignIn();
    return GamersNetworkError.Success;
  }

  // a sign-in refused while offline is tried again every second
  public void CalledEverySecond()
  {
    if (!_signedIn)
      _SignIn();
  }

  private void _SignIn()
  {
    _signedIn = _service.SignIn(_appName, _id, _key, _secret, _store);
    // After a successful sign-in no retry happens, so this callback fires once per Initialize.
    if (_signedIn)
      _callbacks.playerAuthenticated();
  }

  public GamersNetworkError ReportAchievement(GamersNetworkAchievement achievement, float percent)    // percent [<0.0f, 100.0f>]
  {
    // Callbacks are keyed by gamersNetworkID while the service gets the backend's own ID: in the
    // example, FirstBridge goes to the callbacks and first_bridge to the service.
    if (!_service.ReportAchievement(GetImplementationID(achievement), percent))
    {
      _callbacks.reportAchievementFailed(achievement.gamersNetworkID);
      return GamersNetworkError.NotAvailable;
    }
    _callbacks.reportAchievementSuccess(achievement.gamersNetworkID);
    return GamersNetworkError.Success;
  }

  public GamersNetworkError ReportLeaderboardScore(GamersNetworkLeaderboard leaderboard, long score)
  {
    if (!_service.ReportScore(GetImplementationID(leaderboard), score))
    {
      _callbacks.reportLeaderboardFailed(leaderboard.gamersNetworkID);
      return GamersNetworkError.NotAvailable;
    }
    _callbacks.reportLeaderboardSuccess(leaderboard.gamersNetworkID);
    return GamersNetworkError.Success;
  }

  public virtual string GetImplementationID(GamersNetworkImplementationIDs implementationIDs)
  {
    return implementationIDs.openFeintID;
  }

  protected virtual void _SetImplementationID(GamersNetworkImplementationIDs implementationIDs, string implementationID)
  {
    implementationIDs.openFeintID = implementationID;
  }

  public GamersNetworkError LoadAchievements()
  {
    List<OnlineGameService.Achievement> loaded = _service.LoadAchievements();
    // A null list means failure. An empty list still counts as success and hands an empty list to
    // the callback.
    if (loaded == null)
    {
      _callbacks.achievementsLoadingFailed();
      return GamersNetworkError.NotAvailable;
    }

    List<GamersNetworkAchievement> achievements = new List<GamersNetworkAchievement>();
    foreach (OnlineGameService.Achievement loadedAchievement in loaded)
    {
      // Each loaded entry becomes a new achievement carrying only the backend's ID, the title and
      // the percent, with gamersNetworkID left unset.
      GamersNetworkAchievement achievement = new GamersNetworkAchievement();
      _SetImplementationID(achievement, loadedAchievement.id);
      achievement.title = loadedAchievement.title;
      achievement._successfullyReportedPercentValue = loadedAchievement.percent;
      achievements.Add(achievement);
    }
    _callbacks.achievementsLoadingSuccess(achievements);
    return GamersNetworkError.Success;
  }

  /// <summary>
  /// Reset and the show calls fire no callback and report only through the returned error.
  /// </summary>
  public GamersNetworkError ResetAchievements()
  {
    return _service.ResetAchievements() ? GamersNetworkError.Success : GamersNetworkError.NotAvailable;
  }

  public GamersNetworkError ShowAchievements()
  {
    return _service.ShowAchievements() ? GamersNetworkError.Success : GamersNetworkError.NotAvailable;
  }

  public GamersNetworkError ShowLeaderboard(GamersNetworkLeaderboard leaderboard)
  {
    // A null leaderboard sends a null ID to the service instead of throwing.
    return _service.ShowLeaderboard(leaderboard != null ? GetImplementationID(leaderboard) : null) ? GamersNetworkError.Success : GamersNetworkError.NotAvailable;
  }
}
