/*
 * Shows a single organizer station for a path route. On every parameter set it renews the
 * subscription that persists Model and QuizModel. It then takes the station from persisted state
 * under "organizerStation" if the key is present, and otherwise loads it by PathRoute and Route.
 * The render tree always emits the header with page CSS, and shows a splash screen while Model is
 * null. Once loaded, it shows the station information and, when MapButton is true, a link back to
 * the map. Dispose ends the persistence subscription.
 */
using selvovan.Frontend.Client.Organizer.Components;
using selvovan.Frontend.Client.Organizer.Services;
using selvovan.Frontend.Client.Shared.Components;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Quiz;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using Serilog;

namespace selvovan.Frontend.Client.Organizer.Pages
{
    /// <summary>
    /// MapButton is true when OrganizerMap navigates here from a single-position map, because that
    /// navigation appends /true.
    /// </summary>
    [Authorize("Organizer")]
    [Route("/{PathRoute}/OrganizerOverview/{Route}")]
    [Route("/{PathRoute}/OrganizerOverview/{Route}/{MapButton:bool}")]
    public class OrganizerOverview : PathPageBase, IDisposable
    {
        protected selvovan.ViewModel.Organizer.OrganizerStationViewModel? Model { get; set; }

        protected QuizViewModel? QuizModel { get; set; }

        /// <summary>
        /// Kept so that it can be disposed on the next parameter set and in Dispose.
        /// </summary>
        private PersistingComponentStateSubscription persistingState;

        [Parameter]
        public string Route { get; set; } = default!;

        [Parameter]
        public bool MapButton { get; set; }

        [CascadingParameter]
        protected databinding.Blazor.Core.Error Error { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                Log.Information("Die Organizer-Seite wurde initialisiert.");
            }
            catch (Exception ex)
            {
                Error.ProcessError(ex, "app");
            }

            await base.OnInitializedAsync();
        }

        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // Runs on every parameter change. Each call disposes the earlier subscription and
                // registers a new one.
                persistingState.Dispose();
                persistingState = ApplicationState.RegisterOnPersisting(PersistState);

                // TryTakeFromJson removes the entry once taken, so only the first parameter set
                // after a restore can use it. Later Route changes load the station from the
                // service.
                if (ApplicationState.TryTakeFromJson<selvovan.ViewModel.Organizer.OrganizerStationViewModel>("organizerStation", out var model))
                    Model = model;
                else
                    Model = await OrganizerService.GetStationByRouteAsync(PathRoute, Route);

                Log.Information("Die Organizer {Station} wurde geöffnet. Kam Besucher von Karte: {VonKarteNavigiert}", Model?.Name, MapButton);
            }
            catch (Exception ex)
            {
                Error.ProcessError(ex, "app");
            }

            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// Runs when the framework persists component state. It saves the current Model so the next
        /// render can skip the service call, and it saves QuizModel under its own key.
        /// </summary>
        private Task PersistState()
        {
            ApplicationState.PersistAsJson("organizerStation", Model);
            ApplicationState.PersistAsJson("quizQuestion", QuizModel);

            return Task.CompletedTask;
        }

        public void Dispose()
        {
            persistingState.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The header, meta tags and page CSS render even while the station is loading.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HeaderComponent>(0);
            builder.AddComponentParameter(1, "PageTitle", Model?.Name);
            builder.AddComponentParameter(2, "HeaderNavigationItems", ParameterState.HeaderNavigationItems);
            builder.AddComponentParameter(3, "PathInformation", ParameterState.PathInformation);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MetaTagComponent>(5);
                header.AddComponentParameter(6, "ServiceRoute", PathRoute);
                header.CloseComponent();
                header.AddMarkupContent(7, "\r\n    ");
                header.OpenElement(8, "link");
                header.AddAttribute(9, "href", CssHref);
                header.AddAttribute(10, "rel", "stylesheet");
                header.CloseElement();
                if (!string.IsNullOrWhiteSpace(Model?.PageCss))
                {
                    header.OpenElement(11, "style");
                    header.AddAttribute(12, "type", "text/css");
                    header.AddContent(13, Model.PageCss);
                    header.CloseElement();
                }
            }));
            builder.CloseComponent();

            // Model stays null while loading, and also when the service returned null or threw. In
            // all these cases the splash screen stays on screen.
            if (Model is null)
            {
                builder.OpenComponent<SplashScreen>(14);
                builder.AddComponentParameter(15, "Notification", "Einen Augenblick");
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(16, "article");
            builder.AddAttribute(17, "class", "content");
            builder.OpenComponent<OrganizerStationInformation>(18);
            builder.AddComponentParameter(19, "OrganizerStation", Model);
            builder.CloseComponent();
            // The link goes to the plain OrganizerMap route with no station or query values, so
            // the map opens at its default center and zoom.
            if (MapButton)
            {
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "content-layer");
                builder.OpenElement(22, "a");
                builder.AddAttribute(23, "href", "/" + PathRoute + "/OrganizerMap");
                builder.AddAttribute(24, "class", "start-pfad");
                builder.AddContent(25, (string)Localizer["GoToMap"]);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
