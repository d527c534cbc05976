using databinding.Blazor.Core;
using selvovan.Frontend.Client.Shared.Authentication;
using selvovan.Frontend.Client.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using selvovan.ViewModel.Resources;

namespace selvovan.Frontend.Client.Shared;

public class Routes : ComponentBase
{
    [Inject]
    private IStringLocalizer<LocalizationResource> Localizer { get; set; }

    [CascadingParameter]
    protected Error MessageHandler { get; set; }

    [Inject]
    protected IJSRuntime JsRuntime { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Sets up routing for the app. Authentication state is cascaded, and matched routes go
            // through AuthorizeRouteView with NavMainLayout as the default layout. Unknown URLs
            // render a 404 ErrorPage inside MainLayout. When authorization fails, signed-in users
            // are sent to RedirectToError with 404 and everyone else to RedirectToLogin. If
            // initialization throws, a browser function clears the service worker cache and
            // reloads, and the error then goes to the cascaded Error handler.
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // The JS call runs before the error is reported, so if that call throws, ProcessError
            // is never reached.
            await JsRuntime.InvokeVoidAsync("clearServiceWorkerCacheAndReload");
            MessageHandler.ProcessError(ex, "app");
        }
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CascadingAuthenticationState>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<Router>(2);
            // The router looks for routable components in the assembly that contains Program.
            __builder2.AddComponentParameter(3, "AppAssembly", typeof(Program).Assembly);
            __builder2.AddAttribute(4, "Found", (RenderFragment<RouteData>)(routeData => __builder3 =>
            {
                __builder3.OpenComponent<AuthorizeRouteView>(5);
                __builder3.AddComponentParameter(6, "RouteData", routeData);
                __builder3.AddComponentParameter(7, "DefaultLayout", typeof(NavMainLayout));
                __builder3.AddAttribute(8, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => __builder4 =>
                {
                    // A missing Identity counts as not signed in, so that user goes to the login
                    // redirect, not the error page.
                    if (context.User.Identity?.IsAuthenticated ?? false)
                    {
                        __builder4.OpenComponent<RedirectToError>(9);
                        __builder4.AddComponentParameter(10, "RouteData", routeData);
                        __builder4.AddComponentParameter(11, "StatusCode", 404);
                        __builder4.CloseComponent();
                    }
                    else
                    {
                        __builder4.OpenComponent<RedirectToLogin>(12);
                        __builder4.AddComponentParameter(13, "RouteData", routeData);
                        __builder4.CloseComponent();
                    }
                }));
                __builder3.CloseComponent();
            }));
            __builder2.AddAttribute(14, "NotFound", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<LayoutView>(15);
                // Unknown URLs use MainLayout rather than the default NavMainLayout that matched
                // routes get.
                __builder3.AddComponentParameter(16, "Layout", typeof(MainLayout));
                __builder3.AddAttribute(17, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<ErrorPage>(18);
                    __builder4.AddComponentParameter(19, "StatusCode", 404);
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
