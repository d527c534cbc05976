/*
 * Shows a content page of a path without sign-in, built like the individual page. Content comes
 * from prerender state persisted under pageContent or from IPageService, script can open another
 * page by id in a swipe dialog, and the header carries the page CSS. After loading, only page
 * routes that contain impressum or datenschutz stay here; any other route leads to a full page
 * load of /{PageRoute}. The header content also adds a fixed style block that hides header buttons
 * and the footer.
 */
using selvovan.Frontend.Client.Shared.Components;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Page;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Serilog;
using databinding.Blazor.Core;

namespace selvovan.Frontend.Client.Page.Pages;

[AllowAnonymous]
[Route("/{PathRoute}/{PageRoute}/pi-c/y")]
public class PublicPage : PathPageBase, IDisposable
{
    private PersistingComponentStateSubscription persistingState = default!;
    private DotNetObjectReference<PublicPage>? objectReference;
    public PageContentViewModel? Model { get; set; }
    public PageContentViewModel? CurrentPage { get; set; }

    [Inject] protected IPageService PageService { get; set; } = default!;
    [Inject] protected NavigationManager Navigation { get; set; } = default!;
    [Parameter] public string PageRoute { get; set; } = default!;
    [CascadingParameter] public Error? Error { get; set; }
    protected ModalSwipeDialog ModalSwipe { get; set; } = default!;

    [JSInvokable]
    public async Task Open(Guid pageId)
    {
        try
        {
            CurrentPage = await PageService.GetPageContentAsync(PathRoute, pageId);
            // A call from script is no UI event, so the page renders again for the head styles.
            StateHasChanged();
            if (CurrentPage != null)
                await ModalSwipe.InitialOpen();
        }
        catch (Exception ex)
        {
            // Errors go to the cascading Error component; when there is none, they are dropped.
            Error?.ProcessError(ex, "app");
        }
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Only the in-process browser runtime passes the reference to script; prerendering
            // skips this step.
            if (JsRuntime is IJSInProcessRuntime)
            {
                objectReference =
                    DotNetObjectReference.Create(this);

                await JsRuntime.InvokeVoidAsync(
                    "setBlazorReferenz",
                    objectReference,
                    "Open"
                );
            }

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // The exception is only logged, and if the script call threw, base initialization is
            // skipped.
            Log.Error(ex, "Fehler bei der initialisierung der öffentlichen Seite");
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        try
        {
            // Registered again on every parameter change, after the earlier subscription is
            // disposed.
            persistingState.Dispose();
            persistingState =
                ApplicationState.RegisterOnPersisting(PersistContent);

            // A taken entry is removed from the persisted state, so it serves only the first
            // parameter set.
            if (ApplicationState.TryTakeFromJson<PageContentViewModel>(
                    "pageContent", out var restoredPage))
            {
                Model = restoredPage!;
            }
            else
            {
                Model =
                    await PageService.GetPageContentAsync(PathRoute, PageRoute);
            }

            // Matching is by substring and ignores case: a PageRoute of "Impressum" or
            // "datenschutz-app" stays, while "kontakt" goes to /kontakt. The true argument forces
            // a full browser load. The check runs after the fetch, so a route that is sent away
            // still loads its content once.
            var allowedArr = new[] { "impressum", "datenschutz" };
            if (!allowedArr.Any(x => PageRoute.Contains(x, StringComparison.InvariantCultureIgnoreCase)))
                Navigation.NavigateTo($"/{PageRoute}", true);
        }
        catch (Exception ex)
        {
            Error?.ProcessError(ex, "app");
        }

        // Reached even after a caught error, so the base class still handles the parameters.
        await base.OnParametersSetAsync();
    }

    private Task PersistContent()
    {
        // Writes the key that OnParametersSetAsync takes back, so prerendered content is restored
        // when the client starts; a null Model is persisted as null.
        ApplicationState.PersistAsJson("pageContent", Model!);
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        // Stops persistence callbacks and script calls for this instance.
        persistingState.Dispose();
        objectReference?.Dispose();
        GC.SuppressFinalize(this);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HeaderComponent>(0);
        builder.AddComponentParameter(1, "PageTitle", Model?.Title);
        builder.AddComponentParameter(2, "HeaderNavigationItems", ParameterState.HeaderNavigationItems);
        builder.AddComponentParameter(3, "PathInformation", ParameterState.PathInformation);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildHeaderContent);
        builder.CloseComponent();

        // The splash screen shows while Model is null; a loaded model without Content renders no
        // article.
        if (Model == null)
        {
            builder.OpenComponent<SplashScreen>(5);
            builder.AddComponentParameter(6, "Notification", "Einen Augenblick");
            builder.CloseComponent();
        }
        else if (Model.Content != null)
        {
            builder.OpenElement(7, "article");
            builder.AddAttribute(8, "class", "content");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "page-content");
            // The content is inserted as raw HTML, without encoding.
            builder.AddContent(11, new MarkupString(Model.Content));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenComponent<ModalSwipeDialog>(12);
        builder.AddComponentParameter(13, "CloseButtonText", Localizer["GoToMap"].Value);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)BuildDialogContent);
        builder.AddComponentReferenceCapture(15, reference => ModalSwipe = (ModalSwipeDialog)reference);
        builder.CloseComponent();
    }

    private void BuildHeaderContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MetaTagComponent>(0);
        builder.AddComponentParameter(1, "ServiceRoute", PathRoute);
        builder.CloseComponent();

        builder.OpenElement(2, "link");
        builder.AddAttribute(3, "href", CssHref);
        builder.AddAttribute(4, "rel", "stylesheet");
        builder.CloseElement();

        // Page CSS follows the stylesheet link, so equally specific rules override the sheet; CSS
        // made only of whitespace is skipped here, but not in the dialog CSS check below.
        if (!string.IsNullOrWhiteSpace(Model?.Css))
        {
            builder.OpenElement(5, "style");
            builder.AddAttribute(6, "type", "text/css");
            builder.AddContent(7, Model!.Css);
            builder.CloseElement();
        }

        if (!string.IsNullOrEmpty(CurrentPage?.Css))
        {
            builder.OpenElement(8, "style");
            builder.AddContent(9, CurrentPage!.Css);
            builder.CloseElement();
        }

        // A fixed style emitted as raw markup with the header content; it hides .header-button
        // elements and the footer and turns off their pointer events, whatever page is loaded.
        builder.AddMarkupContent(10,
            "<style>\r\n" +
            "        .header-button,\r\n" +
            "        footer{\r\n" +
            "            display:none;\r\n" +
            "            pointer-events:none;\r\n" +
            "        }\r\n" +
            "    </style>");
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        // Dialog markup exists only after Open has loaded a page with content.
        if (!string.IsNullOrEmpty(CurrentPage?.Content))
            builder.AddContent(0, new MarkupString(CurrentPage!.Content));
    }
}
