/*
 * Authorized list view of the stations on a path, optionally opened with one station code
 * preselected. Initialization fills the shared StationState from the first source that has data
 * (StationState itself, state persisted during prerendering, or the services) and loads the page
 * content the same way; PersistContent writes stations, page content and filter codes back for the
 * next render. Parameter sets and filter events only call StationState's code-selection methods.
 * Errors are passed to the cascaded Error handler.
 */
using databinding.Blazor.Core;
using selvovan.Frontend.Client.Shared.Models;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Page;
using selvovan.ViewModel.Station;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Serilog;

namespace selvovan.Frontend.Client.Station.Pages;

[Authorize]
[Route("/{PathRoute}/Listenansicht")]
[Route("/{PathRoute}/Listenansicht/{SelectedStationCode}")]
public partial class Stations : PathPageBase, IDisposable
{
    private PersistingComponentStateSubscription persistingState;

    protected PageContentViewModel PartialPageContent { get; set; }
    protected List<StationViewModel> StationList { get; set; }

    [Parameter]
    public string SelectedStationCode { get; set; } = string.Empty;

    [Inject]
    protected StationState StationState { get; set; }

    [Inject]
    protected IStationService StationService { get; set; }

    [Inject]
    protected IPageService PageService { get; set; }

    [Inject]
    protected IPositionTypeService PositiontypeService { get; set; }

    [CascadingParameter]
    protected Error Error { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            persistingState = ApplicationState.RegisterOnPersisting(PersistContent);

            // StationList
            if (StationState.TryGetStations(PathRoute, out var stations))
            {
                Log.Information("Stationen wurden aus StationState geholt (Listenansicht)");
                StationList = stations;
            }
            else
            {
                if (ApplicationState.TryTakeFromJson("stations", out List<StationViewModel> applicationStationList))
                {
                    Log.Information("Stationen wurden aus ApplicationState geholt (Listenansicht), {Count}", applicationStationList.Count);
                    StationList = applicationStationList;
                }
                else
                {
                    Log.Information("Stationen wurden von Station Service geholt (Listenansicht)");
                    StationList = await StationService.GetForPathAsync(PathRoute);
                }

                // Filter codes come from persisted state, or else from the public position types
                // for the path.
                if (!ApplicationState.TryTakeFromJson("stationFilterCodes", out List<StationFilterCode> stationFilterCodes))
                {
                    stationFilterCodes = await PositiontypeService.GetPublicTypesAsync(PathRoute);
                }

                // Stations and codes are stored per path route, so the next initialization for the
                // same path takes the first branch above.
                StationState.SetStations(PathRoute, StationList);
                StationState.SetCodes(PathRoute, stationFilterCodes);
            }

            // Page
            if (ApplicationState.TryTakeFromJson<PageContentViewModel>("partialStationPageContent", out var applicationPageContent))
            {
                PartialPageContent = applicationPageContent;
            }
            else
            {
                PartialPageContent = await PageService.GetPageContentAsync(PathRoute, "Listenansicht", true);
            }

            Log.Information("Die Station-Seite wurde initialisiert.");
        }
        catch (System.Exception ex)
        {
            // The subscription is dropped so a half-loaded StationList or page content is not
            // persisted.
            persistingState.Dispose();
            Error.ProcessError(ex, "app");
        }

        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Runs after initialization has filled StationState; without a code in the URL the current
        // selection stays as it is.
        if (!string.IsNullOrWhiteSpace(SelectedStationCode))
        {
            // URL-gesteuerte Selektion aller Codes
            StationState.UnSelectAllCodes(PathRoute);
            StationState.UpdateSelectedCode(PathRoute, SelectedStationCode, true);
        }

        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Handler for filter changes: sets the changed code's selection to the event's value for this
    /// path.
    /// </summary>
    private void FilterChanged(StationFilterCodeChanged codeChanged)
    {
        StationState.UpdateSelectedCode(PathRoute, codeChanged.Code, codeChanged.Value);
    }

    private Task PersistContent()
    {
        ApplicationState.PersistAsJson("stations", StationList);
        ApplicationState.PersistAsJson("partialStationPageContent", this.PartialPageContent);
        // Codes are read from StationState rather than a field, as this class keeps none of its
        // own.
        ApplicationState.PersistAsJson("stationFilterCodes", StationState.GetCodes(PathRoute));

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        persistingState.Dispose();
        GC.SuppressFinalize(this);
    }
}
