/*
 * Authorized page that shows one sponsor, picked by the path route and the sponsor route in the
 * URL. On each parameter set it takes the sponsor from state persisted during prerendering, or
 * else loads it through ISponsorService, and registers PersistContent so the loaded model is
 * written back under the key "sponsor". Any failure goes to the cascaded Error handler instead of
 * being thrown.
 */
using databinding.Blazor.Core;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Sponsoren;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Serilog;

namespace selvovan.Frontend.Client.Sponsors.Pages;

[Authorize]
[Route("/{PathRoute}/Sponsor/{Route}")]
public partial class SponsorOverview: PathPageBase, IDisposable
{
    /// <summary>
    /// Handle for the persisting callback; it is disposed on re-registration, on failure and in
    /// Dispose so no earlier callback stays registered.
    /// </summary>
    private PersistingComponentStateSubscription persistingState;

    protected SponsorViewModel? Model { get; set; }

    [Inject]
    protected ISponsorService SponsorService { get; set; }

    [Parameter]
    public string Route { get; set; }

    [CascadingParameter]
    protected Error Error { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            Log.Information("Die Sponsor-Seite wurde initialisiert.");
        }
        catch(Exception ex)
        {
            Error.ProcessError(ex, "app");
        }


        await base.OnInitializedAsync();
    }
    protected override async Task OnParametersSetAsync()
    {
        try
        {


            // Registered on every parameter set after disposing the previous subscription.
            persistingState.Dispose();
            persistingState = ApplicationState.RegisterOnPersisting(PersistContent);
            // Sponsor
            if (ApplicationState.TryTakeFromJson("sponsor", out SponsorViewModel applicationStateSponsor))
            {
                Model = applicationStateSponsor;
            }
            else
            {
                Model = await SponsorService.GetSponsorsByRouteAsync(PathRoute, Route);
            }
            Log.Information("Der Sponsor {Sponsor} wurde geöffnet", Model?.Name);
            StateHasChanged();
        }
        catch(Exception ex)
        {
            persistingState.Dispose();
            Error.ProcessError(ex, "app");
        }
        
        await base.OnParametersSetAsync();
    }

    private Task PersistContent()
    {
        ApplicationState.PersistAsJson("sponsor", Model);

        return Task.CompletedTask;
    }
    public void Dispose()
    {
        persistingState.Dispose();
       
        GC.SuppressFinalize(this);
    }
}
