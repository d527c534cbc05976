/*
 * Holds the current path and its navigation items for the components that share it. Assigning
 * NavigationItems splits the list by Type into main, fixed and header lists and raises
 * NavigationItemsChanged. Assigning a PathInformation with a different route updates the logging
 * service name and raises PathChanged.
 */
using selvovan.Frontend.Client.Shared.Logging.Dto;
using Serilog;
using selvovan.ViewModel.Path;

namespace selvovan.Frontend.Client.Shared.Services;

public class RouteParameterState
{
    private PathViewModel? pathInformation;
    private List<NavigationItemViewModel> navigationItems;

    public List<NavigationItemViewModel> MainNavigationItems { get; private set; }

    public List<NavigationItemViewModel> FixedNavigationItems { get; private set; }

    public List<NavigationItemViewModel> HeaderNavigationItems { get; private set; }

    public List<NavigationItemViewModel> NavigationItems
    {
        get => navigationItems;
        set
        {
            Log.Information("Neue Navigations Items für {Pfad} gesetzt", pathInformation?.Name ?? "Keinen Pfad");

            navigationItems = value;
            // The value must not be null, since Where throws on null. Types Main, Fixed and Burger
            // give one main, one fixed and two header items, because Fixed items appear in both
            // the fixed and header lists.
            MainNavigationItems = value.Where(n => n.Type == "Main").ToList();
            FixedNavigationItems = value.Where(n => n.Type == "Fixed").ToList();
            HeaderNavigationItems = value.Where(n => n.Type is "Burger" or "Fixed").ToList();
            NavigationItemsChanged?.Invoke();
        }
    }

    public PathViewModel? PathInformation
    {
        get => pathInformation;
        set
        {
            // A value with the same route is ignored even if its other fields differ. A null value
            // also counts as the same when no path is set.
            if (value?.Route == pathInformation?.Route) return;

            RouteValuesDto.ServiceName = value?.Name;
            Log.Information("Pfad wurde gewechselt von {OriginalPfad} zu {NeuerPfad}", pathInformation?.Name ?? "Kein Pfad", value?.Name ?? "Kein Pfad");
            pathInformation = value;
            // The Task returned by the handlers is not awaited.
            PathChanged?.Invoke(pathInformation?.Route);
        }
    }

    public delegate void EmptyEvent();

    public delegate Task PathChangedHandler(string pathRoute);

    public event EmptyEvent NavigationItemsChanged;
    public event PathChangedHandler PathChanged;
}
