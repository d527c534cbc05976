/*
 * Payload of one filter toggle: the code and its new checked state.
 */
namespace selvovan.Frontend.Client.Shared.Models
{
    public class StationFilterCodeChanged
    {
        public bool Value { get; set; }
        public string? Code { get; set; }
    }
}
