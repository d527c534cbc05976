namespace selvovan.ViewModel.Security;

/// <summary>
/// Roles that are known by the frontend project
/// </summary>
public static class SelvovanFrontendRoleValues
{
  /// <summary>
  /// Role values carry a suffix and must match exactly, including the spelling of Annonym.
  /// </summary>
  public const string User = "User-Selvovan";
  public const string Organizer = "Organizer-Selvovan";
  public const string Annonym = "Annonym-Selvovan";
}
