/*
 * On initialization, navigates to Error/{pathRoute}/{StatusCode} with a forced full load that
 * replaces the current history entry.
 */
using Microsoft.AspNetCore.Components;

namespace selvovan.Frontend.Client.Shared.Components;

public partial class RedirectToError : ComponentBase
{
    [Inject] 
    private NavigationManager Navigation { get; set; }

    [Parameter] 
    public int StatusCode { get; set; }
    [Parameter] 
    public RouteData RouteData { get; set; }
	
    protected override void OnInitialized()
    {
        // Without RouteData the segment is empty, so status 404 gives Error//404.
        var pathRoute = RouteData?.RouteValues["pathRoute"];
        Navigation.NavigateTo($"Error/{pathRoute}/{StatusCode}", true, true);
    }
}
