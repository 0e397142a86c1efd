using UnityEngine;

// syncronizable purposes :)
public interface IMemberName
{
  string MemberName { set; }
}

/// <summary>
/// Represents an achievement.
/// </summary>
[System.Serializable]
public class GamersNetworkAchievement : GamersNetworkImplementationIDs, IMemberName
{
  /// <summary>
  /// -1 means "none" for all three. The retry loop and the percent getter treat only values &gt;= 0
  /// as set.
  /// </summary>
  internal float _reportPercentValueLater = -1.0f;
  internal float _currentlyReportingPercentValue = -1.0f;       // used to distinguish if the currently reporting value was successfull or not
  internal float _successfullyReportedPercentValue = -1.0f;     // internal, so other systems don't see it as something they want to configure (like gamersNetworkID) - filled up when registering for already registered one or when achievements are loaded from backend

  /// <summary>
  /// Lets other code set the lookup key from a member name.
  /// </summary>
  string IMemberName.MemberName
  {
    set
    {
      gamersNetworkID = value;
    }
  }
  
  internal void _Reset()
  {
    _reportPercentValueLater = -1.0f;
    _currentlyReportingPercentValue = -1.0f;
    _successfullyReportedPercentValue = -1.0f;
  }

  /// <summary>
  ///  How much of the achievement does this user have completed? (0-100) Prefers the value waiting to be reported, then the one currently being reported, then the one confirmed by the backend
  /// Setting it queues the value for the retry loop to report.
  /// </summary>
  public float percent
  {
    get
    {
      if (_reportPercentValueLater >= 0)
        return _reportPercentValueLater;
      if (_currentlyReportingPercentValue >= 0)
        return _currentlyReportingPercentValue;

      return _successfullyReportedPercentValue;
    }
    set
    {
      _reportPercentValueLater = value;
    }
  }

  /// <summary>
  /// Reports the progress of the achievement (complete by default).
  /// </summary>  
  public virtual void Report(float percent = 100.0f)
  {
    GamersNetwork.Instance.ReportAchievement(this, percent);
  }

  /// <summary>
  /// The title of this achievement, or null if it hasn't been loaded.
  /// </summary>
  public string title
  {
    get;
    internal set;
  }
}
