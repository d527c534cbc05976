/*
 * Map settings for a path: a georeferenced base picture, an intro layer, the centre point, zoom
 * and positions. Every property is initialised with a new instance, so a freshly created model has
 * no null members.
 */
using databinding.Blazor.Map.ViewModel;
using databinding.Blazor.Map.ViewModel.GeoLocation;

namespace selvovan.ViewModel.Map;

public class MapViewModel
{
  public GeoReferencedPicture MapReferencePicture { get; set; } = new GeoReferencedPicture();
  public IntrodutionLayer IntroLayer { get; set; } = new IntrodutionLayer();
  public GpsSignal CenterOfMap { get; set; } = new GpsSignal();
  public MapZoomModel Zoom { get; set; } = new MapZoomModel();
  public IList<MapPositionModel> Positions { get; set; } = new List<MapPositionModel>();
}
