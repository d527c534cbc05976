/*
 * Reads timetable programs for a whole path or for one station, and a single program item by its
 * route.
 */
using selvovan.ViewModel.Timetable;

namespace selvovan.ViewModel.Interfaces;

public interface ITimetableService
{
  Task<List<TimetableViewModel>?> GetProgrammsAsync(string pathRoute);
  Task<List<TimetableViewModel>?> GetProgrammsForStationAsync(string pathRoute, string stationRoute);
  Task<TimetableItemViewModel?> GetProgrammByRouteAsync(string pathRoute, string route);
}
