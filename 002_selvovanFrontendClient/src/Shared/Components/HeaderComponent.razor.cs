/*
 * Builds a site header whose pieces land in three places: the browser title ("PageTitle | path
 * name"), the document head (ChildContent), and a section named "Header" holding the logo, a share
 * button, a burger button and a hidden overlay menu. The overlay carries login or logout links,
 * burger navigation items, culture switch buttons and imprint and privacy links. All of these are
 * driven by the PathInformation and HeaderNavigationItems parameters. OnParametersSetAsync decides
 * whether sharing is possible before OnShare is ever clicked. The burger button opens the overlay
 * through a reference captured during rendering.
 */
using System.Globalization;
using Append.Blazor.WebShare;
using Blazored.LocalStorage;
using Blazored.Toast.Services;
using databinding.Blazor.Core;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Path;
using selvovan.ViewModel.Resources;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Sections;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Serilog;

namespace selvovan.Frontend.Client.Shared.Components;

public class HeaderComponent : ComponentBase
{
    /// <summary>
    /// A value-less attribute added to every element this component renders; the same literal is
    /// embedded in PreloadingMarkup, so both must be changed together.
    /// </summary>
    private const string ScopeAttribute = "b-bpk36g1clg";

    private const string PreloadingMarkup =
        "<div class=\"blazor-preloading blazor-preloading-left\" b-bpk36g1clg><div class=\"loading-animation loading-animation-prerender\" b-bpk36g1clg></div></div>";

    /// <summary>
    /// Recomputed on every access by filtering for Type "Burger"; it is null when
    /// HeaderNavigationItems is null and empty when nothing matches.
    /// </summary>
    private List<NavigationItemViewModel>? Burger =>
        HeaderNavigationItems?.Where(n => n.Type == "Burger").ToList();

    /// <summary>
    /// Same filter for Type "Fixed"; only the imprint and privacy entries are read from it.
    /// </summary>
    private List<NavigationItemViewModel>? Fixed =>
        HeaderNavigationItems?.Where(n => n.Type == "Fixed").ToList();

    [Parameter] public RenderFragment? ChildContent { get; set; }

    [Parameter] public List<NavigationItemViewModel>? HeaderNavigationItems { get; set; }

    [Parameter] public PathViewModel? PathInformation { get; set; }

    [Parameter] public string PageTitle { get; set; } = string.Empty;

    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

    [Inject] protected IWebShareService WebShareService { get; set; } = null!;

    [Inject] protected IToastService ToastService { get; set; } = null!;

    [Inject] protected ILocalStorageService LocalStorage { get; set; } = null!;

    [Inject] private IStringLocalizer<LocalizationResource> Localizer { get; set; } = null!;

    [Inject] protected ICultureChangeService CultureChangeService { get; set; } = null!;

    [CascadingParameter] public Error MessageHandler { get; set; } = null!;

    /// <summary>
    /// Assigned by the reference capture in RenderHeader, so it stays null until the overlay has
    /// been rendered once.
    /// </summary>
    private Overlay SubNavigation { get; set; } = null!;

    /// <summary>
    /// Starts true, so sharing counts as unavailable until the support check has succeeded.
    /// </summary>
    private bool shareDisabled = true;

    protected override async Task OnParametersSetAsync()
    {
        try
        {
            // Runs again on every parameter update, re-querying browser support each time.
            shareDisabled = !await WebShareService.IsSupportedAsync();

            await base.OnParametersSetAsync();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Fehler bei Header initialisierung");
            // A failed check is treated like missing support, so OnShare shows its toast instead
            // of calling the share API.
            shareDisabled = true;
        }
    }

    protected async Task OnShare()
    {
        try
        {
            var uri = NavigationManager.Uri;

            if (shareDisabled)
            {
                // When sharing is unavailable the user sees a localized error toast and nothing
                // else happens.
                ToastService.ShowError(Localizer["ShareIsNotSupportedError"]);

                return;
            }

            // The shared title follows the browser title format: PageTitle "Home" and path name
            // "Shop" give "Home | Shop"; the current page URI is the shared link.
            await WebShareService.ShareAsync($"{PageTitle} | {PathInformation?.Name}", Localizer["ShareText"], uri);
        }
        catch (Exception e)
        {
            Log.Error(e, "Fehler bei OnShare");
        }
    }

    /// <summary>
    /// Works only after RenderHeader has captured the Overlay reference, which the burger button
    /// itself depends on.
    /// </summary>
    protected void OnOpen() => SubNavigation.Open();

    private async Task CultureChange(string culture)
    {
        Log.Information("Culture Change von {Current} auf {New}", CultureInfo.CurrentCulture.DisplayName, culture);

        try
        {
            // Exact name comparison: the current culture "de-DE" and a requested "de-DE" stop here
            // without calling the service.
            if (CultureInfo.CurrentCulture.Name == culture)
            {
                Log.Information("Benutzer wechselt Sprache auf die bereits ausgewählte. Aktion wird abgebrochen. {Culutre}", culture);

                return;
            }

            // The service receives the current route, which may be null when PathInformation is
            // missing; a false result keeps the old culture and shows a toast.
            if (!await CultureChangeService.ChangeCultureAsync(PathInformation?.Route, culture))
            {
                ToastService.ShowError(Localizer["CultureChangeError"]);

                return;
            }

            // Awaited before the reload so the chosen code is written to local storage before the
            // page is torn down.
            await LocalStorage.SetItemAsStringAsync("app.CultureCode", culture);

            // Forces a full page reload rather than client-side navigation, so the app starts
            // again under the new culture.
            NavigationManager.Refresh(true);
        }
        catch (Exception e)
        {
            // Unexpected failures go to the cascading error handler, unlike OnShare, which only
            // logs them.
            MessageHandler.ProcessError(e, "app");
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the renderer's diff can match frames across
        // renders; any new frame needs its own unused number.
        builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, PageTitle);
            title.AddContent(3, " | ");
            title.AddContent(4, PathInformation?.Name);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\r\n\r\n");

        builder.OpenComponent<HeadContent>(6);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(head => head.AddContent(8, ChildContent)));
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\r\n\r\n");

        // Content passed to SectionContent appears wherever a SectionOutlet named "Header" is
        // placed, not at this component's position.
        builder.OpenComponent<SectionContent>(10);
        builder.AddComponentParameter(11, "SectionName", "Header");
        builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderHeader);
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(13, "header");
        builder.AddAttribute(14, "class");
        builder.AddAttribute(15, ScopeAttribute);

        // The Server fragment carries the static preloading markup, and the Client fragment
        // carries the interactive share button.
        builder.OpenComponent<Prerender>(16);
        builder.AddAttribute(17, "Server", (RenderFragment)(server => server.AddMarkupContent(18, PreloadingMarkup)));
        builder.AddAttribute(19, "Client", (RenderFragment)RenderShareButton);
        builder.CloseComponent();

        // The logo is rendered only when an id exists; LogoId 42 yields src "/File/42".
        if (PathInformation?.LogoId.HasValue == true)
        {
            builder.OpenElement(32, "img");
            builder.AddAttribute(33, "class", "header-logo");
            builder.AddAttribute(34, "src", $"/File/{PathInformation.LogoId}");
            builder.AddAttribute(35, "alt");
            builder.AddAttribute(36, ScopeAttribute);
            builder.CloseElement();
        }

        builder.OpenComponent<Prerender>(37);
        builder.AddAttribute(38, "Server", (RenderFragment)(server => server.AddMarkupContent(39, PreloadingMarkup)));
        builder.AddAttribute(40, "Client", (RenderFragment)RenderBurgerButton);
        builder.CloseComponent();
        builder.AddMarkupContent(52, "\r\n\r\n        ");

        // Starts hidden; the capture at sequence 120 stores the instance in SubNavigation for
        // OnOpen.
        builder.OpenComponent<Overlay>(53);
        builder.AddComponentParameter(54, "InitialHidden", true);
        builder.AddAttribute(55, "ChildContent", (RenderFragment)RenderSubNavigation);
        builder.AddComponentReferenceCapture(120, value => SubNavigation = (Overlay)value);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderShareButton(RenderTreeBuilder builder)
    {
        // A configured icon id is served from "/File/{id}"; without one, the bundled share icon is
        // used.
        var icon = PathInformation?.ShareIconId.HasValue == true
            ? $"/File/{PathInformation.ShareIconId}"
            : "/selvovan/icons/Selvovan_share.png";

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "header-button");
        builder.AddAttribute(22, ScopeAttribute);
        builder.OpenElement(23, "button");
        builder.AddAttribute(25, "class", "header-share-button");
        // The click is bound to OnShare whether or not sharing is supported, and OnShare handles
        // the unsupported case.
        builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnShare));
        builder.AddAttribute(27, ScopeAttribute);
        builder.OpenElement(28, "img");
        builder.AddAttribute(29, "src", icon);
        builder.AddAttribute(30, "alt");
        builder.AddAttribute(31, ScopeAttribute);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderBurgerButton(RenderTreeBuilder builder)
    {
        // The burger icon falls back to the bundled image when the path has no BurgerMenuIconId.
        var icon = PathInformation?.BurgerMenuIconId.HasValue == true
            ? $"/File/{PathInformation.BurgerMenuIconId}"
            : "/selvovan/icons/Selvovan_burger.png";

        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "header-button");
        builder.AddAttribute(43, ScopeAttribute);
        builder.OpenElement(44, "button");
        builder.AddAttribute(45, "class", "header-burger-button");
        builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnOpen));
        builder.AddAttribute(47, ScopeAttribute);
        builder.OpenElement(48, "img");
        builder.AddAttribute(49, "src", icon);
        builder.AddAttribute(50, "alt");
        builder.AddAttribute(51, ScopeAttribute);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderSubNavigation(RenderTreeBuilder builder)
    {
        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "sub-navigation");
        builder.AddAttribute(58, ScopeAttribute);

        builder.OpenElement(59, "ul");
        builder.AddAttribute(60, "class", "sub-navigation-list");
        builder.AddAttribute(61, ScopeAttribute);

        // The first list entry depends on the "User" policy: users who pass get a logout link, and
        // others get a login link.
        builder.OpenComponent<AuthorizeView>(62);
        builder.AddComponentParameter(63, "Policy", "User");
        builder.AddAttribute(64, "Authorized", (RenderFragment<AuthenticationState>)(context => item =>
        {
            item.OpenElement(65, "li");
            item.AddAttribute(66, "class", "sub-navigation-item");
            item.AddAttribute(67, ScopeAttribute);
            item.OpenElement(68, "a");
            item.AddAttribute(69, "id", "sign-out-button");
            // The logout link carries the current route, e.g. "/User/Logout/shop", and becomes
            // "/User/Logout/" when there is no route.
            item.AddAttribute(70, "href", $"/User/Logout/{PathInformation?.Route}");
            item.AddAttribute(71, "class", "sub-navigation-item-link");
            item.AddAttribute(72, ScopeAttribute);
            item.AddContent(73, Localizer["SignOut"].Value);
            item.CloseElement();
            item.CloseElement();
        }));
        builder.AddAttribute(74, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => item =>
        {
            // Anonymous visitors see no list entry at all unless the path has login enabled.
            if (PathInformation != null && PathInformation.HasLoginEnabled())
            {
                item.OpenElement(75, "li");
                item.AddAttribute(76, "class", "sub-navigation-item");
                item.AddAttribute(77, ScopeAttribute);
                item.OpenElement(78, "a");
                item.AddAttribute(79, "href", $"/User/Login/{PathInformation?.Route}");
                item.AddAttribute(80, "class", "sub-navigation-item-link");
                item.AddAttribute(81, "id", "sign-in-button");
                item.AddAttribute(82, ScopeAttribute);
                item.AddContent(83, Localizer["SignIn"].Value);
                item.CloseElement();
                item.CloseElement();
            }
        }));
        builder.CloseComponent();

        // Burger is recomputed here and again in the loop; each matching item becomes a link below
        // the current route.
        if (Burger != null)
        {
            foreach (var navigationItem in Burger)
            {
                builder.OpenElement(84, "li");
                builder.AddAttribute(85, "class", "sub-navigation-item");
                builder.AddAttribute(86, ScopeAttribute);
                builder.OpenElement(87, "a");
                // Route "shop" and item route "faq" give "/shop/faq"; without PathInformation the
                // result is "//faq".
                builder.AddAttribute(88, "href", $"/{PathInformation?.Route}/{navigationItem.Route}");
                builder.AddAttribute(89, "class", "sub-navigation-item-link");
                builder.AddAttribute(90, ScopeAttribute);
                builder.AddContent(91, navigationItem.Title);
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // Closes the ul; the culture and legal-link blocks below sit outside the list but inside
        // the sub-navigation div.
        builder.CloseElement();

        // A single configured culture shows no switcher, because the null-conditional count must
        // exceed one.
        if (PathInformation?.Cultures?.Count > 1)
        {
            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "sub-navigation-cultures");
            builder.AddAttribute(94, ScopeAttribute);

            foreach (var culture in PathInformation.Cultures)
            {
                builder.OpenElement(95, "button");
                builder.AddAttribute(96, "type", "submit");
                // Each button's lambda captures its own loop variable, so clicking it passes that
                // button's culture to CultureChange.
                builder.AddAttribute(97, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CultureChange(culture)));
                builder.AddAttribute(98, "class", "sub-navigation-culture");
                builder.AddAttribute(99, ScopeAttribute);
                builder.OpenElement(100, "img");
                // Assumes every culture code has at least two characters. For example, "de-DE"
                // selects the icon "Selvovan_language-de.png".
                builder.AddAttribute(101, "src", $"/selvovan/icons/Selvovan_language-{culture.Substring(0, 2)}.png");
                builder.AddAttribute(102, "alt");
                builder.AddAttribute(103, ScopeAttribute);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        // The first Fixed entry with each code is used, and later duplicates are ignored; a null
        // or missing entry simply omits that link.
        var imprint = Fixed?.FirstOrDefault(h => h.Code == "impressum");
        var privacy = Fixed?.FirstOrDefault(h => h.Code == "privacy");

        builder.OpenElement(104, "div");
        builder.AddAttribute(105, "class", "sub-navigation-links");
        builder.AddAttribute(106, ScopeAttribute);

        if (imprint != null)
        {
            builder.OpenElement(107, "a");
            builder.AddAttribute(108, "class", "sub-navigation-link");
            builder.AddAttribute(109, "href", $"/{PathInformation?.Route}/{imprint.Route}");
            builder.AddAttribute(110, "title", imprint.Title);
            builder.AddAttribute(111, ScopeAttribute);
            builder.AddContent(112, imprint.Title);
            builder.CloseElement();
        }

        // The separator is written whether or not either link was rendered.
        builder.AddMarkupContent(113, "                    &\r\n");

        if (privacy != null)
        {
            builder.OpenElement(114, "a");
            builder.AddAttribute(115, "class", "sub-navigation-link");
            builder.AddAttribute(116, "href", $"/{PathInformation?.Route}/{privacy.Route}");
            builder.AddAttribute(117, "title", privacy.Title);
            builder.AddAttribute(118, ScopeAttribute);
            builder.AddContent(119, privacy.Title);
            builder.CloseElement();
        }

        builder.CloseElement();

        // Closes the outer sub-navigation div opened at the start of this method.
        builder.CloseElement();
    }
}
