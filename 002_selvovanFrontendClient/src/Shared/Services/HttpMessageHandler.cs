/*
 * Processes every request sent through the HttpClient that uses it. Each request includes browser
 * credentials and a fixed X-CSRF-Path header. GET requests also get the current culture as a query
 * parameter. Failed responses become navigation to an error page followed by an
 * HttpMessageHandlerException, except for URLs that contain "Security" or "manifest".
 */
using System.Globalization;
using System.Web;
using selvovan.Frontend.Client.Shared.Exceptions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Serilog;
using static System.Net.HttpStatusCode;

namespace selvovan.Frontend.Client.Shared.Services;

public class HttpMessageHandler : DelegatingHandler
{
    private readonly NavigationManager navigationManager;

    public HttpMessageHandler(NavigationManager navigationManager)
    {
        this.navigationManager = navigationManager;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        try
        {
            request.SetBrowserRequestCredentials(BrowserRequestCredentials.Include);
            request.Headers.Add("X-CSRF-Path", "1-34-23-34jh-alufh");

            if (request.Method == HttpMethod.Get)
            {
                //to cache with key url and language together, a get parameter with language is set
                var cultureName = CultureInfo.CurrentCulture.Name;
                var builder = new UriBuilder(request.RequestUri!);

                var query = HttpUtility.ParseQueryString(builder.Query);

                // An existing culture key is overwritten rather than repeated: "/api/x?a=1" under
                // de-DE becomes "/api/x?a=1&culture=de-DE".
                query["culture"] = cultureName;

                builder.Query = query.ToString();
                request.RequestUri = builder.Uri;
            }

            var response = await base.SendAsync(request, cancellationToken);

            // The substring checks cover the whole URL without regard to case, and matching
            // responses are returned even with error statuses, for the caller to handle.
            if (response.IsSuccessStatusCode || request.RequestUri!.ToString().Contains("Security", StringComparison.InvariantCultureIgnoreCase) || request.RequestUri.ToString().Contains("manifest", StringComparison.InvariantCultureIgnoreCase))
            {
                return response;
            }

            // Unauthorized throws immediately, so there is no logging or navigation. 404 maps to
            // "/Error/404" and every other failure to "/Error/500".
            var path = response.StatusCode switch
                {
                    Unauthorized => throw new HttpMessageHandlerException(),
                    NotFound => "/Error/404",
                    InternalServerError => "/Error/500",
                    _ => "/Error/500",
                };

            var correlationId = string.Empty;
            if (response.Headers.TryGetValues("CorrelationId", out var correlationIds))
            {
                correlationId = correlationIds.FirstOrDefault();
                // With a CorrelationId header, the first value is appended, for example
                // "/Error/500/abc".
                path = path + "/" + correlationId;
            }

            Log.Error("API Endpunkt: {0}. Hat HttpStatus Code {1} geworfen. {CorrelationId} {@Request} {@Response}", request.RequestUri, (int)response.StatusCode, correlationId, request, response);

            navigationManager.NavigateTo(path, false, true);
            throw new HttpMessageHandlerException();
        }
        catch (Exception ex) when (ex is not HttpMessageHandlerException)
        {
            Log.Error(ex, "Http {@Request} hat eine Exception ausgelöst", request);

            throw;
        }
    }
}
