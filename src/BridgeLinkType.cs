/// <summary>
/// How a link carries its load.
/// </summary>
public enum BridgeLinkType {
    TrussLink
}
