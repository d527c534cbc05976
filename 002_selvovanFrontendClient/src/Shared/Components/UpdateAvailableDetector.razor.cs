/*
 * Shows a reload button once JavaScript reports a new version. After the first render it passes a
 * .NET reference to registerForUpdateAvailableNotification, which can later call
 * OnUpdateAvailable. That call sets a flag and triggers a rerender.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace selvovan.Frontend.Client.Shared.Components;

public class UpdateAvailableDetector : ComponentBase
{
    [Inject]
    protected IJSRuntime JsRuntime { get; set; }

    [CascadingParameter]
    protected databinding.Blazor.Core.Error Error { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        try
        {
            if (firstRender)
            {
                await RegisterForUpdateAvailableNotification();
            }
        }
        catch (Exception e)
        {
            // Registration failures go to the cascaded Error handler instead of escaping the
            // render cycle.
            Error.ProcessError(e, $"UpdateNotifcation");
        }
    }

    private async Task RegisterForUpdateAvailableNotification()
    {
        await JsRuntime.InvokeVoidAsync("registerForUpdateAvailableNotification", DotNetObjectReference.Create(this), "OnUpdateAvailable");
    }

    private bool newVersionAvailable = false;

    [JSInvokable("OnUpdateAvailable")]
    public Task OnUpdateAvailable()
    {
        newVersionAvailable = true;
        // A call from JavaScript is not a Blazor UI event, so without this the button would not
        // appear until some other rerender.
        StateHasChanged();
        return Task.CompletedTask;
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (newVersionAvailable)
        {
            // The onclick is a plain DOM handler that calls a global JavaScript function, not a
            // Blazor event callback.
            __builder.AddMarkupContent(0, "<button type=\"button\" class=\"btn btn-warning shadow floating-update-button btn-reload\" onclick=\"clearServiceWorkerCacheAndReload()\" b-i9yealujwe>\r\n        Es ist eine neue Version verfügbar. Klicken Sie hier zum aktualisieren.\r\n    </button>");
        }
    }
}
