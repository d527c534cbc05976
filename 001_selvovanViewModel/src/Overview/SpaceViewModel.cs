/*
 * One space on a static map: icon id and size, X/Y placement, an action string, optional latitude,
 * longitude and zoom, and an optional page id or link.
 */
namespace selvovan.ViewModel.Overview;

public class SpaceViewModel
{
  public string? Name { get; set; }
  public Guid IconId { get; set; }
  public int IconHeight { get; set; }
  public int IconWidth { set; get; }
  public decimal PlacementX { get; set; }
  public decimal PlacementY { set; get; }
  public string? SpaceAction { get; set; }
  public double? Latitude { get; set; }
  public double? Longitude { get; set; }
  public decimal? MapZoom { get; set; }
  public Guid? PageId { get; set; }
  public string? Link { get; set; }
}
