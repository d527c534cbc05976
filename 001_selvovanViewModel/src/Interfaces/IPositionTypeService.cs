/*
 * Returns the station filter codes of a path, split into organizer types, public types and all
 * types.
 */
using selvovan.ViewModel.Station;

namespace selvovan.ViewModel.Interfaces;

public interface IPositionTypeService
{
  Task<List<StationFilterCode>> GetOrganizerTypesAsync(string path);
  Task<List<StationFilterCode>> GetPublicTypesAsync(string path);
  Task<List<StationFilterCode>> GetAllTypesAsync(string path);
}
