using UnityEngine;

/// <summary>
/// Per-service IDs. gamersNetworkID is a property, so Unity does not serialize it. It is set at
/// runtime through IMemberName or registration.
/// </summary>
[System.Serializable]
public class GamersNetworkImplementationIDs
{
  public string gameCenterID;
  public string openFeintID;
  public string the9ID;

  // achievements loaded from the backend that are not registered yet are stored under a gamersNetworkID derived from their implementation ID
  public string gamersNetworkID { get; set; }
}

public static class ArrayListExtensions
{
  /// <summary>
  /// Each element is cast to T, so a mismatched element throws InvalidCastException.
  /// </summary>
  public static System.Collections.Generic.List<T> ToList<T>(this System.Collections.ArrayList arrayList)
  {
    var list = new System.Collections.Generic.List<T>(arrayList.Count);
    foreach (T element in arrayList)
    {
      list.Add(element);
    }
    return list;
  }
}
