/*
 * Renders the overview plan of a path: a title, a stylesheet link, an overview-map element, a link
 * to the map view and a swipe dialog. In the in-process runtime, initialization passes a .NET
 * object reference to the script function setBlazorReferenz with the method name Open, so script
 * can later call Open with a page id. Open loads that page's content, renders again so its CSS
 * reaches the head and its markup reaches the dialog, then opens the dialog. The dialog reference
 * is captured while rendering, so Open works only after the first render.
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

namespace selvovan.Frontend.Client.Overview.Pages;

[Authorize]
[Route("/{PathRoute}/Overview")]
public class Overview : PathPageBase, IDisposable
{
	private DotNetObjectReference<Overview>? objectReference;
	protected ModalSwipeDialog ModalSwipe { get; set; } = default!;
    protected PageContentViewModel? CurrentPage { get; set; }

	[Inject] protected IPageService PageService { get; set; } = default!;
	[CascadingParameter] public Error? Error { get; set; }

	protected override async Task OnInitializedAsync()
	{
		try
		{
			// IJSInProcessRuntime is present only in the browser runtime, so during server
			// prerendering no reference is passed to script.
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

			// If the script call throws, this base call is skipped and the error is only logged.
			await base.OnInitializedAsync();
		}
		catch (Exception ex)
		{
			Log.Error(ex, "Fehler bei der initialisierung der Individuellen Seite");
		}
	}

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

	/// <summary>
	/// Because this class lists IDisposable itself, this hiding method is the one called on
	/// disposal; it releases the script reference before the base cleanup.
	/// </summary>
	public new void Dispose()
	{
		objectReference?.Dispose();
		base.Dispose();
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PageTitle>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildTitleContent);
		builder.CloseComponent();

		builder.OpenComponent<HeadContent>(2);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildHeadContent);
		builder.CloseComponent();

		builder.OpenElement(4, "overview-map");
		builder.AddAttribute(5, "path", PathRoute);
		builder.CloseElement();

		builder.OpenElement(6, "a");
		builder.AddAttribute(7, "href", $"/{PathRoute}/Kartenansicht");
		builder.AddAttribute(8, "class", "button-a call-to-map-link");
		builder.AddContent(9, Localizer["WhereAmI"].Value);
		builder.CloseElement();

		builder.OpenComponent<ModalSwipeDialog>(10);
		builder.AddComponentParameter(11, "CloseButtonText", Localizer["GoToMap"].Value);
		builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildDialogContent);
		builder.AddComponentReferenceCapture(13, reference => ModalSwipe = (ModalSwipeDialog)reference);
		builder.CloseComponent();
	}

	private void BuildTitleContent(RenderTreeBuilder builder)
	{
		builder.AddContent(0, Localizer["OverviewPlan"].Value);
		builder.AddContent(1, " | ");
		// With no PathInformation the name part is empty, so the title ends in " | ".
		builder.AddContent(2, ParameterState.PathInformation?.Name);
	}

	private void BuildHeadContent(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "link");
		builder.AddAttribute(1, "href", CssHref);
		builder.AddAttribute(2, "rel", "stylesheet");
		builder.CloseElement();

		if (!string.IsNullOrEmpty(CurrentPage?.Css))
		{
			builder.OpenElement(3, "style");
			builder.AddContent(4, CurrentPage!.Css);
			builder.CloseElement();
		}
	}

	private void BuildDialogContent(RenderTreeBuilder builder)
	{
		if (!string.IsNullOrEmpty(CurrentPage?.Content))
			builder.AddContent(0, new MarkupString(CurrentPage!.Content));
	}
}
