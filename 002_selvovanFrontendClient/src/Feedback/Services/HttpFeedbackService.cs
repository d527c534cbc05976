/*
 * Sends feedback form data by POST as multipart content to Feedback/{pathRoute} through the
 * injected HttpClient, and returns the string that PostHandledReadAsStringAsync yields.
 */
using selvovan.Frontend.Client.Shared.Extensions;

namespace selvovan.Frontend.Client.Feedback.Services
{
    public class HttpFeedbackService
    {
        readonly HttpClient httpClient;

        public HttpFeedbackService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<string> SendFeedbackAsync(MultipartFormDataContent content, string pathRoute)
        {
            return await this.httpClient.PostHandledReadAsStringAsync($"Feedback/{pathRoute}", content);
        }
    }
}
