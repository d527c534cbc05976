using selvovan.ViewModel.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace selvovan.Frontend.Client.Shared.Authentication;

/// <summary>
/// Weiterleitungskomponente
/// </summary>
public class RedirectToLogin : ComponentBase
{
    /// <summary>
    /// Lokalisierung
    /// </summary>
    [Inject]
    private IStringLocalizer<LocalizationResource> Localizer { get; set; } = default!;
    /// <summary>
    /// Navigation
    /// </summary>
    [Inject]
    private NavigationManager Navigation { get; set; } = default!;
    /// <summary>
    /// Routing-Parameter
    /// </summary>
    [Parameter]
    public RouteData RouteData { get; set; } = default!;

    /// <summary>
    /// Weiterleitung zur Login-Seite
    /// </summary>
    protected override void OnInitialized()
    {
        // The return path keeps its leading "/" and is escaped as a single query value; for
        // base-relative "abc/Quiz?x=1" it becomes "%2Fabc%2FQuiz%3Fx%3D1".
        string returnPath = Uri.EscapeDataString("/" + this.Navigation.ToBaseRelativePath(this.Navigation.Uri));

        // A null RouteData or a route without "pathRoute" falls back to an empty value.
        object value = this.RouteData?.RouteValues.GetValueOrDefault("pathRoute") ?? string.Empty;
        // forceLoad makes a full page request so the server-side login page is loaded instead of a
        // client route.
        this.Navigation.NavigateTo($"/User/Login/{value}?returnUrl={returnPath}", true);
    }

    /// <summary>
    /// Hinweis auf die Weiterleitung
    /// </summary>
    /// <param name="builder"></param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "p");
        builder.AddContent(1, this.Localizer["RedirectToLogin"].Value);
        builder.CloseElement();
    }
}
