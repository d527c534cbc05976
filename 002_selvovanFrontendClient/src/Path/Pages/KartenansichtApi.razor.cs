using databinding.Blazor.Core;
using Serilog;

using selvovan.Frontend.Client.Quiz.Components;
using selvovan.Frontend.Client.Shared.Components;
using selvovan.Frontend.Client.Shared.Models;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.Frontend.Client.Station.Components;
using selvovan.Frontend.Client.Timetable.Components;
using selvovan.Frontend.Client.Timetable.Services;
using databinding.Blazor.Map;
using databinding.Blazor.Map.ViewModel;
using databinding.Blazor.Map.ViewModel.GeoLocation;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Quiz;
using selvovan.ViewModel.Station;
using selvovan.ViewModel.Timetable;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using selvovan.ViewModel.Map;

namespace selvovan.Frontend.Client.Path.Pages;

[Authorize]
[Route("/{PathRoute}/Kartenansicht")]
[Route("/{PathRoute}/Kartenansicht/{StationName}")]
[Route("/{PathRoute}/KartenansichtThema/{SelectedStationCode}")]
public partial class KartenansichtApi : PathPageBase
{
  #region Parameter
  /// <summary>
  /// Url Parameter um im Diagnosemodus die Position manuell zu setzen
  /// </summary>
  [SupplyParameterFromQuery(Name = "long")]
  public double? InitialLongitude { set; get; }
  [SupplyParameterFromQuery(Name = "lat")]
  public double? InitialLatitude { set; get; }
  /// <summary>
  /// Mindestzoomstufe des Nutzers für die Karte
  /// </summary>
  [SupplyParameterFromQuery(Name = "zoom")]
  public decimal? InitialZoom { set; get; }

  /// <summary>
  /// Name der Station, die als einzige Position angezeigt wird.
  /// </summary>
  [Parameter]
  public string StationName { get; set; } = default!;

  /// <summary>
  /// Code der Station, die als einzige ausgewählt wird.
  /// </summary>
  [Parameter]
  public string SelectedStationCode { get; set; } = string.Empty;
  #endregion

  #region Variablen der gesamten Komponente

  [CascadingParameter]
  protected Error Error { set; get; } = default!;

  #endregion
  #region Variablen für den Code
  /// <summary>
  /// In diesem Feld wird der bei der Initialisierung der Seite abgeholte Zustand der Positionen gespeichert.
  /// </summary>
  IList<MapPositionModel>? positionen;

  private GpsSignal? mittelpunktKarte;
  #endregion

  #region Methoden für die Komponente

  /// <summary>
  /// Die Methode wird automatisch vom Framework durch Blazor aufgerufen.
  /// Hier werden die benötigten Daten geladen.
  /// </summary>
  protected override async Task OnInitializedAsync()
  {
    try
    {
      // The location hint and the intro layer are switched on each time the page is initialised.
      IsNoLocationServiceVisible = true;
      ShowIntroLayer = true;
      var mapInfos = await PathService.GetMapInfoAsync(PathRoute);

      var filter = await PositiontypeService.GetPublicTypesAsync(PathRoute);
      // The public position types are stored in the session state first, so that the selected
      // codes read on the next line are based on them.
      StationState.SetCodes(PathRoute, filter);
      FilterCodes = StationState.GetSelectedCodes(PathRoute);

      positionen = mapInfos.Positions;
      StaticImageMap = mapInfos.MapReferencePicture;
      mittelpunktKarte = mapInfos.CenterOfMap;
      IntroLayer = mapInfos.IntroLayer;
      ZoomLevel = mapInfos.Zoom;
      // A default zoom of 0 counts as "not configured". In that case the fallback values are set
      // together: default 14, minimum 12, maximum 20.
      if (ZoomLevel?.DefaultZoom == 0)
      {
        ZoomLevel.DefaultZoom = 14;
        ZoomLevel.MinZoom = 12;
        ZoomLevel.MaxZoom = 20;
      }

      // The query value "zoom" overrides only the default zoom. Minimum and maximum stay as
      // configured, and the change is logged as a warning.
      if (InitialZoom != null)
      {
        Log.Warning("Initial Zoom von {i} auf {n}",
          ZoomLevel.DefaultZoom, InitialZoom);
        ZoomLevel.DefaultZoom = (decimal)InitialZoom;
      }

      // The center is overridden only when both "lat" and "long" are given. The values are written
      // into the center object loaded from the map info.
      if (InitialLatitude != null && InitialLongitude != null)
      {
        Log.Warning("Map Center von {@i} auf long: {lo} lat: {la}",
          mittelpunktKarte, InitialLongitude, InitialLatitude);
        mittelpunktKarte.Latitude = (double)InitialLatitude;
        mittelpunktKarte.Longitude = (double)InitialLongitude;
      }
    }
    catch (Exception ex)
    {
      // Melden einer DB Verbindungsverlust
      Error.ProcessError(ex, "app");
    }
    // This also runs when loading failed, so the base class initialises anyway. Errors are passed
    // to the cascading Error handler and are not rethrown.
    await base.OnInitializedAsync();
  }

  /// <summary>
  /// Runs on every parameter change, after OnInitializedAsync on first render. With a station code
  /// in the route, all filter codes are cleared first so that only this station stays selected, and
  /// the map switches to the small single-station mode. Without one, the mode is always reset to
  /// Normal.
  /// </summary>
  protected override async Task OnParametersSetAsync()
  {
    // Check for 'SelectedStationCode' parameter
    if (!string.IsNullOrWhiteSpace(SelectedStationCode))
    {
      StationState.UnSelectAllCodes(PathRoute);
      MapMode = MapMode.SingleStationSmall;
      StationState.UpdateSelectedCode(PathRoute, SelectedStationCode, true);
    }
    else
    {
      MapMode = MapMode.Normal;
    }
    await base.OnParametersSetAsync();
  }

  protected void CloseNoLocationServiceDialog()
  {
    // Hiding the dialog only sets this flag. StateHasChanged is called explicitly because the
    // method is also used as the dialog's OnClose callback.
    IsNoLocationServiceVisible = false;
    StateHasChanged();
  }

  /// <summary>
  /// Wird aufgerufen, wenn eine der Filter verändert wird.
  /// </summary>
  /// <param name="filterCode">Der Filtercode, der verändert wurde</param>
  protected void FilterChanged(StationFilterCodeChanged filterCode)
  {
    try
    {
      // The session state is changed first and the list is then read back from it, so the map and
      // the checkbox component see the same selection.
      StationState.UpdateSelectedCode(PathRoute, filterCode.Code, filterCode.Value);
      FilterCodes = StationState.GetSelectedCodes(PathRoute);
      Log.Information("Filtereinstellung {@Filter}", FilterCodes);
    }
    catch (Exception ex)
    {
      Error.ProcessError(ex, "app");
    }
  }
  #endregion
  #region Swipe Area

  protected ModalSwipeDialog ModalSwipe {get;set;}

  #endregion
  #region HTML
  protected async Task OpenPosition(MapPositionEvent model)
  {
    try
    {
      MapPositionModel? pos = model?.Position;
      // The trailing "true" segment is part of the station route used for full navigation.
      var route = $"/{PathRoute}/Station/{pos?.Name}/true";
      Log.Information("Navigationsanforderung zu {Route} " + "(Besucht {Visited} {Ankunft})",
        route, pos?.IsVisited, pos?.VisitTime);
      // In single-position display the page is reloaded fully at the station route instead of
      // opening the swipe dialog, and no station, timetable or quiz data is loaded here.
      if (model.IsSinglePositionDisplayed)
      {
        NavigationManager.NavigateTo(route, true);
      }
      else
      {
        // Inhalte der Station neu laden
        AktuelleStation = await MapService.GetStationByRouteAsync(PathRoute, pos?.Name);
        if (AktuelleStation != null)
        {
          // Uses the program cached in the session for this station, so that reopening a station
          // does not fetch the timetable again.
          if(TimetableState.TryGetForStation(PathRoute, AktuelleStation.RouteName, out var program))
          {
            TimetableList = program;
          }
          else
          {
            // Aktualisierung der Timetable Einträge
            program = await TimetableService.GetProgrammsAsync(PathRoute);
            // The whole program for the route is cached, not just this station's part, so later
            // stations can be served from the cache.
            TimetableState.Set(PathRoute, program);
            // Only on this cache-miss path is the full program filtered to this station and to
            // entries dated today or later. The cached path assigns what TryGetForStation returns
            // as it is.
            TimetableList = program.Where(t => t.PositionRoute == AktuelleStation.RouteName && t.EventDate >= DateOnly.FromDateTime(DateTime.Today));
          }
          // The dialog is opened before the quiz is loaded. The quiz is fetched by the station Id
          // and only fills in once the call returns.
          await ModalSwipe.InitialOpen();
          QuizModel = await QuizService.GetQuizForPositionAsync(AktuelleStation.Id);
        }
      }
    }
    catch (Exception ex)
    {
      Error.ProcessError(ex, "app");
    }
  }

  protected IntrodutionLayer? IntroLayer { set; get; }
  protected bool ShowIntroLayer { set; get; }
  protected bool IsDetailVisible { set; get; } = false;
  /// <summary>
  /// Wird aufgerufen, wenn der Favoriten-Status in der Timetable umgeschaltet wird.
  /// </summary>
  /// <param name="args">Die Informationen zur Id und wohin die Anfrage hin soll</param>
  private async Task OnFavoriteToggle(TimetableFavoriteToggleEventArgs args)
  {
    // Melden einer DB Verbindungsverlust
    try
    {
      // A false result or an exception marks the toggle as failed in the event arguments, so the
      // timetable component can react to it.
      args.Failed = !await FavoriteService.ToggleFavoriteAsync(PathRoute, args.Id);
    }
    catch (Exception ex)
    {
      args.Failed = true;
      Error.ProcessError(ex, "app");
    }
  }
  #endregion
  #region Eigenschaften

  /// <summary>
  /// Darstellungsmodus der Karte.
  /// </summary>
  protected MapMode MapMode { get; set; }

  /// <summary>
  /// Zustand der Stationsfilter aus der Sitzung.
  /// </summary>
  [Inject]
  protected StationState StationState { get; set; } = default!;

  /// <summary>
  /// Georeferenziertes Bild der Karte.
  /// </summary>
  protected GeoReferencedPicture? StaticImageMap { get; set; }

  /// <summary>
  /// Zoomstufen der Karte.
  /// </summary>
  protected MapZoomModel? ZoomLevel { get; set; }

  /// <summary>
  /// Datenbereitstellung für die Timetable
  /// </summary>
  protected IEnumerable<TimetableViewModel>? TimetableList { get; set; }

  /// <summary>
  /// Der angeklickte Station-Wert, der angezeigt wird.
  /// Hier werden nur die Daten gehalten.
  /// </summary>
  protected StationViewModel? AktuelleStation { get; set; }

  /// <summary>
  /// Daten des zu der Position gehörenden Quizes
  /// </summary>
  protected QuizViewModel? QuizModel { get; set; }

  /// <summary>
  /// Der Service, der die Daten für die Stationen bereitstellt.
  /// </summary>
  [Inject]
  protected IStationService MapService { set; get; } = default!;

  /// <summary>
  /// Der Service, der die Daten für die Timetable bereitstellt.
  /// </summary>
  [Inject]
  protected ITimetableService TimetableService { set; get; } = default!;

  /// <summary>
  /// Der Service, der die Daten für den Quizes bereitstellt.
  /// </summary>
  [Inject]
  protected IQuizService QuizService { set; get; } = default!;

  /// <summary>
  /// Der Service, der abfragt, welche Kategorien angezeigt werden dürfen.<br/>
  /// </summary>
  /// <returns>Liste der öffentlichen Kategorien</returns>
  [Inject]
  protected IPositionTypeService PositiontypeService { set; get; } = default!;

  /// <summary>
  /// Serivce für schnellen Zgriff, welche Timetable Einträge als Favoriten gelten
  /// </summary>
  [Inject]
  protected IFavoriteService FavoriteService { set; get; } = default!;

  /// <summary>
  /// Die Anzeige des GPS-Icon hängt davon ab, ob die Anwendung Zugriff auf den Standort hat oder nicht.
  /// Wenn einmalig eine entsprechende Meldung aufgezeigt wurde, dann wird diese nicht nochmals angezeigt.
  /// </summary>
  protected bool IsNoLocationServiceVisible { get; set; } = true;

  /// <summary>
  /// Die aktuell ausgewählten Filtercodes.
  /// </summary>
  protected List<string> FilterCodes { get; set; } = new List<string>();

  /// <summary>
  /// Timetable Liste aus der Sitzung.
  /// </summary>
  [Inject]
  protected TimetableState TimetableState { get; set; } = default!;

  #endregion
}
