/*
 * Error page for a status code, reached by three routes that can add a correlation id or a path
 * route. ClearCache awaits the JavaScript function clearServiceWorkerCacheAndReload, then forces a
 * full load of "/" plus the path route, or of "/" alone when none is set.
 */
using selvovan.ViewModel.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace selvovan.Frontend.Client.Shared;

[Layout(typeof(MainLayout))]
[Route($"/Error/{{StatusCode:int}}")]
[Route($"/Error/{{StatusCode:int}}/{{CorrelationId}}")]
[Route($"/Error/{{PathRoute}}/{{StatusCode:int}}")]
public partial class ErrorPage : ComponentBase
{
    [Inject]
    public IStringLocalizer<LocalizationResource> Localizer { get; set; }

    [Parameter]
    public string? CorrelationId { get; set; }
    [Parameter]
    public int StatusCode { get; set; }

    [Inject]
    protected IJSRuntime JsRuntime { get; set; }

    [Inject]
    protected NavigationManager NavManager { get; set; }

    [Parameter]
    public string PathRoute { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
    }

    protected async Task ClearCache()
    {
        string backroute = "/";
        if (!string.IsNullOrWhiteSpace(PathRoute))
        {
            backroute = "/" + PathRoute;
        }

        await JsRuntime.InvokeVoidAsync("clearServiceWorkerCacheAndReload");

        // The third argument replaces the current history entry, so Back does not return to the
        // error page.
        NavManager.NavigateTo(backroute, true, true);
    }
}
