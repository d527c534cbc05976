/*
 * Renders the icon menu for the current path's main navigation items inside an AuthorizeView, so
 * the menu shows only for authorized users. It subscribes to RouteParameterState's item changes
 * and to browser location changes, and either one triggers a re-render. On a location change it
 * first recomputes the relative path. Each item's route is compared with that path to pick the
 * active or normal icon. Dispose removes both subscriptions, which OnInitializedAsync added.
 */
using databinding.Blazor.Core;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Path;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;

namespace selvovan.Frontend.Client.Shared;

public class NavMenu : ComponentBase, IDisposable
{
    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    private string currentRelativePath = string.Empty;

    [Inject]
    protected RouteParameterState ParameterState { get; set; }

    [CascadingParameter]
    public Error Error { get; set; }

    protected override async Task OnInitializedAsync()
    {
        ParameterState.NavigationItemsChanged += StateChanged;
        NavigationManager.LocationChanged += LocationChanged;
        SetCurrentRelativePath();

        await base.OnInitializedAsync();
    }

    void SetCurrentRelativePath()
    {
        var relative = NavigationManager.ToBaseRelativePath(NavigationManager.Uri);
        // Drops everything up to and including the first slash, leaving the part after the path
        // segment: "myPath/Overview" has its slash at index 6, so Remove(0, 7) gives "Overview".
        // With no slash, IndexOf returns -1 and Remove(0, 0) keeps the whole string.
        currentRelativePath = relative.Remove(0, relative.IndexOf('/') + 1);
    }

    void StateChanged()
    {
        StateHasChanged();
    }

    void LocationChanged(object sender, LocationChangedEventArgs e)
    {
        SetCurrentRelativePath();
        StateChanged();
    }

    private bool IsCurrent(string route)
    {
        // Routes match case-insensitively, but "Kartenansicht" is compared with ==, so only that
        // exact casing marks the "Overview" item as current.
        var isRouteCurrent = currentRelativePath.Equals(route, StringComparison.OrdinalIgnoreCase);

        var isOverview = currentRelativePath == "Kartenansicht"
                         && "Overview".Equals(route, StringComparison.OrdinalIgnoreCase);

        return isRouteCurrent || isOverview;
    }

    public void Dispose()
    {
        ParameterState.NavigationItemsChanged -= StateChanged;
        NavigationManager.LocationChanged -= LocationChanged;

        GC.SuppressFinalize(this);
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<AuthorizeView>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment<AuthenticationState>)(context => __builder2 =>
        {
            __builder2.OpenElement(2, "nav");
            __builder2.AddAttribute(3, "id", "mainMenu");
            __builder2.AddAttribute(4, "class");
            __builder2.AddAttribute(5, "b-fjauahbldn");

            if (ParameterState.MainNavigationItems != null && ParameterState.MainNavigationItems.Any())
            {
                foreach (NavigationItemViewModel item in ParameterState.MainNavigationItems)
                {
                    // The active icon is used only when the item is current and has an
                    // ActiveIconId; otherwise the normal IconId is used.
                    var iconSource = IsCurrent(item.Route) && item.ActiveIconId != null
                        ? "/File/" + item.ActiveIconId
                        : "/File/" + item.IconId;

                    __builder2.OpenElement(6, "a");
                    __builder2.AddAttribute(7, "class");
                    // With no PathInformation the null route concatenates as empty, so an item
                    // routed "Overview" links to "/Overview".
                    __builder2.AddAttribute(8, "href", ParameterState.PathInformation?.Route + "/" + item.Route);
                    __builder2.AddAttribute(9, "b-fjauahbldn");
                    __builder2.OpenElement(10, "img");
                    __builder2.AddAttribute(11, "src", iconSource);
                    __builder2.AddAttribute(12, "alt", item.Title);
                    __builder2.AddAttribute(13, "title", item.Title);
                    __builder2.AddAttribute(14, "class", "menu-item");
                    __builder2.AddAttribute(15, "b-fjauahbldn");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
            }

            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
