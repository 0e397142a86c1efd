// The9 GameZone implementation of GamersNetworkImplementation

public class GamersNetworkImplementation_The9GameZone : GamersNetworkImplementation_OpenFeint
{
  /// <summary>
  /// Unlike OpenFeint, it also passes a store, the9_Appstore, to each SignIn.
  /// </summary>
  public GamersNetworkImplementation_The9GameZone(GamersNetwork gamersNetwork)
    : base(OnlineGameService.The9GameZone, gamersNetwork.the9_AppName, gamersNetwork.the9_ID, gamersNetwork.the9_Key, gamersNetwork.the9_Secret, gamersNetwork.the9_Appstore)
  {
  }

  /// <summary>
  /// Reports and ShowLeaderboard send the9ID.
  /// </summary>
  public override string GetImplementationID(GamersNetworkImplementationIDs implementationIDs)
  {
    return implementationIDs.the9ID;
  }

  /// <summary>
  /// Loaded achievements get their ID in the9ID, which GetImplementationID reads back.
  /// </summary>
  protected override void _SetImplementationID(GamersNetworkImplementationIDs implementationIDs, string implementationID)
  {
    implementationIDs.the9ID = implementationID;
  }
}
