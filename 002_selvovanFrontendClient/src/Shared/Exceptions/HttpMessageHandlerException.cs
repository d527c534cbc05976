/*
 * Memberless exception type that HttpClientExtension catches to return fallback results.
 */
namespace selvovan.Frontend.Client.Shared.Exceptions
{
    public class HttpMessageHandlerException : Exception
    {
    }
}
