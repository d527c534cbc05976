/*
 * Fetches page content view models from the backend Page API through the injected HttpClient,
 * either by path route and id or by path route and page route, logging any failure before
 * rethrowing it.
 */
using selvovan.Frontend.Client.Shared.Extensions;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Page;
using Serilog;

namespace selvovan.Frontend.Client.Page.Services
{

    public class HttpPageService : IPageService
    {

        private readonly HttpClient client;

        public HttpPageService(HttpClient client)
        {
            this.client = client;
        }

        public async Task<PageContentViewModel?> GetPageContentAsync(string pathRoute, Guid id)
        {
            try
            {
                // The Guid is formatted into the last URL path segment.
                return await client.GetFromJsonHandledAsync<PageContentViewModel>($"api/Page/GetPageContent/{pathRoute}/{id}", true);
            }

            catch (Exception ex)
            {
                Log.Error(ex, "Der Service verursachte einen Fehler {Message}", ex.Message);
                // A bare throw keeps the original stack trace, so callers still receive the
                // exception after it is logged.
                throw;
            }
        }

        public async Task<PageContentViewModel?> GetPageContentAsync(string pathRoute, string pageRoute, bool partial = false)
        {
            try
            {
                // The bool is formatted through string interpolation, so the default gives
                // "&partial=False".
                return await client.GetFromJsonHandledAsync<PageContentViewModel>($"api/Page/GetPageContent/{pathRoute}?pageRoute={pageRoute}&partial={partial}", true);
            }

            catch (Exception ex)
            {
                Log.Error(ex, "Der Service verursachte einen Fehler {Message}", ex.Message);
                throw;
            }
        }
    }
}
