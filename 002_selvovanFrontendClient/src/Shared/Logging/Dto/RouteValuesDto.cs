namespace selvovan.Frontend.Client.Shared.Logging.Dto
{
    /// <summary>
    /// Dto with needed infos for the logging.
    /// </summary>
    public class RouteValuesDto
    {
        /// <summary>
        /// Name of the consuming service.
        /// </summary>
        public static string ServiceName { get; set; } = "N/A";

        /// <summary>
        /// UserAgent of the client.
        /// </summary>
        public static string UserAgent { get; set; } = "N/A";
    }
}
