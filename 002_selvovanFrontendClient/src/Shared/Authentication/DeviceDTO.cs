/*
 * Holds a random instance id, fixed at construction, and a settable culture code that defaults to
 * de-CH.
 */
using System.Globalization;

namespace selvovan.Frontend.Client.Shared.Authentication;

public class DeviceDTO
{
    public string InstanceId { get; } = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
    public string CultureCode { get; set; } = "de-CH";
}
