/*
 * Fetches path, map, organizer-map and navigation data from the backend over HTTP and returns it
 * as view models. Each fetching method sends a GET to a relative api route, which the injected
 * HttpClient resolves against its BaseAddress, and reads the JSON reply through
 * GetFromJsonHandledAsync. Failures are logged through the static Serilog logger and then
 * rethrown, so callers still get the exception. The manifest, CSS, authentication and culture
 * lookups are not served here and throw instead.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using selvovan.Frontend.Client.Shared.Extensions;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Map;
using selvovan.ViewModel.Path;
using Serilog;

namespace selvovan.Frontend.Client.Path.Services; 

public class HttpPathService : IPathService
{
    
    /// <summary>
    /// The client's BaseAddress supplies the host for every relative route below.
    /// </summary>
    private readonly HttpClient client;
    
    
    public HttpPathService(HttpClient client)
    {
        this.client = client;
    }

    public async Task<PathViewModel> GetAsync(string pathRoute)
    {
        try
        {
            return await client.GetFromJsonHandledAsync<PathViewModel>($"api/Path/Get/{pathRoute}");
        }
        catch (Exception e)
        {
            Log.Error(e, "Der Service verursachte einen Fehler {Message}", e.Message);
            // A bare throw rethrows the same exception with its original stack trace after
            // logging.
            throw;
        }
    }

    public async Task<List<PathListViewModel>> GetPublicAsync()
    {
        try
        {
            // Logs the base address that the relative route will be resolved against.
            Log.Information("Url für Request {Url}", client.BaseAddress);
            return await client.GetFromJsonHandledAsync<List<PathListViewModel>>("api/Path/GetPublic");
        }
        catch (Exception e)
        {
            Log.Error(e, "Der Service verursachte einen Fehler {Message}", e.Message);
            throw;
        }
    }

    public async Task<MapViewModel> GetMapInfoAsync(string pathRoute)
    {
        try
        {
            return await client.GetFromJsonHandledAsync<MapViewModel>($"api/map/{pathRoute}");
        }
        catch (Exception e)
        {
            Log.Error(e, "Der Service verursachte einen Fehler {Message}", e.Message);
            throw;
        }
    }

    public async Task<MapViewModel> GetOrganizerMapInfoAsync(string pathRoute)
    {
        try
        {
            return await client.GetFromJsonHandledAsync<MapViewModel>($"api/Organizer/GetByPathForMap/{pathRoute}");
        }
        catch (Exception e)
        {
            // Unlike the other methods, this failure is logged at Fatal level rather than Error.
            Log.Fatal(e, "Der Service verursachte einen Fehler {Message}", e.Message);
            throw;
        }
    }

    public async Task<List<NavigationItemViewModel>> GetNavigationItemsAsync(int pathId)
    {
        try
        {
            // The path is addressed by its numeric id here, while the other routes take the
            // pathRoute string.
            return await client.GetFromJsonHandledAsync<List<NavigationItemViewModel>>($"api/Path/GetNavigationItems/{pathId}");
        }
        catch (Exception e)
        {
            Log.Error(e, "Der Service verursachte einen Fehler {Message}", e.Message);
            throw;
        }
    }


    /// <summary>
    /// The method is not async, so the exception is thrown at the moment of the call rather than
    /// when the returned task is awaited. The same holds for the three methods below.
    /// </summary>
    public Task<ManifestViewModel> GetManifestData(string pathRoute)
    {
        throw new System.InvalidOperationException("GetManifestData kann nicht in einer Component aufgerufen werden");
    }

    public Task<string> GetCssAsync(string pathRoute)
    {
        throw new System.InvalidOperationException("GetCssAsync kann nicht in einer Component aufgerufen werden");
    }

    public Task<bool?> GetAuthenticationNeededAsync(string pathRoute)
    {
        throw new System.InvalidOperationException("GetAuthenticationNeededAsync kann nicht in einer Component aufgerufen werden");
    }

    public Task<List<string>> GetCulturesAsync(string pathRoute)
    {
        throw new System.InvalidOperationException("GetCulturesAsync kann nicht in einer Component aufgerufen werden");
    }
}
