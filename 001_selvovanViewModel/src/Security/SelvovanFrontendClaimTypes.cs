/*
 * Claim type names. Role equals the value of .NET's ClaimTypes.Role, so role checks built on that
 * constant match; the other three are plain custom names for the project route, tenant and culture
 * code.
 */
namespace selvovan.ViewModel.Security;

public static class SelvovanFrontendClaimTypes
{
  public const string Role = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role";

  public const string CurrentProjectRoute = "CurrentProjectRoute";
  public const string CurrentTenant = "CurrentTenant";
  public const string CurrentCultureCode = "CurrentCultureCode";
}
