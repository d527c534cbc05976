using System.Diagnostics.CodeAnalysis;
using selvovan.ViewModel.Timetable;

namespace selvovan.Frontend.Client.Timetable.Services;

/// <summary>
/// Per-path cache of the programme with the day filter and the favourites filter, keyed by path
/// route.
/// </summary>
public class TimetableState
{
    private Dictionary<string, List<TimetableViewModel>> PathTimetables { get; } = new();
    private Dictionary<string, DayOfWeek?> PathDayFilters { get; } = new();
    private HashSet<string> PathFavoriteFilters { get; } = new();

    public bool TryGet(string pathRoute, [MaybeNullWhen(false)] out List<TimetableViewModel> timetables)
    {
        return PathTimetables.TryGetValue(pathRoute, out timetables);
    }

    /// <summary>
    /// Replaces any programme cached earlier for the path.
    /// </summary>
    public void Set(string pathRoute, List<TimetableViewModel> timetables)
    {
        PathTimetables[pathRoute] = timetables;
    }

    /// <summary>
    /// The cached items of one station dated today or later; false while nothing is cached for the
    /// path.
    /// </summary>
    public bool TryGetForStation(string pathRoute, string stationRoute, [MaybeNullWhen(false)] out List<TimetableViewModel> timetables)
    {
        if (!TryGet(pathRoute, out var pathTimetables))
        {
            timetables = null;
            return false;
        }

        timetables = pathTimetables.Where(t => t.PositionRoute == stationRoute && t.EventDate >= DateOnly.FromDateTime(DateTime.Today)).ToList();
        return true;
    }

    public bool TryGetByRoute(string pathRoute, string route, [MaybeNullWhen(false)] out TimetableViewModel timetable)
    {
        timetable = TryGet(pathRoute, out var timetables) ? timetables.FirstOrDefault(t => t.Route == route) : null;
        return timetable != null;
    }

    public void UpdateFavorite(string pathRoute, Guid id, bool isFavorite)
    {
        if (TryGet(pathRoute, out var timetables))
        {
            foreach (var timetable in timetables.Where(t => t.Id == id))
            {
                timetable.IsFavorite = isFavorite;
            }
        }
    }

    /// <summary>
    /// Null means no day is chosen, so every day is shown.
    /// </summary>
    public DayOfWeek? GetDayFilter(string pathRoute)
    {
        return PathDayFilters.GetValueOrDefault(pathRoute);
    }

    public void SetDayFilter(string pathRoute, DayOfWeek? dayOfWeek)
    {
        PathDayFilters[pathRoute] = dayOfWeek;
    }

    public bool GetFavoriteFilter(string pathRoute)
    {
        return PathFavoriteFilters.Contains(pathRoute);
    }

    public void ToggleFavoriteFilter(string pathRoute)
    {
        if (!PathFavoriteFilters.Remove(pathRoute))
        {
            PathFavoriteFilters.Add(pathRoute);
        }
    }
}
