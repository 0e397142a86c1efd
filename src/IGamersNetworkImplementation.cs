/// <summary>
/// Takes achievement progress and leaderboard scores.
/// </summary>
public interface IGamersNetworkReporter
{
  GamersNetworkError ReportAchievement(GamersNetworkAchievement achievement, float percent);    // percent [<0.0f, 100.0f>]
  GamersNetworkError ReportLeaderboardScore(GamersNetworkLeaderboard leaderboard, long score);
}

/// <summary>
/// A backend of GamersNetwork: it drives one service and answers through the Callbacks that
/// Initialize gets.
/// </summary>
public interface IGamersNetworkImplementation : IGamersNetworkReporter
{
  GamersNetworkError Initialize(GamersNetwork.Callbacks callbacks);
  string GetImplementationID(GamersNetworkImplementationIDs implementationIDs);
  GamersNetworkError LoadAchievements();
  GamersNetworkError ResetAchievements();
  GamersNetworkError ShowAchievements();
  GamersNetworkError ShowLeaderboard(GamersNetworkLeaderboard leaderboard);
  void CalledEverySecond();
}
