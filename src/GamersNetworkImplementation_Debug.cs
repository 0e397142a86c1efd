/*
 * Mock backend that answers everything synchronously. Initialize authenticates and delivers an
 * empty achievement list through the callbacks. Report calls fire their success callbacks with the
 * item's gamersNetworkID before they return. Every other operation returns Success without doing
 * anything.
 */
using System.Collections.Generic;
using UnityEngine;

// Debug implementation of GamersNetworkImplementation

public class GamersNetworkImplementation_Debug : IGamersNetworkReporter, IGamersNetworkImplementation
{
  private GamersNetwork.Callbacks _callbacks;

  // general
  public GamersNetworkError Initialize(GamersNetwork.Callbacks callbacks)
  {
    // Stored so the report methods can fire their success callbacks.
    _callbacks = callbacks;

    Debug.Log("GamersNetworkImplementation_Debug.Initialize()");
    // Fires inside GamersNetwork._Initialize, before it marks itself initialized.
    callbacks.playerAuthenticated();

    List<GamersNetworkAchievement> achievements = new List<GamersNetworkAchievement>();

    callbacks.achievementsLoadingSuccess(achievements);

    return GamersNetworkError.Success;
  }

  public GamersNetworkError ReportAchievement(GamersNetworkAchievement achievement, float percent)    // percent [<0.0f, 100.0f>]
  {
    // The success callback fires before this returns, so the value is already confirmed when
    // ReportAchievement returns.
    _callbacks.reportAchievementSuccess(achievement.gamersNetworkID);
    return GamersNetworkError.Success;
  }

  public GamersNetworkError ReportLeaderboardScore(GamersNetworkLeaderboard leaderboard, long score)
  {
    _callbacks.reportLeaderboardSuccess(leaderboard.gamersNetworkID);
    return GamersNetworkError.Success;
  }

  public bool IsPlayerAuthenticated()
  {
    return true;
  }

  public string GetImplementationID(GamersNetworkImplementationIDs implementationIDs)
  {
    // Uses the gamersNetworkID itself as the backend ID, so lookups by implementation ID match
    // registered keys directly.
    return implementationIDs.gamersNetworkID;
  }

  public GamersNetworkError LoadAchievements()
  {
    return GamersNetworkError.Success;
  }

  public GamersNetworkError ResetAchievements()
  {
    return GamersNetworkError.Success;
  }

  public GamersNetworkError ShowAchievements()
  {
    return GamersNetworkError.Success;
  }

  public GamersNetworkError ShowLeaderboard(GamersNetworkLeaderboard leaderboard)
  {
    return GamersNetworkError.Success;
  }

  public void DeInitialize()
  {
    
  }

  public void CalledEverySecond()
  {
    
  }
}
