using selvovan.Frontend.Client.Shared.Extensions;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Quiz;
using System.Net.Http.Json;

namespace selvovan.Frontend.Client.Quiz.Services;

/// <summary>
/// Client Service for Manipulation
/// </summary>
public class HttpQuizService : IQuizService
{
    /// <summary>
    /// Client
    /// </summary>
    private readonly HttpClient client;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="client"></param>
    public HttpQuizService(HttpClient client)
    {
        this.client = client;
    }

    /// <summary>
    /// Abrufen der Anleitung um ein Quiz durchzuführen für den Concrete Host
    /// </summary>
    /// <param name="positionId"></param>
    /// <returns></returns>
    public async Task<QuizViewModel?> GetQuizForPositionAsync(Guid? positionId)
    {
        // With no position there is no request and the result is null.
        if (!positionId.HasValue)
        {
            return null;
        }

        try
        {
            return await this.client.GetFromJsonHandledAsync<QuizViewModel>($"api/Quiz/Get/{positionId}", true);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "Der Service verursachte einen Fehler {Message}", ex.Message);

            // Errors are logged and rethrown, so callers must handle them.
            throw;
        }
    }

    /// <summary>
    /// Abrufen des bestmöglichen Lösungsweg des Quiz für den Benutzer
    /// </summary>
    /// <param name="pathRoute"></param>
    /// <returns></returns>
    public async Task<QuizSolvingViewModel?> GetQuizSolvingAsync(string pathRoute)
    {
        try
        {
            return await this.client.GetFromJsonHandledAsync<QuizSolvingViewModel>($"api/Quiz/{pathRoute}/Solving", true);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "Der Service verursachte einen Fehler {Message}", ex.Message);

            throw;
        }
    }
    /// <summary>
    /// Abschluss des Quiz mit übergebenen Benutzer anlegen
    /// </summary>
    /// <param name="pathRoute"></param>
    /// <param name="model"></param>
    /// <returns></returns>
    public async Task<bool> FinishQuizAsync(string pathRoute, QuizFinishViewModel model)
    {
        try
        {
            // Only the status code matters here; the response body is ignored.
            return (await this.client.PostAsJsonHandledAsync($"api/Quiz/{pathRoute}/Finish", model)).IsSuccessStatusCode;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "Der Service verursachte einen Fehler {Message}", ex.Message);

            throw;
        }
    }

    /// <summary>
    /// Anlegen einer Kompetenzantwort im Frontend. Das heißt der Benutzer hat seine Kompetenz nicht nachweisen müssen und spart dadurch Zeit.
    /// Wir benötigen aber den entsprechenden posiitonstext.
    /// </summary>
    /// <param name="pathRoute"></param>
    /// <param name="positionId"></param>
    /// <param name="formData"></param>
    /// <returns></returns>
    public async Task<bool> SaveFrontendAnswerAsync(string pathRoute, Guid positionId, MultipartFormDataContent formData)
    {
        try
        {
            var response = await this.client.PostHandledAsync($"api/Quiz/{pathRoute}/Answer/{positionId}", formData);

            // The result is read from the body, not the status, so a success status with false in
            // the body means not saved.
            return await response.Content.ReadFromJsonAsync<bool>();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "Der Service verursachte einen Fehler {Message}", ex.Message);

            throw;
        }
    }

    /// <summary>
    /// Anlegen einer Quizantwort (im Http-Client nicht unterstützt)
    /// </summary>
    /// <param name="pathRoute"></param>
    /// <param name="positionId"></param>
    /// <returns></returns>
    public Task<bool> SaveBackendAnswerAsync(string pathRoute, Guid positionId, QuizAnswerViewModel model, MemoryStream fileStream, string fileExtension, string contentType)
    {
        // This operation is always unavailable in this client; calling it throws.
        throw new NotSupportedException("Das Anlegen einer Quizantwort im Backend wird vom Http-Client nicht unterstützt.");
    }
}
