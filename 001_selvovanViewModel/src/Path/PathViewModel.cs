/*
 * Settings and content of one path: welcome and start texts, icon and image ids, start page
 * content and CSS, login and registration switches, and available cultures.
 */
namespace selvovan.ViewModel.Path;

public class PathViewModel
{
  public int Id { set; get; }
  public string? WelcomeText { get; set; }
  public string? StartButtonText { get; set; }
  public Guid? EmblemId { set; get; }
  public Guid? LogoId { set; get; }
  public string? Name { set; get; }
  public string? StartCss { set; get; }
  public string? StartContent { set; get; }
  public string? Route { set; get; }
  public Guid? ShareIconId { get; set; }
  public Guid? BurgerMenuIconId { get; set; }
  public bool UsersCanRegister { set; get; }
  public bool UsersCanLogin { set; get; }
  public bool UsersRequiredLogin { set; get; }
  public Guid? StartPageBackgroundImageId { set; get; }
  public string? StartButtonLink { set; get; }
  public string? StartPageConsentText { get; set; }
  public Guid? QuizLogoId { get; set; }
  public Guid? FavoriteIconId { get; set; }
  public Guid? FavoriteActiveIconId { get; set; }
  public List<string>? Cultures { get; set; }

  /// <summary>
  /// Login is offered when users may log in or are required to; for example UsersCanLogin false
  /// with UsersRequiredLogin true gives true.
  /// </summary>
  public bool HasLoginEnabled()
  {
    return UsersCanLogin || UsersRequiredLogin;
  }
  /// <summary>
  /// Registration depends only on UsersCanRegister and ignores the login flags.
  /// </summary>
  public bool HasRegisterEnabled()
  {
    return UsersCanRegister;
  }
}
