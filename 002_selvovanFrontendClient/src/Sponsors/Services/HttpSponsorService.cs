/*
 * Implements ISponsorService over HTTP: each of the three methods logs the call, builds a relative
 * URL under api/Sponsor by appending the route strings, and reads the JSON answer through
 * GetFromJsonHandledAsync on the injected HttpClient. Failures are logged with their message and
 * rethrown unchanged, so the calling page decides how to report them.
 */
using selvovan.Frontend.Client.Shared.Extensions;
using selvovan.ViewModel.Interfaces;
using Serilog;


namespace selvovan.Frontend.Client.Sponsors.Services;

public class HttpSponsorService : ISponsorService
{
    private readonly HttpClient client;
    public HttpSponsorService(HttpClient client)
    {
        this.client = client;
    }

    public async Task<List<selvovan.ViewModel.Sponsoren.SponsorViewModel>> GetPartnersForPathAsync(string pathRoute)
    {
        Log.Information("Aufruf GetPartnerForPath für {Pfad}", pathRoute);
        try
        {
            return await client.GetFromJsonHandledAsync<List<selvovan.ViewModel.Sponsoren.SponsorViewModel>>("api/Sponsor/GetPartnerForPath/" + pathRoute, false);
        }
        catch(Exception ex)
        {
            Log.Error(ex, "HttpSponsorService GetPartnerForPath verursachte einen Fehler {Message}", ex.Message);
            // A bare throw keeps the original stack trace for the caller.
            throw;
        }
        
    }    

    public async Task<selvovan.ViewModel.Sponsoren.SponsorViewModel> GetSponsorsByRouteAsync(string pathRoute, string sponsorRoute)
    {
        Log.Information("Aufruf GetSponsorByRoute für {Pfad} {Sponsor}", pathRoute, sponsorRoute);
        try
        {
            // For pathRoute "tour" and sponsorRoute "bakery" the request goes to
            // api/Sponsor/GetByRoute/tour/bakery; the segments are concatenated as given.
            return await client.GetFromJsonHandledAsync<selvovan.ViewModel.Sponsoren.SponsorViewModel>("api/Sponsor/GetByRoute/" + pathRoute + "/" + sponsorRoute, false);
        }
        catch(Exception ex)
        {
            Log.Error(ex, "HttpSponsorService GetSponsorByRoute verursachte einen Fehler {Message}", ex.Message);
            throw;
        }
    }

    public async Task<List<selvovan.ViewModel.Sponsoren.SponsorViewModel>> GetSponsorsForPathAsync(string pathRoute)
    {
        Log.Information("Aufruf GetSponsorForPath für {Pfad}", pathRoute);
        try
        {
            // For pathRoute "tour" this requests api/Sponsor/GetForPath/tour.
            return await client.GetFromJsonHandledAsync<List<selvovan.ViewModel.Sponsoren.SponsorViewModel>>("api/Sponsor/GetForPath/" + pathRoute, false);
        }
        catch(Exception ex)
        {
            Log.Error(ex, "HttpSponsorService GetSponsorForPath verursachte einen Fehler {Message}", ex.Message);
            throw;
        }
    }   
}
