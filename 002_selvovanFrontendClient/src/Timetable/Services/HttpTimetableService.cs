/*
 * Loads the programme of a path, of one station on it, or a single item by route from the
 * api/Timetable endpoints, placing the routes in the URL as given. Each method logs the call and
 * leaves HTTP and JSON to GetFromJsonHandledAsync. On any exception it logs the message and
 * rethrows, so callers still handle the failure. The relative URLs work because the injected
 * HttpClient carries the base address set in Program.
 */
using selvovan.Frontend.Client.Shared.Extensions;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Timetable;
using Serilog;

namespace selvovan.Frontend.Client.Timetable.Services;

/// <summary>
/// Programme lookups over /api/Timetable; every method logs the failure and rethrows.
/// </summary>
public class HttpTimetableService(HttpClient client) : ITimetableService
{
    public async Task<List<TimetableViewModel>?> GetProgrammsAsync(string pathRoute)
    {
        Log.Information("Aufruf GetProgramms für {Pfad}", pathRoute);
        try
        {
            return await client.GetFromJsonHandledAsync<List<TimetableViewModel>>($"api/Timetable/GetForPath/{pathRoute}");
        }
        catch (Exception ex)
        {
            Log.Error(ex, "HttpTimetableService GetProgramms verursachte einen Fehler {Message}", ex.Message);
            // throw; keeps the original exception and its stack trace.
            throw;
        }
    }

    public async Task<List<TimetableViewModel>?> GetProgrammsForStationAsync(string pathRoute, string stationRoute)
    {
        Log.Information("Aufruf GetProgrammsForStation für {Pfad} {Position}", pathRoute, stationRoute);
        try
        {
            return await client.GetFromJsonHandledAsync<List<TimetableViewModel>>($"api/Timetable/GetForStation/{pathRoute}/{stationRoute}");
        }
        catch (Exception ex)
        {
            Log.Error(ex, "HttpTimetableService GetProgrammsForStation verursachte einen Fehler {Message}", ex.Message);
            throw;
        }
    }

    public async Task<TimetableItemViewModel?> GetProgrammByRouteAsync(string pathRoute, string route)
    {
        Log.Information("Aufruf GetProgrammByRoute für {Pfad} {Programm}", pathRoute, route);
        try
        {
            // Only this single-item lookup passes true to GetFromJsonHandledAsync.
            return await client.GetFromJsonHandledAsync<TimetableItemViewModel>($"api/Timetable/GetByRoute/{pathRoute}/{route}", true);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "HttpTimetableService GetProgrammByRoute verursachte einen Fehler {Message}", ex.Message);
            throw;
        }
    }
}
