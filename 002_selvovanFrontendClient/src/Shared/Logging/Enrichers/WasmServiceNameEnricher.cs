using selvovan.Frontend.Client.Shared.Logging.Dto;
using Serilog.Core;
using Serilog.Events;

namespace selvovan.Frontend.Client.Shared.Logging.Enrichers
{
    /// <summary>
    /// Enricher class for adding the consuming service name to each log message.
    /// </summary>
    public class WasmServiceNameEnricher : ILogEventEnricher
    {
        private const string enricherPropertyName = "SelvovanServiceName";

        // This method is called by Serilog for each log event to enrich it
        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            // The DTO's default is "N/A", so the fallback text only applies when ServiceName was
            // set to null.
            var clientName = RouteValuesDto.ServiceName ?? "Nicht gesetzt";
            var clientNameProperty = propertyFactory.CreateProperty(enricherPropertyName, clientName);

            // AddOrUpdate replaces any same-named property the event already holds.
            logEvent.AddOrUpdateProperty(clientNameProperty);
        }
    }
}
