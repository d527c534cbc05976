/*
 * Fetches station filter codes over HTTP for one event path, each method differing only in the
 * endpoint it calls. Public codes come from the Station API, while the full set and the organizer
 * types come from the Organizer API. Every method logs the call, awaits GetFromJsonHandledAsync on
 * the injected client, and on failure logs at Fatal level before rethrowing.
 */
using System.Net.Http.Json;
using selvovan.Frontend.Client.Shared.Extensions;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Station;
using Serilog;

namespace selvovan.Frontend.Client.Station.Services;

/// <summary>
///     Service für das Abrufen der Filtercodes von Stationen über /api/Station und /api/Organizer
/// </summary>
/// <param name="client">Client auf den der Endpunkt angesprochen werden soll</param>
public class HttpPositionTypeService(HttpClient client) : IPositionTypeService
{
    /// <summary>
    ///     Ruft die Typzuweisung für alle öffentlichen Stationen ab
    /// </summary>
    /// <param name="pathRoute">Pfad zu der Veranstaltung</param>
    /// <returns>Filtercodes der Stationen</returns>
    public async Task<List<StationFilterCode>> GetPublicTypesAsync(string pathRoute)
    {
        Log.Information("Aufruf GetPublicTypesAsync für {Pfad}", pathRoute);

        try
        {
            // The relative URL resolves against the client's BaseAddress, so pathRoute "x"
            // requests api/Station/GetFilterCodes/x.
            return await client.GetFromJsonHandledAsync<List<StationFilterCode>>($"api/Station/GetFilterCodes/{pathRoute}");
        }
        catch (Exception exception)
        {
            Log.Fatal(exception, "HttpPositionTypeService GetPublicTypesAsync verursachte einen Fehler {Message}", exception.Message);
            // A bare throw keeps the original stack trace, so the caller still receives the
            // failure after it is logged.
            throw;
        }
    }
    
    /// <summary>
    /// Same flow as GetPublicTypesAsync, but reads every filter code of the path from the Organizer
    /// API.
    /// </summary>
    public async Task<List<StationFilterCode>> GetAllTypesAsync(string pathRoute)
    {
        Log.Information("Aufruf GetAllTypesAsync für {Pfad}", pathRoute);

        try
        {
            return await client.GetFromJsonHandledAsync<List<StationFilterCode>>($"api/Organizer/GetAllFilterCodes/{pathRoute}");
        }
        catch (Exception exception)
        {
            Log.Fatal(exception, "HttpPositionTypeService GetAllTypesAsync verursachte einen Fehler {Message}", exception.Message);
            throw;
        }
    }
    
    /// <summary>
    /// Same flow, reading the organizer-specific types for the path.
    /// </summary>
    public async Task<List<StationFilterCode>> GetOrganizerTypesAsync(string pathRoute)
    {
        Log.Information("Aufruf GetOrganizerTypesAsync für {Pfad}", pathRoute);

        try
        {
            return await client.GetFromJsonHandledAsync<List<StationFilterCode>>($"api/Organizer/GetOrganizerTypes/{pathRoute}");
        }
        catch (Exception exception)
        {
            Log.Fatal(exception, "HttpPositionTypeService GetOrganizerTypesAsync verursachte einen Fehler {Message}", exception.Message);
            throw;
        }
    }

}
