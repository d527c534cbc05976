/*
 * Base class for pages under a path route. When PathRoute differs from the path held in the shared
 * RouteParameterState, it loads the path information and navigation items. Values persisted during
 * prerendering are used before any service call. Derived pages must call base OnInitializedAsync,
 * which captures the auth state that OnParametersSetAsync and the role check rely on. A persisting
 * subscription writes the current items and path, and it is disposed on failure and in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using selvovan.ViewModel.Interfaces;
using Serilog;
using selvovan.ViewModel.Path;
using selvovan.ViewModel.Resources;

namespace selvovan.Frontend.Client.Shared.Services;

public abstract class PathPageBase : ComponentBase, IDisposable
{
    private bool baseCalled;
    private PersistingComponentStateSubscription persistingState;
    private AuthenticationState currentAuthState;

    [Inject]
    protected PersistentComponentState ApplicationState { get; set; }

    [Inject]
    public IStringLocalizer<LocalizationResource> Localizer { get; set; }

    [Inject]
    public RouteParameterState ParameterState { get; set; }

    [Inject]
    protected IPathService PathService { get; set; }

    [Inject]
    protected IOrganizerService OrganizerService { get; set; }

    [Inject]
    protected IJSRuntime JsRuntime { get; set; }

    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    [CascadingParameter]
    public Task<AuthenticationState> AuthState { get; set; }

    protected string CssHref { get; set; } = string.Empty;

    [Parameter]
    public string PathRoute { get; set; } = string.Empty;

    protected override async Task OnInitializedAsync()
    {
        // AuthState must be cascaded; awaiting a null task throws.
        currentAuthState = await AuthState;
        baseCalled = true;
    }


    protected override async Task OnParametersSetAsync()
    {
        if (!baseCalled)
        {
            throw new InvalidOperationException("OnInitializedAsync muss die Basis Methode aufrufen.");
        }

        try
        {
            // Registered on every parameter set, so persisted state holds the latest path and
            // items; the earlier subscription is disposed first.
            persistingState.Dispose();
            persistingState = ApplicationState.RegisterOnPersisting(PersistPathInformation);


            if (!string.IsNullOrWhiteSpace(PathRoute))
            {
                // The route comparison is case-sensitive, and an unchanged route skips all
                // loading, so moving between pages of the same path keeps the existing items.
                if (PathRoute != ParameterState.PathInformation?.Route)
                {
                    Logging.Dto.RouteValuesDto.ServiceName = PathRoute;

                    Log.Information("Pfad Informationen und Navigationsitems holen für {Pfad}", PathRoute);

                    // TryTakeFromJson removes the entry once it has been read, so only the first
                    // load after prerendering uses persisted data; later route changes call the
                    // service.
                    if (ApplicationState.TryTakeFromJson<PathViewModel>("pathInformation", out var pathInformation))
                    {
                        ParameterState.PathInformation = pathInformation;
                    }
                    else
                    {
                        ParameterState.PathInformation = await PathService.GetAsync(PathRoute);
                    }

                    // When no path is found, the existing navigation items are kept and the user
                    // is sent to the 404 page.
                    if (ParameterState.PathInformation != null)
                    {
                        if (ApplicationState.TryTakeFromJson<List<NavigationItemViewModel>>("navigationItems", out var navigationItems))
                        {
                            ParameterState.NavigationItems = navigationItems;
                        }
                        else
                        {
                            ParameterState.NavigationItems = await GetNavigationItemsByRole();
                        }
                    }
                    else
                    {
                        NavigationManager.NavigateTo("/Error/404");
                    }
                }
            }

            // Set even for an empty PathRoute, which yields "/api/Path/GetCss/".
            CssHref = "/api/Path/GetCss/" + PathRoute;
        }
        catch (Exception e)
        {
            persistingState.Dispose();

            Log.Error(e, "PathPageBase hat eine Exception geworfen {Message}", e.Message);
            throw;
        }

        await base.OnParametersSetAsync();
    }

    private async Task<List<NavigationItemViewModel>> GetNavigationItemsByRole()
    {
        // Only users who are signed in and have the Organizer-Selvovan role get items from the
        // organizer service.
        if (currentAuthState?.User.Identity?.IsAuthenticated ?? false)
        {
            if (currentAuthState.User.IsInRole("Organizer-Selvovan"))
            {
                return await OrganizerService.GetNavigationItemsAsync(ParameterState.PathInformation!.Id);
            }
        }
        
        // For other users the fetched list is assigned here and assigned again by the caller. Each
        // assignment re-splits the items and raises NavigationItemsChanged.
        return ParameterState.NavigationItems = await PathService.GetNavigationItemsAsync(ParameterState.PathInformation!.Id);
    }

    private Task PersistPathInformation()
    {
        // These keys are the ones read back in OnParametersSetAsync; null values are stored as
        // they are.
        ApplicationState.PersistAsJson("navigationItems", ParameterState.NavigationItems);
        ApplicationState.PersistAsJson("pathInformation", ParameterState.PathInformation);

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        persistingState.Dispose();

        GC.SuppressFinalize(this);
    }
}
