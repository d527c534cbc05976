/*
 * Fetches organizer data for the client over HTTP. Each working method builds a relative URL under
 * api/Organizer from its arguments and reads the JSON reply through GetFromJsonHandledAsync into
 * view models. That URL is resolved against the injected HttpClient's base address. The three
 * working methods share one pattern: an information log on entry, then a fatal log and a rethrow
 * on any exception, so callers still see the failure. The two map methods throw
 * NotImplementedException on every call, so map data must come from another IOrganizerService
 * implementation.
 */
using System.Net.Http.Json;
using selvovan.Frontend.Client.Shared.Extensions;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Organizer;
using selvovan.ViewModel.Path;
using selvovan.ViewModel.Station;
using Serilog;
using databinding.Blazor.Map.ViewModel;

namespace selvovan.Frontend.Client.Organizer.Services;


public class HttpOrganizerService : IOrganizerService
{
    /// <summary>
    /// The client comes in through the constructor; this class neither creates nor disposes it.
    /// </summary>
    private readonly HttpClient client;

    public HttpOrganizerService(HttpClient client)
    {
        this.client = client;
    }

    public Task<List<MapPositionModel>> GetForMapAsync(string pathRoute)
    {
        throw new NotImplementedException("Nur für Server");
    }

    public Task<Guid?> GetMapIdAsync(string pathRoute)
    {
        throw new NotImplementedException("Nur für Server");
    }

    public async Task<List<NavigationItemViewModel>> GetNavigationItemsAsync(int pathId)
    {
        Log.Information("Aufruf GetNavigationItemsAsync für {Pfad}", pathId);
        try
        {
            return await client.GetFromJsonHandledAsync<List<NavigationItemViewModel>>($"api/Organizer/GetNavigationItems/{pathId}");
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "HttpOrganizerService GetNavigationItemsAsync verursachte einen Fehler {Message}", ex.Message);
            // A bare throw keeps the original stack trace, so the log entry is added to the
            // caller's error handling rather than replacing it.
            throw;
        }
    }

    public async Task<List<StationViewModel>> GetForPathAsync(string pathRoute)
    {
        Log.Information("Aufruf GetStationsForPath für {Pfad}", pathRoute);
        try
        {
            return await client.GetFromJsonHandledAsync<List<StationViewModel>>($"api/Organizer/GetForPath/{pathRoute}");
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "HttpOrganizerService GetStationsForPath verursachte einen Fehler {Message}", ex.Message);
            throw;
        }
    }

    public async Task<OrganizerStationViewModel> GetStationByRouteAsync(string pathRoute, string stationRoute)
    {
        Log.Information("Aufruf GetStationByRoute für {Pfad} {Position}", pathRoute, stationRoute);
        try
        {
            return await client.GetFromJsonHandledAsync<OrganizerStationViewModel>($"api/Organizer/GetByRoute/{pathRoute}/{stationRoute}");
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "HttpOrganizerService GetStationByRoute verursachte einen Fehler {Message}", ex.Message);
            throw;
        }
    }
}
