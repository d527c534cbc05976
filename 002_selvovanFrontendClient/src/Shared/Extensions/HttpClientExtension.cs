/*
 * Wraps HttpClient GET and POST calls so that a thrown HttpMessageHandlerException becomes a
 * fallback result instead of propagating: a default or new T for JSON reads, an empty string for
 * string reads, and a 204 response for posts. Other exceptions are not caught.
 */
using selvovan.Frontend.Client.Shared.Exceptions;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http.Json;

namespace selvovan.Frontend.Client.Shared.Extensions
{
    public static class HttpClientExtension
    {
        private static T ReturnDefault<T>(bool isNullable)
        {
            // With isNullable true, T = List<int> yields null; with false it yields a new empty
            // list. Types without a public parameterless constructor, string for one, make
            // CreateInstance throw.
            return isNullable ? default : Activator.CreateInstance<T>();
        }

        public static async Task<T> GetFromJsonHandledAsync<T>(this HttpClient client, string url, bool isNullable = false)
        {
            try
            {
                using var res = await client.GetAsync(url);

                if (!res.IsSuccessStatusCode)
                    return ReturnDefault<T>(isNullable);

                // 204 counts as success, so it needs its own check; reading JSON from its empty
                // body would fail.
                if (res.StatusCode == HttpStatusCode.NoContent)
                    return ReturnDefault<T>(isNullable);

                // A JSON body of null still yields null here, whatever isNullable says.
                return await res.Content.ReadFromJsonAsync<T>();
            }
            catch (HttpMessageHandlerException)
            {
                return ReturnDefault<T>(isNullable);
            }
        }

        public static async Task<string> PostHandledReadAsStringAsync(this HttpClient client, [StringSyntax(StringSyntaxAttribute.Uri)] string? requestUri, HttpContent? value)
        {
            try
            {
                using var result = await client.PostAsync(requestUri, value);

                // The body is returned whatever the status code, so error responses come back as
                // their text.
                return await result.Content.ReadAsStringAsync();
            }
            catch (HttpMessageHandlerException)
            {
                return string.Empty;
            }
        }

        public static async Task<HttpResponseMessage> PostAsJsonHandledAsync<T>(this HttpClient client, [StringSyntax(StringSyntaxAttribute.Uri)] string? requestUri, T value)
        {
            try
            {
                return await client.PostAsJsonAsync(requestUri, value);
            }
            catch (HttpMessageHandlerException)
            {
                // The substitute 204 has IsSuccessStatusCode true, so callers see a success status
                // with no content.
                return new HttpResponseMessage(HttpStatusCode.NoContent);
            }
        }

        public static async Task<HttpResponseMessage> PostHandledAsync(this HttpClient client, [StringSyntax(StringSyntaxAttribute.Uri)] string? requestUri, HttpContent? value)
        {
            try
            {
                return await client.PostAsync(requestUri, value);
            }
            catch (HttpMessageHandlerException)
            {
                return new HttpResponseMessage(HttpStatusCode.NoContent);
            }
        }

        public static async Task<HttpResponseMessage> PostHandledAsync(this HttpClient client, [StringSyntax(StringSyntaxAttribute.Uri)] string? requestUri)
        {
            try
            {
                return await client.PostAsync(requestUri, null);
            }
            catch (HttpMessageHandlerException)
            {
                return new HttpResponseMessage(HttpStatusCode.NoContent);
            }
        }
    }
}
