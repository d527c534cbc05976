/*
 * Display component for a single station that receives an optional StationViewModel, the injected
 * RouteParameterState and a required cascaded Error handler; Dispose only suppresses finalization.
 */
using databinding.Blazor.Core;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Station;
using Microsoft.AspNetCore.Components;

namespace selvovan.Frontend.Client.Station.Components;

public partial class StationInfoComponent : ComponentBase, IDisposable
{
    [Inject]
    public RouteParameterState ParameterState { get; set; }

    [Parameter]
    public StationViewModel? StationModel { get; set; }

    [CascadingParameter]
    public required Error MessageHandler { get; set; }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}
