/*
 * Shows an individual content page of a path, chosen by path route and page route, to signed-in
 * users. OnParametersSetAsync loads Model either from state persisted during prerendering under
 * the key pageContent or from IPageService. PersistContent writes Model back under the same key
 * when the runtime persists state. While Model is null a splash screen shows; once it loads, its
 * markup fills the article and its CSS goes into the header content. Open shows another page by id
 * in the swipe dialog, and that page is kept in CurrentPage, apart from Model.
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

[Authorize]
[Route("/{PathRoute}/{PageRoute}")]
public class IndividualPage : PathPageBase, IDisposable
{
    private PersistingComponentStateSubscription persistingState = default!;
    private DotNetObjectReference<IndividualPage>? objectReference;
    public PageContentViewModel? Model { get; set; }
    public PageContentViewModel? CurrentPage { get; set; }

    [Inject] protected IPageService PageService { get; set; } = default!;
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
            // The reference is passed to script only in the in-process browser runtime, not during
            // prerendering.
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
            Log.Error(ex, "Fehler bei der initialisierung der Individuellen Seite");
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        try
        {
            // The subscription is replaced on every parameter change; the earlier one is disposed
            // first.
            persistingState.Dispose();
            persistingState =
                ApplicationState.RegisterOnPersisting(PersistContent);

            // TryTakeFromJson removes the entry, so only the first parameter set after
            // prerendering reuses it; later route changes fetch from the service.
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
        }
        catch (Exception ex)
        {
            // A fetch that throws leaves Model unchanged, which is null on the first load and
            // keeps the splash screen up.
            Error?.ProcessError(ex, "app");
        }

        // Runs even after a caught error, so the base class still handles the new parameters.
        await base.OnParametersSetAsync();
    }

    private Task PersistContent()
    {
        // Writes the key that OnParametersSetAsync takes back; if nothing was loaded, null is
        // persisted.
        ApplicationState.PersistAsJson("pageContent", Model!);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Disposing the subscription stops PersistContent being called for this instance, and
    /// disposing the reference ends script calls into it.
    /// </summary>
    public void Dispose()
    {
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

        // A loaded model whose Content is null renders neither the splash screen nor an article,
        // only the header and the dialog.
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
            // The content is inserted as raw HTML through MarkupString, without encoding.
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

        // Page CSS follows the stylesheet link, so its rules win over equally specific rules from
        // the sheet; CSS made only of whitespace is skipped.
        if (!string.IsNullOrWhiteSpace(Model?.Css))
        {
            builder.OpenElement(5, "style");
            builder.AddAttribute(6, "type", "text/css");
            builder.AddContent(7, Model!.Css);
            builder.CloseElement();
        }

        // The dialog page's CSS comes last and appears only after Open has loaded a page that has
        // CSS.
        if (!string.IsNullOrEmpty(CurrentPage?.Css))
        {
            builder.OpenElement(8, "style");
            builder.AddContent(9, CurrentPage!.Css);
            builder.CloseElement();
        }
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        if (!string.IsNullOrEmpty(CurrentPage?.Content))
            builder.AddContent(0, new MarkupString(CurrentPage!.Content));
    }
}
