/*
 * A Blazor page that shows a path's stations with filter codes and partial page content. Stations
 * and codes come first from the shared OrganizerState, then from persisted component state, then
 * from the services, and are then stored back into OrganizerState. A persisting callback saves the
 * loaded data under fixed keys so a later render can read it back. The optional route code
 * preselects one filter, and filter events update the shared selection.
 */
using databinding.Blazor.Core;
using selvovan.Frontend.Client.Organizer.Services;
using selvovan.Frontend.Client.Shared.Models;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Page;
using selvovan.ViewModel.Station;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Serilog;

namespace selvovan.Frontend.Client.Organizer.Pages
{
    [Authorize("Organizer")]
    [Route("/{PathRoute}/Organizer")]
    [Route("/{PathRoute}/Organizer/{SelectedStationCode}")]
    public partial class Organizer : PathPageBase, IDisposable
    {
        /// <summary>
        /// Registration of PersistContent; it is disposed both when initialization fails and in
        /// Dispose.
        /// </summary>
        private PersistingComponentStateSubscription persistingState;

        protected List<StationViewModel>? StationList { get; set; }

        protected PageContentViewModel PartialPageContent { get; set; } = null!;

        [Inject] protected OrganizerState StationState { get; set; } = null!;
        [Inject] protected IPageService PageService { get; set; } = null!;
        [Inject] protected IPositionTypeService PositiontypeService { get; set; } = null!;
        [CascadingParameter] protected Error Error { get; set; } = null!;

        [Parameter]
        public string SelectedStationCode { get; set; } = string.Empty;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                persistingState = ApplicationState.RegisterOnPersisting(PersistContent);

                // A hit here skips loading and storing both stations and filter codes, so the
                // codes are expected to be in OrganizerState already for this path.
                if (StationState.TryGetStations(PathRoute, out List<StationViewModel>? stations))
                {
                    Log.Information("Stationen wurden aus StationState geholt (Veranstalter)");
                    StationList = stations;
                }
                else
                {
                    if (ApplicationState.TryTakeFromJson("organizerStations", out List<StationViewModel>? applicationStateStations))
                    {
                        Log.Information("Stationen wurden aus ApplicationState geholt (Veranstalter), {Count}",
                            applicationStateStations!.Count);
                        StationList = applicationStateStations;
                    }
                    else
                    {
                        Log.Information("Stationen wurden von Station Service geholt (Veranstalter)");
                        StationList = await OrganizerService.GetForPathAsync(PathRoute);
                    }

                    // Filter codes are resolved on their own, so stations may come from persisted
                    // state while codes come from the service, or the reverse.
                    if (!ApplicationState.TryTakeFromJson("organizerFilterCodes", out List<StationFilterCode>? filterCodes))
                    {
                        filterCodes = await PositiontypeService.GetOrganizerTypesAsync(PathRoute);
                    }

                    // Storing both under PathRoute lets a later initialization for the same path
                    // take the first branch.
                    StationState.SetStations(PathRoute, StationList);
                    StationState.SetCodes(PathRoute, filterCodes);
                }

                // Page content is not kept in OrganizerState, so it is read from persisted state
                // or fetched on every initialization.
                if (ApplicationState.TryTakeFromJson("partialOrganizerPageContent", out PageContentViewModel? partialPageContent))
                {
                    PartialPageContent = partialPageContent!;
                }
                else
                {
                    PartialPageContent = await PageService.GetPageContentAsync(PathRoute, "Organizer", true);
                }

                Log.Information("Die Station-Seite wurde initialisiert.");
            }
            catch (Exception ex)
            {
                // Unregisters the callback so nothing is persisted for a page whose loading
                // failed.
                persistingState.Dispose();
                Error.ProcessError(ex, "app");
            }

            await base.OnInitializedAsync();
        }

        protected override async Task OnParametersSetAsync()
        {
            // A blank code leaves the current selection alone; otherwise only that code stays
            // selected, e.g. /x/Organizer/ABC clears the rest and selects ABC.
            if (!string.IsNullOrWhiteSpace(SelectedStationCode))
            {
                StationState.UnSelectAllCodes(PathRoute);
                StationState.UpdateSelectedCode(PathRoute, SelectedStationCode, true);
            }

            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// Sets one code to the given value without clearing the others.
        /// </summary>
        private void FilterChanged(StationFilterCodeChanged codeChanged)
        {
            StationState.UpdateSelectedCode(PathRoute, codeChanged.Code, codeChanged.Value);
        }

        /// <summary>
        /// Uses the same three keys that OnInitializedAsync reads; the codes come from
        /// OrganizerState because the page keeps no field for them.
        /// </summary>
        private Task PersistContent()
        {
            ApplicationState.PersistAsJson("organizerStations", StationList);
            ApplicationState.PersistAsJson("partialOrganizerPageContent", PartialPageContent);
            ApplicationState.PersistAsJson("organizerFilterCodes", StationState.GetCodes(PathRoute));
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            persistingState.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
