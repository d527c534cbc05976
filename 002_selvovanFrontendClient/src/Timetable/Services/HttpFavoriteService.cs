/*
 * Sends one POST per call to the favourite toggle endpoint and returns whether the response status
 * was a success; any exception is logged and passed on to the caller.
 */
using selvovan.Frontend.Client.Shared.Extensions;
using selvovan.ViewModel.Interfaces;
using Serilog;

namespace selvovan.Frontend.Client.Timetable.Services;

/// <summary>
/// Flips the favourite state of a programme item for the signed-in user over /api/Favorite.
/// </summary>
public class HttpFavoriteService(HttpClient client) : IFavoriteService
{
    public async Task<bool> ToggleFavoriteAsync(string pathRoute, Guid timeTableItemId)
    {
        Log.Information("Aufruf ToggleFavorite für {Pfad} {Programm}", pathRoute, timeTableItemId);
        try
        {
            // Only the status flag is read, so the caller gets no new favourite state from the
            // response body.
            return (await client.PostHandledAsync($"api/Favorite/Toggle/{pathRoute}/{timeTableItemId}")).IsSuccessStatusCode;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "HttpFavoriteService ToggleFavorite verursachte einen Fehler {Message}", ex.Message);
            throw;
        }
    }
}
