/*
 * Renders a set of station filter codes as checkboxes that can open in an Overlay; each toggle is
 * passed to OnChanged as a StationFilterCodeChanged holding the code and its new checked state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using selvovan.Frontend.Client.Shared.Models;
using selvovan.ViewModel.Station;

namespace selvovan.Frontend.Client.Shared.Components
{
    public partial class FilterCheckbox : ComponentBase
    {
        [Parameter] public string Title { get; set; } = string.Empty;
        [Parameter] public string Text { get; set; } = string.Empty;
        [Parameter] public string FilterIcon { get; set; } = "Selvovan_filter.png";
        [Parameter] public List<StationFilterCode> StationFilterTypes { get; set; } = default!;
        [Parameter] public List<string> SelectedStationCodes { get; set; } = default!;
        [Parameter] public EventCallback<StationFilterCodeChanged> OnChanged { get; set; }
        [Parameter] public bool Inline { get; set; } = default!;

        private Overlay Filter { get; set; } = default!;

        private void FilterChanged(ChangeEventArgs e, string code)
        {
            // A checkbox change event carries a bool; a null value counts as unchecked.
            var value = (bool?)e.Value ?? false;

            if (OnChanged.HasDelegate)
            {
                // The returned task is not awaited, so FilterChanged returns before an
                // asynchronous handler finishes.
                _ = OnChanged.InvokeAsync(new()
                {
                    Value = value,
                    Code = code,
                });
            }
        }

        private void OnOpen()
        {
            Filter.Open();
        }
    }
}
