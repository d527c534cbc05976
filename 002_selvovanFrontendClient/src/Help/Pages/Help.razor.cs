/*
 * Renders the help page under /{PathRoute}/Hilfe for authorized users. A header component receives
 * the localized title plus the navigation items and path information from the inherited
 * ParameterState, and its child content carries the meta tags and the page stylesheet. Below the
 * header, an article holds a legend image, a fixed block of partners and credits, a button that
 * links to the imprint page of the same path, and a version line. Clicking the version line runs a
 * JavaScript function that clears the service worker cache and reloads the app.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using databinding.Blazor.Core;
using selvovan.Frontend.Client.Shared.Components;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Resources;

namespace selvovan.Frontend.Client.Help.Pages;

[Authorize]
[Route("/{PathRoute}/Hilfe")]
public class Help : PathPageBase
{
    /// <summary>
    /// Computed on every access from the assembly that contains Program. When that assembly has no
    /// version, the version line shows nothing after the colon.
    /// </summary>
    static string   Version   => typeof(Program).Assembly.GetName().Version?.ToString() ?? string.Empty;

    [CascadingParameter]
    public Error? Error { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Calls a browser function by name, so clearServiceWorkerCacheAndReload must exist in the
    /// page's JavaScript when the version line is clicked. The call returns nothing to .NET.
    /// </summary>
    protected async Task ReloadApp()
    {
        await JsRuntime.InvokeVoidAsync("clearServiceWorkerCacheAndReload");
    }

    /// <summary>
    /// Sequence numbers are fixed literals that Blazor uses to match frames between renders. New
    /// frames get new numbers rather than reusing or renumbering existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HeaderComponent>(0);
        builder.AddComponentParameter(1, "PageTitle", Localizer["Help"].Value);
        builder.AddComponentParameter(2, "HeaderNavigationItems", ParameterState.HeaderNavigationItems);
        builder.AddComponentParameter(3, "PathInformation", ParameterState.PathInformation);
        // This fragment renders inside the header component. The meta tag component gets the path
        // route as its service route, and the link loads the page stylesheet from CssHref.
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<MetaTagComponent>(5);
            childBuilder.AddComponentParameter(6, "ServiceRoute", PathRoute);
            childBuilder.CloseComponent();
            childBuilder.OpenElement(7, "link");
            childBuilder.AddAttribute(8, "href", CssHref);
            childBuilder.AddAttribute(9, "rel", "stylesheet");
            childBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenElement(10, "article");
        builder.AddAttribute(11, "class", "content");
        builder.AddMarkupContent(12, "<img class=\"info-legende\" src=\"/selvovan/images/LegendeInfoScreen.png\" alt=\"Legende der Symbole\">\n");
        builder.AddMarkupContent(13, """
            <div class="project-partner"><div class="partner-container"><div class="partner-Premium"><a href="https://www.partner-one.example"><img src="/selvovan/partner/Partner_Initiant_1.jpg" alt="Beispiel Projekte" loading="lazy" class="parter-img"></a></div>
                    <div class="partner-Normal"><a href="https://www.partner-two.example"><img src="/selvovan/partner/Partner_Initiant_2.jpg" alt="Muster Grafik AG" loading="lazy" class="parter-img"></a></div>
                    <div class="partner-Normal"><a href="https://www.partner-three.example"><img src="/selvovan/partner/Partner_Initiant_3.jpg" alt="Beispiel Software GmbH" loading="lazy" class="parter-img"></a></div>
                    <div class="partner-Normal"><a href="https://www.partner-four.example"><img src="/selvovan/partner/Partner_Initiant_4.jpg" alt="Beispielbüro Max Muster" loading="lazy" class="parter-img"></a></div>
                    <div class="partner-Normal"><a href="https://www.partner-five.example"><img src="/selvovan/partner/Partner_Initiant_5.jpg" alt="Erika Beispiel" loading="lazy" class="parter-img"></a></div></div>

                <p class="info-line">Inititiantin & Projektleitung:</p>
                <strong>BEISPIEL PROJEKTE GMBH</strong>, Musterstadt | <a class="help-link" href="https://www.partner-one.example">www.partner-one.example</a>

                <p class="info-line">Konzeption, Gestaltung & Videos:</p>
                <strong>MUSTER GRAFIK AG</strong>, Musterstadt | <a class="help-link" href="https://www.partner-two.example">www.partner-two.example</a>

                <p class="info-line">Konzeption, Technologie & App-Entwicklung:</p>
                <strong>Beispiel Software GmbH</strong>, Musterstadt | <a class="help-link" href="https://www.partner-three.example">www.partner-three.example</a>

                <p class="info-line">Fotos:</p>
                <strong>Erika Beispiel Fotografie</strong>, <a class="help-link" href="https://www.partner-five.example">www.partner-five.example</a>

                <p class="info-line">Stimme:</p>
                <strong>Max Muster</strong>, Beispielbüro | Musterstadt | <a class="help-link" href="https://www.partner-four.example">www.partner-four.example</a></div>
            """);

        // Looks up the fixed navigation item with code impressum. If the list is null, nothing
        // matches, or the match has no route, the segment falls back to Impressum. For example,
        // with path route "trail" and no such item, the button points to /trail/Impressum.
        var impressumRoute = ParameterState.FixedNavigationItems?.FirstOrDefault(f => f.Code == "impressum")?.Route ?? "Impressum";
        builder.OpenElement(14, "a");
        builder.AddAttribute(15, "class", "button-b");
        builder.AddAttribute(16, "href", "/" + PathRoute + "/" + impressumRoute);
        builder.AddContent(17, "Zum Impressum");
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.OpenElement(19, "p");
        builder.AddAttribute(20, "class", "info-line");
        // Creating the callback with this as receiver makes Blazor re-render this component after
        // ReloadApp completes.
        builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReloadApp));
        builder.AddContent(22, Localizer["Version"].Value);
        builder.AddContent(23, ": ");
        builder.AddContent(24, Version);
        builder.CloseElement();
        builder.CloseElement();

        // Closes the article opened after the header, so the imprint button and the version block
        // are nested inside it along with the static markup.
        builder.CloseElement();
    }
}
