/*
 * Loads stations for an event path over HTTP through the injected client and returns them as view
 * models, either the whole list or a single station found by its route. Both HTTP methods log the
 * call, and on failure log at Error level before rethrowing, so callers must handle exceptions.
 * The map variant is not served here.
 */
using System.Net.Http.Json;
using selvovan.Frontend.Client.Shared.Extensions;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Station;
using Serilog;
using databinding.Blazor.Map.ViewModel;

namespace selvovan.Frontend.Client.Station.Services;

/// <summary>
///     Service für das Abrufen von Stationen über /api/Station
/// </summary>
/// <param name="client">Client auf den der Endpunkt angesprochen werden soll</param>
public class MapStationService(HttpClient client) : IStationService
{
    public Task<List<MapPositionModel>> GetForMapAsync(string pathRoute)
    {
        // This method throws on every call, so map positions cannot be loaded through this
        // implementation.
        throw new NotImplementedException("Nur für Server");
    }

    /// <inheritdoc cref="IStationService.GetForPathAsync" />
    public async Task<List<StationViewModel>> GetForPathAsync(string pathRoute)
    {
        Log.Information("Aufruf GetStationsForPath für {Pfad}", pathRoute);

        try
        {
            return await client.GetFromJsonHandledAsync<List<StationViewModel>>($"api/Station/GetForPath/{pathRoute}");
        }
        catch (Exception exception)
        {
            Log.Error(exception, "MapStationService GetStationsForPath verursachte einen Fehler {Message}", exception.Message);
            throw;
        }
    }

    /// <inheritdoc cref="IStationService.GetStationByRouteAsync" />
    public async Task<StationViewModel> GetStationByRouteAsync(string pathRoute, string stationRoute)
    {
        Log.Information("Aufruf GetStationByRoute für {Pfad} {Position}", pathRoute, stationRoute);

        try
        {
            // Both route segments go into the URL path, so pathRoute "a" with stationRoute "b"
            // requests api/Station/GetByRoute/a/b.
            return await client.GetFromJsonHandledAsync<StationViewModel>($"api/Station/GetByRoute/{pathRoute}/{stationRoute}");
        }
        catch (Exception exception)
        {
            Log.Error(exception, "MapStationService GetStationByRoute verursachte einen Fehler {Message}", exception.Message);
            throw;
        }
    }
}
