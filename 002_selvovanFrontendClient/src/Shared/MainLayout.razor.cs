/*
 * Builds the page shell: a container with a "Header" section outlet, a main element holding the
 * routed page Body, and a footer wrapping a "Footer" section outlet. An update detector and a
 * toast host follow outside the container. Pages supply header and footer markup by section name,
 * while Body is whatever page the router selected.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace selvovan.Frontend.Client.Shared;

public class MainLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "main-container");
        // The b- attribute scopes the layout's isolated CSS rules to this element; each element
        // below carries the same one.
        __builder.AddAttribute(2, "b-bllhx2xz43");
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Sections.SectionOutlet>(3);
        __builder.AddComponentParameter(4, "SectionName", "Header");
        // The outlet itself is given interactive WebAssembly render mode; the footer outlet below
        // gets the same mode.
        __builder.AddComponentRenderMode(RenderMode.InteractiveWebAssembly);
        __builder.CloseComponent();
        __builder.AddMarkupContent(5, "\r\n\r\n    ");
        __builder.OpenElement(6, "main");
        __builder.AddAttribute(7, "class");
        __builder.AddAttribute(8, "b-bllhx2xz43");
        __builder.AddContent(9, Body);
        __builder.CloseElement();
        __builder.AddMarkupContent(10, "\r\n\r\n    ");
        __builder.OpenElement(11, "footer");
        __builder.AddAttribute(12, "class");
        __builder.AddAttribute(13, "b-bllhx2xz43");
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Sections.SectionOutlet>(14);
        __builder.AddComponentParameter(15, "SectionName", "Footer");
        __builder.AddComponentRenderMode(RenderMode.InteractiveWebAssembly);
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(16, "\r\n\r\n\r\n");
        __builder.OpenComponent<Shared.Components.UpdateAvailableDetector>(17);
        __builder.CloseComponent();
        __builder.AddMarkupContent(18, "\r\n");
        __builder.OpenComponent<Blazored.Toast.BlazoredToasts>(19);
        // Toasts show for 20 seconds with a progress bar at the bottom right, and they stay on
        // screen across page navigation because removal on navigation is switched off.
        __builder.AddComponentParameter(20, "Timeout", 20);
        __builder.AddComponentParameter(21, "Position", Blazored.Toast.Configuration.ToastPosition.BottomRight);
        __builder.AddComponentParameter(22, "ShowProgressBar", true);
        __builder.AddComponentParameter(23, "RemoveToastsOnNavigation", false);
        __builder.CloseComponent();
    }
}
