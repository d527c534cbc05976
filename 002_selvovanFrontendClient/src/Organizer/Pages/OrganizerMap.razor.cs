/*
 * Shows the organizer map for one path. On initialization it loads the map data for the route,
 * then takes the station list from the shared OrganizerState or fetches stations and organizer
 * types and stores them there. It applies a fallback zoom and any zoom or center given in the
 * query string. On each parameter set it decides whether one station code is shown alone or all
 * markers are shown. The render tree passes positions, filter codes and mode to MapComponent,
 * whose marker callback either navigates to the overview page or loads the station into a swipe
 * dialog. Filter checkbox changes are written back to OrganizerState, so the selection is kept per
 * PathRoute.
 */
using databinding.Blazor.Map;
using databinding.Blazor.Map.ViewModel;
using databinding.Blazor.Map.ViewModel.GeoLocation;

using selvovan.Frontend.Client.Organizer.Components;
using selvovan.Frontend.Client.Organizer.Services;
using selvovan.Frontend.Client.Shared.Components;
using selvovan.Frontend.Client.Shared.Models;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Organizer;
using selvovan.ViewModel.Station;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using Serilog;

namespace selvovan.Frontend.Client.Organizer.Pages
{
    /// <summary>
    /// Three routes reach this page. The plain map route shows everything. The StationName route
    /// passes that name to MapComponent as the only position name to show. The thema route sets
    /// SelectedStationCode, which switches the page to selected-marker mode.
    /// </summary>
    [Authorize("Organizer")]
    [Route("/{PathRoute}/OrganizerMap")]
    [Route("/{PathRoute}/OrganizerMap/{StationName}")]
    [Route("/{PathRoute}/OrganizerMapThema/{SelectedStationCode}")]
    public class OrganizerMap : PathPageBase
    {
        /// <summary>
        /// Only the thema route fills this. When it is empty or whitespace, OnParametersSetAsync
        /// uses all-markers mode and leaves the selection alone.
        /// </summary>
        [Parameter]
        public string SelectedStationCode { get; set; } = string.Empty;

        protected List<StationViewModel> StationList { get; set; } = [];
        /// <summary>
        /// Starts true and is set true again on init. Only CloseNoLocationServiceDialog clears it,
        /// and its inverse drives the dialog's Hidden parameter.
        /// </summary>
        protected bool IsNoLocationServiceVisible { get; set; } = true;
        protected List<string> FilterCodes { get; set; } = [];

        /// <summary>
        /// Stays null until OnInitializedAsync stores the map info positions. While it is null,
        /// BuildRenderTree stops after the title and head content, so no map, swipe dialog or
        /// filter is drawn.
        /// </summary>
        private IList<MapPositionModel>? positionen;
        private GpsSignal? mittelpunktKarte;

        /// <summary>
        /// Optional query values such as ?lat=..&amp;long=..&amp;zoom=.. change the map center and
        /// default zoom once, during initialization.
        /// </summary>
        [SupplyParameterFromQuery(Name = "long")]
        public double? InitialLongitude { get; set; }

        [SupplyParameterFromQuery(Name = "lat")]
        public double? InitialLatitude { get; set; }

        [SupplyParameterFromQuery(Name = "zoom")]
        public decimal? InitialZoom { get; set; }

        [Parameter]
        public string StationName { get; set; }

        protected MapMode MapMode { get; set; }

        [Inject]
        protected OrganizerState StationState { get; set; }

        protected GeoReferencedPicture? StaticImageMap { get; set; }

        protected MapZoomModel? ZoomLevel { get; set; }

        protected OrganizerStationViewModel? AktuelleStation { get; set; }

        [Inject]
        protected IOrganizerService MapService { get; set; } = default!;

        [Inject]
        protected IPositionTypeService PositiontypeService { get; set; } = default!;

        protected IntrodutionLayer? IntroLayer { get; set; }

        protected bool ShowIntroLayer { get; set; } = false;

        [CascadingParameter]
        protected databinding.Blazor.Core.Error Error { get; set; } = default!;

        protected bool IsDetailVisible { get; set; }

        /// <summary>
        /// Every failure inside the try block goes to the cascading Error handler. In that case
        /// positionen can stay null and the map is not rendered.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                IsNoLocationServiceVisible = true;
                ShowIntroLayer = true;

                // daten für die Kartenanzeige
                var mapInfo = await PathService.GetOrganizerMapInfoAsync(PathRoute!);

                // Ob die Stationsliste im StationState liegt
                if (StationState.TryGetStations(PathRoute!, out var storedStations))
                {
                    Log.Information("Stationen wurden aus StationState geholt (Kartenansicht)");
                    StationList = storedStations;
                }
                else
                {
                    // When the state has no stations for this path, stations and organizer types
                    // are fetched and both are stored in StationState under PathRoute. Later inits
                    // for the same path then take the cached branch and skip both calls.
                    StationList = await MapService.GetForPathAsync(PathRoute!);
                    var organizerTypes = await PositiontypeService.GetOrganizerTypesAsync(PathRoute!);

                    StationState.SetStations(PathRoute!, StationList);
                    StationState.SetCodes(PathRoute!, organizerTypes);
                }

                // Read from StationState instead of being kept locally, so it matches what
                // FilterChanged writes back for the same PathRoute.
                FilterCodes = StationState.GetSelectedCodes(PathRoute!);

                // Positionen für die Kartenanzeige
                positionen = mapInfo.Positions;
                StaticImageMap = mapInfo.MapReferencePicture;
                mittelpunktKarte = mapInfo.CenterOfMap;
                IntroLayer = mapInfo.IntroLayer;
                ZoomLevel = mapInfo.Zoom;

                // A DefaultZoom of 0 counts as unset. For example, a zoom of {0, 0, 0} becomes
                // default 14 with a range of 12 to 20. A null ZoomLevel is left null.
                if (ZoomLevel != null && ZoomLevel.DefaultZoom == 0)
                {
                    ZoomLevel.DefaultZoom = 14;
                    ZoomLevel.MinZoom = 12;
                    ZoomLevel.MaxZoom = 20;
                }

                #region Default Karte einstellungen

                // The query zoom is applied after the fallback and is used as given. For example,
                // ?zoom=16 replaces 14 with 16 without comparing it to MinZoom or MaxZoom.
                if (InitialZoom.HasValue)
                {
                    Log.Warning("Initial Zoom von {i} auf {n}", ZoomLevel!.DefaultZoom, InitialZoom);
                    ZoomLevel!.DefaultZoom = InitialZoom.Value;
                }
                // Both coordinates are needed; one alone leaves the map info center as it is. The
                // center object from mapInfo is changed in place.
                if (InitialLatitude.HasValue && InitialLongitude.HasValue)
                {
                    Log.Warning("Map Center von {@i} auf long: {lo} lat: {la}", mittelpunktKarte, InitialLongitude, InitialLatitude);
                    mittelpunktKarte!.Latitude = InitialLatitude.Value;
                    mittelpunktKarte!.Longitude = InitialLongitude.Value;
                }

                #endregion
            }
            catch (Exception ex)
            {
                Error.ProcessError(ex, "app");
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Runs after init and again whenever route parameters change. A code such as
        /// /p/OrganizerMapThema/X clears every selected code for the path, selects only X, and
        /// switches to SelectedMarker mode. Without a code, the mode becomes AllMarkers and the
        /// stored selection is not touched.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            #region Displayed Marker aus der URL wählen
            if (!string.IsNullOrWhiteSpace(SelectedStationCode))
            {
                StationState.UnSelectAllCodes(PathRoute!);
                MapMode = MapMode.SelectedMarker;
                StationState.UpdateSelectedCode(PathRoute!, SelectedStationCode, true);
            }
            else
            {
                MapMode = MapMode.AllMarkers;
            }
            #endregion

            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// Wired to both the ModalDialog's OnClose and its Ok button. Clearing the flag makes the
        /// next render send Hidden as true.
        /// </summary>
        protected void CloseNoLocationServiceDialog()
        {
            IsNoLocationServiceVisible = false;
            StateHasChanged();
        }

        /// <summary>
        /// Writes the one changed code into StationState and then reads the whole selection again.
        /// This keeps the FilterCodes passed to MapComponent equal to the shared per-path state.
        /// Errors go to Error and are not passed back to the checkbox.
        /// </summary>
        protected void FilterChanged(StationFilterCodeChanged filterCode)
        {
            try
            {
                StationState.UpdateSelectedCode(PathRoute!, filterCode.Code, filterCode.Value);
                FilterCodes = StationState.GetSelectedCodes(PathRoute!);

                Log.Information("Filtereinstellung {@Filter}", FilterCodes);
            }
            catch (Exception ex)
            {
                Error.ProcessError(ex, "app");
            }
        }

        /// <summary>
        /// Stays null until the swipe dialog has rendered once and the reference capture has set
        /// it.
        /// </summary>
        protected ModalSwipeDialog ModalSwipe { get; set; }

        /// <summary>
        /// Handles a marker click from MapComponent. When the map shows a single position, it does
        /// a full page load of the overview with the map-button flag, for example
        /// /p/OrganizerOverview/Name/true. Otherwise it loads the station by name and opens the
        /// swipe dialog only when a station came back.
        /// </summary>
        protected async Task OpenPosition(MapPositionEvent model)
        {
            try
            {
                var station = model.Position;
                var route = $"/{PathRoute}/OrganizerOverview/{station?.Name}/true";
                Log.Information("Navigationsanforderung zu {Route} (Besucht {Visited} {Ankunft})", route, station?.IsVisited, station?.VisitTime);
                if (model.IsSinglePositionDisplayed)
                {
                    NavigationManager.NavigateTo(route, true);
                    return;
                }

                // Setting this also fills the swipe dialog content and the PageCss style block in
                // the head on the next render.
                AktuelleStation = await MapService.GetStationByRouteAsync(PathRoute!, station?.Name);

                if(AktuelleStation is not null)
                    await ModalSwipe.InitialOpen();
            }
            catch (Exception ex)
            {
                Error.ProcessError(ex, "app");
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals for each call site, and Blazor's diffing depends on
        /// them. Keep them unique and stable when adding or moving nodes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(2, (string)Localizer["Mapview"]);
                title.AddContent(3, " | ");
                // The title is the localized Mapview text, then " | ", then the path name. When
                // PathInformation is null, the title ends with the separator.
                title.AddContent(4, ParameterState.PathInformation?.Name);
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n\r\n");

            builder.OpenComponent<HeadContent>(6);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(head =>
            {
                head.OpenElement(8, "link");
                head.AddAttribute(9, "href", CssHref);
                head.AddAttribute(10, "rel", "stylesheet");
                head.CloseElement();
                // A station style block appears only after a station has been loaded through
                // OpenPosition and its PageCss is not empty.
                if (!string.IsNullOrEmpty(AktuelleStation?.PageCss))
                {
                    head.OpenElement(11, "style");
                    head.AddContent(12, AktuelleStation.PageCss);
                    head.CloseElement();
                }
            }));
            builder.CloseComponent();

            if (positionen == null)
                return;

            builder.OpenComponent<MapComponent>(13);
            // The decimal DefaultZoom is cast to double for MapComponent's StartZoom.
            builder.AddComponentParameter(14, "StartZoom", (double)ZoomLevel!.DefaultZoom);
            builder.AddComponentParameter(15, "StaticImage", StaticImageMap);
            builder.AddComponentParameter(16, "ShowIntroductionLayerLargeDistance", ShowIntroLayer);
            builder.AddComponentParameter(17, "LargeInstanceLayer", IntroLayer);
            builder.AddComponentParameter(18, "CenterOfEvent", mittelpunktKarte);
            builder.AddComponentParameter(19, "UseEventMapOnly", true);
            builder.AddComponentParameter(20, "Stations", positionen);
            builder.AddComponentParameter(21, "FilterCodes", FilterCodes);
            builder.AddComponentParameter(22, "MapZoom", ZoomLevel);
            // Filled only on the StationName route and null on the other routes.
            builder.AddComponentParameter(23, "ShowPositionNameOnly", StationName);
            builder.AddComponentParameter(24, "OpenPositionCallback", EventCallback.Factory.Create<MapPositionEvent>(this, OpenPosition));
            builder.AddComponentParameter(25, "Mode", MapMode);
            builder.AddAttribute(26, "LocationServiceDisabled", (RenderFragment)(disabled =>
            {
                disabled.OpenComponent<ModalDialog>(27);
                disabled.AddComponentParameter(28, "OnClose", EventCallback.Factory.Create(this, CloseNoLocationServiceDialog));
                disabled.AddComponentParameter(29, "Hidden", (bool?)!IsNoLocationServiceVisible);
                disabled.AddAttribute(30, "ModalBody", (RenderFragment)(body =>
                {
                    body.OpenElement(31, "div");
                    body.AddAttribute(32, "class", "no-location-service");
                    body.AddMarkupContent(33, "<img src=\"/selvovan/images/StandortfreigabeBlockiert.jpg\" alt=\"Standortfreigabe ist deaktivert\">\r\n                        ");
                    body.OpenElement(34, "div");
                    body.AddAttribute(35, "class", "content-layer");
                    body.OpenElement(36, "button");
                    body.AddAttribute(37, "class", "button-b w-100");
                    body.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseNoLocationServiceDialog));
                    body.AddContent(39, (string)Localizer["Ok"]);
                    body.CloseElement();
                    body.CloseElement();
                    body.CloseElement();
                }));
                disabled.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(40, "\r\n    ");

            builder.OpenComponent<ModalSwipeDialog>(41);
            builder.AddComponentParameter(42, "CloseButtonText", (string)Localizer["GoToMap"]);
            builder.AddAttribute(43, "ChildContent", (RenderFragment)(swipe =>
            {
                swipe.OpenComponent<OrganizerStationInformation>(44);
                swipe.AddComponentParameter(45, "OrganizerStation", AktuelleStation);
                swipe.CloseComponent();
            }));
            // Captures the instance so OpenPosition can call InitialOpen on it.
            builder.AddComponentReferenceCapture(46, value => ModalSwipe = (ModalSwipeDialog)value);
            builder.CloseComponent();

            // The filter control reads codes directly from StationState on each render, so it
            // shows changes made by OnParametersSetAsync and FilterChanged.
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "ol-control button db-mapfilter");
            builder.AddAttribute(49, "id", "dbmapfilter");
            builder.OpenComponent<FilterCheckbox>(50);
            builder.AddComponentParameter(51, "Title", (string)Localizer["Filter"]);
            builder.AddComponentParameter(52, "SelectedStationCodes", StationState.GetSelectedCodes(PathRoute!));
            builder.AddComponentParameter(53, "StationFilterTypes", StationState.GetCodes(PathRoute!));
            builder.AddComponentParameter(54, "OnChanged", EventCallback.Factory.Create<StationFilterCodeChanged>(this, FilterChanged));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
