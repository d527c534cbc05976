/*
 * Data for a path's app manifest: name, route, home screen icon id and theme color.
 */
namespace selvovan.ViewModel.Path;

public class ManifestViewModel
{
  public string? Name { get; set; }
  public string? Route { get; set; }
  public Guid? HomeScreenIconId { get; set; }
  public string? ThemeColor { get; set; }
}
