/*
 * Posts the culture code as JSON to the account ChangeCulture endpoint, with the path route in the
 * query, and returns whether the status was successful. Exceptions are logged and rethrown
 * unchanged.
 */
using selvovan.Frontend.Client.Shared.Extensions;
using selvovan.ViewModel.Interfaces;
using Serilog;

namespace selvovan.Frontend.Client.Shared.Services;

public class HttpCultureChangeService(HttpClient client) : ICultureChangeService
{
    public async Task<bool> ChangeCultureAsync(string pathRoute, string cultureCode)
    {
        try
        {
            var response = await client.PostAsJsonHandledAsync($"/api/Account/ChangeCulture?pathRoute={pathRoute}", cultureCode);

            return response.IsSuccessStatusCode;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Der Service verursachte einen Fehler {Message}", ex.Message);
            throw;
        }
    }
}
