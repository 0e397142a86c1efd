/// <summary>
/// The result of a GamersNetwork request.
/// </summary>
public enum GamersNetworkError
{
  Success,
  NotAvailable,
  UnsupportedPlatform
}
