using selvovan.Frontend.Client.Timetable.Components;
using selvovan.Frontend.Client.Timetable.Services;
using selvovan.Frontend.Client.Shared.Components;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.Frontend.Client.Station.Components;
using selvovan.Frontend.Client.Quiz.Components;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Quiz;
using selvovan.ViewModel.Station;
using selvovan.ViewModel.Timetable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Serilog;
using databinding.Blazor.Core;
using TimetableListComponent = selvovan.Frontend.Client.Timetable.Components.TimetableList;

namespace selvovan.Frontend.Client.Station.Pages;

/// <summary>
///     Eine einzelne Stationsübersicht, die Stationsbeschreibung, Fragen und evtuell passende Programm anzeigt
/// </summary>
[Authorize]
[Route("/{PathRoute}/Station/{Route}")]
[Route("/{PathRoute}/Station/{Route}/{MapButton:bool}")]
public class StationOverview : PathPageBase, IDisposable
{
    /// <summary>
    ///     Attribut für die CSS-Isolation der Seite
    /// </summary>
    private const string CssScope = "b-mjpv5q6xnf";

    /// <summary>
    /// Kept so the persistence registration can be removed; it is disposed and replaced on every
    /// parameter change.
    /// </summary>
    private PersistingComponentStateSubscription persistingState;

    /// <summary>
    ///     Info für die Station
    /// </summary>
    protected StationViewModel Model { get; set; }

    /// <summary>
    ///     Info um die Frage zu Beantworten
    /// </summary>
    protected QuizViewModel QuizModel { get; set; }

    /// <summary>
    ///     Programm die zu dieser Station gehören
    /// </summary>
    protected IEnumerable<TimetableViewModel> TimetableList { get; set; }

    /// <summary>
    /// Receives the cascaded error handler that all caught exceptions in this page are passed to.
    /// </summary>
    [CascadingParameter] protected Error Error { get; set; }

    /// <summary>
    ///     Stations-Service
    /// </summary>
    [Inject]
    protected IStationService StationService { get; set; }

    /// <summary>
    ///     Fragen-Service
    /// </summary>
    [Inject]
    protected IQuizService QuizService { get; set; }

    /// <summary>
    ///     Programm-Service
    /// </summary>
    [Inject]
    protected ITimetableService TimetableService { get; set; }

    /// <summary>
    ///     Favoriten Service
    /// </summary>
    [Inject]
    protected IFavoriteService FavoriteService { get; set; }

    /// <summary>
    /// Program State
    /// </summary>
    [Inject]
    protected TimetableState TimetableState { get; set; }

    /// <summary>
    ///     Stations-Route
    /// </summary>
    [Parameter]
    public string Route { get; set; }

    /// <summary>
    ///     Gibt an ob der Kartenlink angezeigt werden soll
    /// </summary>
    [Parameter]
    public bool MapButton { get; set; }

    /// <summary>
    ///     Wird verwendet um die Stationsseite zu initialisieren
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            Log.Information("Die Station-Seite wurde initialisiert.");
        }
        catch (Exception exception)
        {
            Error.ProcessError(exception);
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    ///     Wird verwendet sobald sich die Parameter ändern
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Each step runs inside one try, so a failure leaves later values such as QuizModel or
        // TimetableList unset instead of crashing the page.
        try
        {
            // Registriere den Persistenz-Vorgang
            persistingState.Dispose();
            persistingState = ApplicationState.RegisterOnPersisting(PersistState);

            // Versucht vom Prerenderer senden zu lassen
            if (ApplicationState.TryTakeFromJson("station", out StationViewModel stationModel))
            {
                Model = stationModel;
            }
            else
            {
                // Station für Parameter laden
                Model = await StationService.GetStationByRouteAsync(PathRoute, Route);
            }

            // Quiz and programme are loaded only when a station was found; otherwise the page
            // keeps the splash screen.
            if (Model != null)
            {
                // Versucht vom Prerenderer senden zu lassen
                if (ApplicationState.TryTakeFromJson("quizQuestion", out QuizViewModel quizModel))
                {
                    QuizModel = quizModel;
                }
                else
                {
                    // Fragen für Station laden
                    QuizModel = await QuizService.GetQuizForPositionAsync(Model.Id);
                }

                // Versucht vom TimetableState zu laden
                if (TimetableState.TryGetForStation(PathRoute, Route, out var timetableList))
                {
                    // Cached items are used as they come from the state, without the station and
                    // date filter applied below.
                    TimetableList = timetableList;
                }
                // Versucht vom Prerenderer senden zu lassen
                else if (ApplicationState.TryTakeFromJson("programm", out timetableList))
                {
                    // Items from the prerenderer were already filtered before they were persisted.
                    TimetableList = timetableList;
                }
                else
                {
                    // Loads the whole programme of the event once and caches it, so later station
                    // pages of the same path can skip the request.
                    timetableList = await TimetableService.GetProgrammsAsync(PathRoute);

                    // In das State speichern
                    TimetableState.Set(PathRoute, timetableList);

                    // Nur für diese Station und ohne sind wo in der Vergangenheit
                    TimetableList = timetableList.Where(t => t.PositionRoute == Route && t.EventDate >= DateOnly.FromDateTime(DateTime.Today));
                }
            }
        }
        catch (Exception exception)
        {
            // Exceptions go to the shared error handler rather than to the render pipeline.
            Error.ProcessError(exception);
        }

        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Wird benutzt wenn ein Programmpunkt in der Liste der Programmpunkt auf den Stern clickt
    /// </summary>
    /// <param name="args">Programm und ob der Vorgang abgeschlossen ist</param>
    private async Task OnFavoriteToggle(TimetableFavoriteToggleEventArgs args)
    {
        try
        {
            // A false result or an exception marks the toggle as failed, so the list reverts its
            // optimistic change.
            args.Failed = !await FavoriteService.ToggleFavoriteAsync(PathRoute, args.Id);
        }
        catch (Exception exception)
        {
            args.Failed = true;
            Error.ProcessError(exception);
        }
    }

    /// <summary>
    ///     Speichert die vom Prerenderer geladene Station, Frage und Programmpunkte
    /// </summary>
    /// <returns></returns>
    private Task PersistState()
    {
        // Runs during prerendering and hands the loaded data to the browser, where
        // OnParametersSetAsync takes it under the same three keys instead of calling the API
        // again.
        ApplicationState.PersistAsJson("station", Model);
        ApplicationState.PersistAsJson("quizQuestion", QuizModel);
        ApplicationState.PersistAsJson("programm", TimetableList);

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        // Unregisters the persisting callback.
        persistingState.Dispose();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    ///     Baut die Stationsseite auf
    /// </summary>
    /// <param name="builder">Render-Baum</param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HeaderComponent>(0);
        builder.AddComponentParameter(1, "PageTitle", Model?.Name);
        builder.AddComponentParameter(2, "HeaderNavigationItems", ParameterState.HeaderNavigationItems);
        builder.AddComponentParameter(3, "PathInformation", ParameterState.PathInformation);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)RenderHeadContent);
        builder.CloseComponent();

        // Solange die Station lädt
        if (Model == null)
        {
            // Shown whenever Model is null, including after a failed or empty load, not only while
            // loading.
            builder.OpenComponent<SplashScreen>(5);
            builder.AddComponentParameter(6, "Notification", "Einen Augenblick");
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(7, "article");
        builder.AddAttribute(8, "class", "content");
        builder.AddAttribute(9, CssScope);

        builder.OpenComponent<StationInfoComponent>(10);
        builder.AddComponentParameter(11, "StationModel", Model);
        builder.CloseComponent();

        builder.OpenComponent<QuizQuestion>(12);
        builder.AddComponentParameter(13, "Model", QuizModel);
        // The quiz is tied to the station by its Id.
        builder.AddComponentParameter(14, "RelatedId", Model.Id);
        builder.CloseComponent();

        // Programm nur anzeigen, wenn es welche gibt
        if (TimetableList != null && TimetableList.Any())
        {
            // The separator and heading appear only together with a non-empty list.
            builder.AddMarkupContent(15, $"<hr {CssScope}>");

            builder.OpenElement(16, "h2");
            builder.AddAttribute(17, "class", "mb-3");
            builder.AddAttribute(18, CssScope);
            builder.AddContent(19, Localizer["Programm"].Value);
            builder.CloseElement();

            builder.OpenComponent<TimetableListComponent>(20);
            builder.AddComponentParameter(21, "PathRoute", PathRoute);
            builder.AddComponentParameter(22, "Data", TimetableList);
            // Missing icon ids pass null, which hides all favourite buttons in the list.
            builder.AddComponentParameter(23, "FavoriteActiveIcon", ParameterState.PathInformation?.FavoriteActiveIconId);
            builder.AddComponentParameter(24, "FavoriteIcon", ParameterState.PathInformation?.FavoriteIconId);
            // The list awaits this callback before checking Failed, so the service result decides
            // the rollback.
            builder.AddComponentParameter(25, "OnFavoriteClick", EventCallback.Factory.Create<TimetableFavoriteToggleEventArgs>(this, OnFavoriteToggle));
            builder.CloseComponent();
        }

        if (MapButton)
        {
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "content-layer");
            builder.AddAttribute(28, CssScope);

            builder.OpenElement(29, "a");
            builder.AddAttribute(30, "href", "/" + PathRoute + "/Kartenansicht");
            builder.AddAttribute(31, "class", "button-b");
            builder.AddAttribute(32, CssScope);
            builder.AddContent(33, Localizer["GoToMap"].Value);
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    ///     Meta-Tags und Stylesheets für den Kopf der Seite
    /// </summary>
    /// <param name="builder">Render-Baum</param>
    private void RenderHeadContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MetaTagComponent>(0);
        builder.AddComponentParameter(1, "ServiceRoute", PathRoute);
        builder.CloseComponent();

        builder.OpenElement(2, "link");
        builder.AddAttribute(3, "href", CssHref);
        builder.AddAttribute(4, "rel", "stylesheet");
        builder.AddAttribute(5, CssScope);
        builder.CloseElement();

        // Eigenes CSS der Station
        if (!string.IsNullOrWhiteSpace(Model?.PageCss))
        {
            builder.OpenElement(6, "style");
            builder.AddAttribute(7, "type", "text/css");
            builder.AddAttribute(8, CssScope);
            builder.AddContent(9, Model.PageCss);
            builder.CloseElement();
        }
    }
}
