/*
 * Policy name strings for path route, user and organizer checks, kept as constants for reuse.
 */
namespace selvovan.ViewModel.Security;

public static class SelvovanFrontendPolicies
{
  public const string PathRoute = "PathRoute";
  public const string User = "User";
  public const string Organizer = "Organizer";
}
