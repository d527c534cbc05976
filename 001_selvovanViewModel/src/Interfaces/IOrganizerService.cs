/*
 * Data contract for the organizer view of a path: one station's detail by route, the stations of a
 * path, map positions, the map id and navigation items. Every lookup takes the path route string
 * except the navigation items, which take the numeric path id.
 */
using databinding.Blazor.Map.ViewModel;
using selvovan.ViewModel.Map;
using selvovan.ViewModel.Organizer;
using selvovan.ViewModel.Path;
using selvovan.ViewModel.Station;

namespace selvovan.ViewModel.Interfaces;

public interface IOrganizerService
{
  Task<OrganizerStationViewModel?> GetStationByRouteAsync(string pathRoute, string stationRoute);
  Task<List<StationViewModel>> GetForPathAsync(string pathRoute);
  Task<List<MapPositionModel>> GetForMapAsync(string pathRoute);
  Task<Guid?> GetMapIdAsync(string pathRoute);
  Task<List<NavigationItemViewModel>> GetNavigationItemsAsync(int pathId);
}
