/*
 * One navigation entry: target route, icon ids for the normal and active states, title, type and
 * code.
 */
namespace selvovan.ViewModel.Path;

public class NavigationItemViewModel
{
  public string? Route { get; set; }
  public string? IconId { get; set; }
  public string? ActiveIconId { get; set; }
  public string? Title { get; set; }
  public string? Type { get; set; }
  public string? Code { get; set; }
}
