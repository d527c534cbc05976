/*
 * The same three lookups as the organizer contract, a station by route, the stations of a path and
 * its map positions, but returning StationViewModel.
 */
using databinding.Blazor.Map.ViewModel;
using selvovan.ViewModel.Map;
using selvovan.ViewModel.Station;

namespace selvovan.ViewModel.Interfaces;

public interface IStationService
{
  Task<StationViewModel?> GetStationByRouteAsync(string pathRoute, string stationRoute);
  Task<List<StationViewModel>> GetForPathAsync(string pathRoute);
  Task<List<MapPositionModel>> GetForMapAsync(string pathRoute);
}
