/// <summary>
/// Represents a leaderboard.
/// </summary>
[System.Serializable]
public class GamersNetworkLeaderboard : GamersNetworkImplementationIDs, IMemberName
{
  internal long _reportScoreLater = -1;
  internal long _currentlyReportingScore = -1;              // used to distinguish if the currently reporting value was successfull or not
  internal long _successfullyReportedScore = -1;            // internal, so other systems don't see it as something they want to configure (like gamersNetworkID)

  string IMemberName.MemberName
  {
    set
    {
      gamersNetworkID = value;
    }
  }

  /// <summary>
  /// Reports the score.
  /// </summary>
  public void Report(long score)
  {
    GamersNetwork.Instance.ReportLeaderboardScore(this, score);
  }
}
