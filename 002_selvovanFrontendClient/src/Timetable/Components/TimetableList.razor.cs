using selvovan.Frontend.Client.Timetable.Services;
using selvovan.ViewModel.Resources;
using selvovan.ViewModel.Timetable;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace selvovan.Frontend.Client.Timetable.Components;

/// <summary>
///     Liste für alle Programm
/// </summary>
public class TimetableList : ComponentBase
{
    /// <summary>
    ///     Attribut für die CSS-Isolation der Komponente
    /// </summary>
    private const string CssScope = "b-ru2kmgbrk4";

    /// <summary>
    ///     Zustandsmodell für Programm
    /// </summary>
    [Inject] private TimetableState TimetableState { get; set; }

    /// <summary>
    /// Lokalisierer
    /// </summary>
    [Inject]
    protected IStringLocalizer<LocalizationResource> Localizer { get; set; }

    /// <summary>
    ///     Liste der Programm, die angezeigt werden sollen
    /// </summary>
    [Parameter]
    public IEnumerable<TimetableViewModel> Data { get; set; }

    /// <summary>
    ///     Pfad auf die sich die Seite bezieht
    /// </summary>
    [Parameter]
    public string PathRoute { get; set; }

    /// <summary>
    ///     Symbol "Favorit" wird angezeigt wenn FavoriteActiveIcon ebenfalls im Parameter gesetzt ist
    /// </summary>
    [Parameter]
    public Guid? FavoriteIcon { get; set; }

    /// <summary>
    ///     Symbol "Favorit ist aktiv" wird angezeigt wenn FavoriteIcon ebenfalls im Parameter gesetzt ist
    /// </summary>
    [Parameter]
    public Guid? FavoriteActiveIcon { get; set; }

    /// <summary>
    ///     Gibt an, ob die Filter neben der Liste angezeigt werden sollen, wenn der Bildschirm entsprechend breit ist
    /// </summary>
    [Parameter]
    public bool Inline { get; set; }

    /// <summary>
    ///     Action, die ausgeführt wird wenn der Favoritenstern angeklickt wird.
    /// </summary>
    [Parameter]
    public EventCallback<TimetableFavoriteToggleEventArgs> OnFavoriteClick { get; set; }


    /// <summary>
    ///     Gibt die Download-Route für eine Bild-Id zurück
    /// </summary>
    /// <param name="fileId"></param>
    /// <returns></returns>
    private static string GetFilePath(Guid fileId)
    {
        // Format "D" yields the hyphenated 32-digit form without braces, e.g.
        // /File/00000000-0000-0000-0000-000000000000 style, so the favourite icons hit the same
        // file route as the programme pictures.
        return $"/File/{fileId:D}";
    }

    /// <summary>
    /// Erstellt eine HTML-Repärsentation für den Zeitpunkt des Programms
    /// </summary>
    /// <param name="date">Datum</param>
    /// <param name="start">Uhrzeit</param>
    /// <returns></returns>
    private static string FormatEventDate(DateOnly date, TimeOnly? start)
    {
        string result = string.Empty;
        // The pattern gives abbreviated weekday, day and month with no year, e.g. "Fr. 07.06"; the
        // weekday name follows the current culture, so it is localised without the Localizer.
        result += date.ToString("ddd. dd.MM");

        // Items without a start time show only the date; with one, e.g. 14:30, the result becomes
        // "Fr. 07.06, 14:30".
        if (start.HasValue)
        {
            result += ", ";
            result += start.Value.ToString("HH:mm");
        }

        return result;
    }

    /// <summary>
    ///     Toggelt den Favoriten-Status von Programm
    /// </summary>
    /// <param name="timetable">Info von Programm</param>
    /// <returns></returns>
    private async Task OnFavClick(TimetableViewModel timetable)
    {
        // Toggle ohne das Backend zu fragen, falls das Backend abstürzt oder schlecht erreichbar ist
        bool newValue = !timetable.IsFavorite;
        // The model and the state are flipped before the callback runs, so the star changes at
        // once even when the backend is slow or unreachable.
        timetable.IsFavorite = newValue;
        TimetableState.UpdateFavorite(PathRoute, timetable.Id, newValue);

        // Falls jemand kümmert wenn etwas schief läuft
        // Soll stille fehle umgehen
        // Kommt gesammelt in den error handler
        if (OnFavoriteClick.HasDelegate)
        {
            TimetableFavoriteToggleEventArgs args = new TimetableFavoriteToggleEventArgs(timetable.Id, timetable.IsFavorite);
            await OnFavoriteClick.InvokeAsync(args);

            // The parent sets Failed during the awaited call; only then are state and model rolled
            // back, in the reverse order of the optimistic update. Without a parent delegate the
            // change always stays local.
            if (args.Failed)
            {
                // Toggle rückgängig machen
                TimetableState.UpdateFavorite(PathRoute, timetable.Id, !newValue);
                timetable.IsFavorite = !newValue;
            }
        }
    }

    /// <summary>
    /// Ändert den Wochentag dem Programm angezeigt werden sollen
    /// </summary>
    /// <param name="dayOfWeek">Wochentag</param>
    private void DayFilterChanged(DayOfWeek dayOfWeek)
    {
        // Wenn der Filter an ist aber der gcklickte Tag angeklickt wurde, den Filter auf all setzen
        // Ansonsten den Filter wie auf dem CLicked Tag laufen
        if (TimetableState.GetDayFilter(PathRoute) == dayOfWeek)
        {
            // Clicking the day that is already active clears the filter, so the same button
            // switches between that day and all days.
            TimetableState.SetDayFilter(PathRoute, null);
            return;
        }

        TimetableState.SetDayFilter(PathRoute, dayOfWeek);
    }

    /// <summary>
    /// Zeigt einen Hintergrund hinter den Wochentagen, welche ausgewählt sind
    /// </summary>
    /// <param name="dayOfWeek">Tag, der überprüft werden soll</param>
    /// <returns>NOTE: CSS-Klasse</returns>
    private string DayFilterActive(DayOfWeek dayOfWeek)
    {
        // Exactly one day can be active at a time, because the state holds one nullable day per
        // PathRoute.
        return TimetableState.GetDayFilter(PathRoute) == dayOfWeek ? "day-filter-active" : "";
    }

    /// <summary>
    ///     Berechnet die dargestellten Programm
    /// </summary>
    /// <returns>Gefilterte Programm</returns>
    private IEnumerable<TimetableViewModel> SelectedProgramms()
    {
        // Filters are applied lazily; the result is re-evaluated on each render, so toggling a
        // favourite with the favourite filter on removes the item immediately.
        var programms = Data;

        // Tag auswählen
        var dayFilter = TimetableState.GetDayFilter(PathRoute);
        if (dayFilter.HasValue)
        {
            // Matches on weekday only, not on date, so two Fridays in the data would both appear
            // under the Friday button.
            programms = programms.Where(p => p.EventDate.DayOfWeek == dayFilter.Value);
        }

        // Favoriten Filter
        if (TimetableState.GetFavoriteFilter(PathRoute))
        {
            programms = programms.Where(d => d.IsFavorite);
        }

        return programms;
    }

    /// <summary>
    ///     Baut die Filter und die Liste der Programm auf
    /// </summary>
    /// <param name="builder">Render-Baum</param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Filterleiste
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", Inline ? "filter-wrapper-inline" : "filter-wrapper");
        // The scope attribute must be added to every element by hand, since this class builds the
        // tree itself and gets no generated isolation attributes.
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "day-filters");
        builder.AddAttribute(5, CssScope);
        // Only Friday to Sunday get buttons; items on other weekdays are reachable only through
        // the unfiltered list.
        builder.AddContent(6, RenderDayFilterButton(DayOfWeek.Friday));
        builder.AddMarkupContent(7, " ");
        builder.AddContent(8, RenderDayFilterButton(DayOfWeek.Saturday));
        builder.AddMarkupContent(9, " ");
        builder.AddContent(10, RenderDayFilterButton(DayOfWeek.Sunday));
        builder.CloseElement();

        builder.OpenComponent<AuthorizeView>(11);
        builder.AddComponentParameter(12, "Policy", "User");
        // The favourite filter is shown only to users meeting the "User" policy; the
        // authentication state itself is not used.
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment<AuthenticationState>)(_ => RenderFavoriteFilter));
        builder.CloseComponent();
        builder.CloseElement();

        // Liste
        builder.OpenElement(14, "ul");
        builder.AddAttribute(15, "class", "programm-liste");
        builder.AddAttribute(16, CssScope);

        foreach (var programm in SelectedProgramms())
        {
            // Every item uses the same sequence number inside the loop, and no key is set, so the
            // diff matches items by position.
            builder.AddContent(17, RenderProgramm(programm));
        }

        builder.CloseElement();
    }

    /// <summary>
    ///     Schaltfläche für den Filter auf einen Wochentag
    /// </summary>
    /// <param name="dayOfWeek">Wochentag</param>
    private RenderFragment RenderDayFilterButton(DayOfWeek dayOfWeek) => builder =>
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "class", "button-b day-filter " + DayFilterActive(dayOfWeek));
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DayFilterChanged(dayOfWeek)));
        builder.AddAttribute(3, CssScope);
        builder.AddContent(4, Localizer[dayOfWeek.ToString()].Value);
        builder.CloseElement();
    };

    /// <summary>
    ///     Schaltfläche für den Favoriten-Filter, nur wenn beide Symbole gesetzt sind
    /// </summary>
    /// <param name="builder">Render-Baum</param>
    private void RenderFavoriteFilter(RenderTreeBuilder builder)
    {
        // Both icons are needed, because the button's image switches between them; with either
        // missing nothing is rendered.
        if (!FavoriteActiveIcon.HasValue || !FavoriteIcon.HasValue)
        {
            return;
        }

        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "class", "favorite-filter");
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TimetableState.ToggleFavoriteFilter(PathRoute)));
        builder.AddAttribute(3, CssScope);

        builder.OpenElement(4, "img");
        builder.AddAttribute(5, "src", TimetableState.GetFavoriteFilter(PathRoute) ? GetFilePath(FavoriteActiveIcon.Value) : GetFilePath(FavoriteIcon.Value));
        builder.AddAttribute(6, "alt");
        builder.AddAttribute(7, "class", "favorite-filter-icon");
        builder.AddAttribute(8, CssScope);
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    ///     Eintrag eines Programms in der Liste
    /// </summary>
    /// <param name="programm">Programm</param>
    private RenderFragment RenderProgramm(TimetableViewModel programm) => builder =>
    {
        builder.OpenElement(0, "li");
        builder.AddAttribute(1, "class", "programm-item");
        builder.AddAttribute(2, CssScope);

        builder.OpenComponent<AuthorizeView>(3);
        builder.AddComponentParameter(4, "Policy", "User");
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment<AuthenticationState>)(_ => RenderFavoriteToggle(programm)));
        builder.CloseComponent();

        builder.OpenElement(6, "a");
        // Builds a root-relative link such as /{PathRoute}/Programm/{Route}; neither segment is
        // escaped here.
        builder.AddAttribute(7, "href", "/" + PathRoute + "/Programm/" + programm.Route);
        builder.AddAttribute(8, "class", "programm-link");
        builder.AddAttribute(9, CssScope);

        builder.OpenElement(10, "img");
        builder.AddAttribute(11, "loading", "lazy");
        builder.AddAttribute(12, "class", "program-picture");
        // Unlike GetFilePath this uses the default Guid formatting of PictureId.
        builder.AddAttribute(13, "src", "/File/" + programm.PictureId);
        builder.AddAttribute(14, "alt");
        builder.AddAttribute(15, CssScope);
        builder.CloseElement();

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "programm-info");
        builder.AddAttribute(18, CssScope);

        builder.OpenElement(19, "h3");
        builder.AddAttribute(20, "class", "programm-title");
        builder.AddAttribute(21, CssScope);
        builder.AddContent(22, programm.Name);
        builder.CloseElement();

        builder.OpenElement(23, "p");
        builder.AddAttribute(24, "class", "programm-date");
        builder.AddAttribute(25, CssScope);
        builder.AddContent(26, FormatEventDate(programm.EventDate, programm.StartTime));
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    };

    /// <summary>
    ///     Favoritenstern eines Programms, nur wenn beide Symbole gesetzt sind
    /// </summary>
    /// <param name="programm">Programm</param>
    private RenderFragment RenderFavoriteToggle(TimetableViewModel programm) => builder =>
    {
        // Same rule as the favourite filter: without both icons no star is rendered, so users
        // cannot toggle favourites here.
        if (!FavoriteIcon.HasValue || !FavoriteActiveIcon.HasValue)
        {
            return;
        }

        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "class", "favorite-toggle");
        // The lambda captures this item, so each star toggles its own programme.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnFavClick(programm)));
        builder.AddAttribute(3, CssScope);

        builder.OpenElement(4, "img");
        builder.AddAttribute(5, "class", "favorite-icon");
        builder.AddAttribute(6, "src", programm.IsFavorite ? GetFilePath(FavoriteActiveIcon.Value) : GetFilePath(FavoriteIcon.Value));
        builder.AddAttribute(7, "alt");
        builder.AddAttribute(8, CssScope);
        builder.CloseElement();

        builder.CloseElement();
    };
}
