/*
 * Starts the Blazor WebAssembly client. Main adds the root components, sets the global Serilog
 * logger and lets ConfigureServices fill the container. It then builds the host and only
 * afterwards reads the stored culture, because local storage can be resolved only from the built
 * host. The culture is applied before RunAsync, so the first render already formats and localizes
 * with it. ConfigureServices gives every service that takes an HttpClient, such as
 * HttpTimetableService, one named client aimed at the app's base address and routed through the
 * shared message handler.
 */
using System.Globalization;
using Append.Blazor.WebShare;
using Blazored.LocalStorage;
using Blazored.Toast;
using databinding.Blazor.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using selvovan.Frontend.Client.Feedback.Services;
using selvovan.Frontend.Client.Organizer.Services;
using selvovan.Frontend.Client.Page.Services;
using selvovan.Frontend.Client.Path.Services;
using selvovan.Frontend.Client.Quiz.Services;
using selvovan.Frontend.Client.Shared;
using selvovan.Frontend.Client.Shared.Authentication;
using selvovan.Frontend.Client.Shared.Logging.Enrichers;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.Frontend.Client.Sponsors.Services;
using selvovan.Frontend.Client.Station.Services;
using selvovan.Frontend.Client.Timetable.Services;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Security;
using Serilog;
using Serilog.Sinks.SystemConsole.Themes;

namespace selvovan.Frontend.Client;

/// <summary>
/// Start der WebAssembly-App: Wurzelkomponenten, Dienste und die gespeicherte Sprache.
/// </summary>
public class Program
{
    public static async Task Main(string[] args)
    {
        var builder = WebAssemblyHostBuilder.CreateDefault(args);

        // Error umschliesst den Router, damit jede Komponente Fehler melden kann
        builder.RootComponents.Add(typeof(Error), "#app", ParameterView.FromDictionary(new Dictionary<string, object?>
        {
            [nameof(Error.ChildContent)] = (RenderFragment)(routes =>
            {
                routes.OpenComponent<Routes>(0);
                routes.CloseComponent();
            })
        }));
        // head::after appends to the end of the page head, where the components' page titles and
        // head content end up.
        builder.RootComponents.Add<HeadOutlet>("head::after");

        // The logger is static and set before Build, so the services' static Log calls use this
        // configuration; ConsoleTheme.None writes plain text without colour codes.
        Log.Logger = new LoggerConfiguration()
            .Enrich.With<WasmServiceNameEnricher>()
            .WriteTo.Console(theme: ConsoleTheme.None)
            .CreateLogger();

        ConfigureServices(builder.Services, builder.HostEnvironment.BaseAddress);

        var host = builder.Build();

        // Die im HeaderComponent gewählte Sprache gilt ab dem Start
        var cultureCode = await host.Services.GetRequiredService<ILocalStorageService>().GetItemAsStringAsync("app.CultureCode");
        // If nothing is stored, or only blanks, the browser's default culture stays in effect.
        if (!string.IsNullOrWhiteSpace(cultureCode))
        {
            // Both defaults are set so that formatting and localized resources agree. A code that
            // CultureInfo does not know throws here, before the app runs.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(cultureCode);
            // DeviceDTO is a singleton, so components later receive this same instance with the
            // culture already set.
            host.Services.GetRequiredService<DeviceDTO>().CultureCode = cultureCode;
        }

        await host.RunAsync();
    }

    /// <summary>
    /// Registriert alle Dienste, welche die Komponenten injizieren.
    /// </summary>
    public static void ConfigureServices(IServiceCollection services, string baseAddress)
    {
        // AddHttpMessageHandler takes the handler from the container, so it must be registered;
        // transient gives each handler pipeline its own instance.
        services.AddTransient<Shared.Services.HttpMessageHandler>();
        services.AddHttpClient(nameof(Program), client => client.BaseAddress = new Uri(baseAddress))
            .AddHttpMessageHandler<Shared.Services.HttpMessageHandler>();
        // Whoever injects a plain HttpClient gets the named, configured client. Its base address
        // lets services use relative URLs such as api/Timetable/....
        services.AddScoped(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient(nameof(Program)));

        services.AddScoped<IPathService, HttpPathService>();
        services.AddScoped<IOrganizerService, HttpOrganizerService>();
        services.AddScoped<IPageService, HttpPageService>();
        services.AddScoped<IQuizService, HttpQuizService>();
        services.AddScoped<ISponsorService, HttpSponsorService>();
        services.AddScoped<IStationService, MapStationService>();
        services.AddScoped<IPositionTypeService, HttpPositionTypeService>();
        services.AddScoped<ICultureChangeService, HttpCultureChangeService>();
        services.AddScoped<ITimetableService, HttpTimetableService>();
        services.AddScoped<IFavoriteService, HttpFavoriteService>();
        services.AddScoped<HttpFeedbackService>();
        services.AddScoped<IBlazorRenderStateService, WasmBlazorRenderStateService>();

        // In WebAssembly one scope lives as long as the app, so these state objects keep their
        // data across page changes.
        services.AddScoped<RouteParameterState>();
        services.AddScoped<StationState>();
        services.AddScoped<OrganizerState>();
        services.AddScoped<TimetableState>();

        services.AddSingleton<DeviceDTO>();
        services.AddScoped<AuthenticationStateProvider, ProjectRouteAuthenticationStateProvider>();
        services.AddAuthorizationCore(options =>
        {
            // RequireRole with two roles accepts either one, so organizers also pass the User
            // policy.
            options.AddPolicy(SelvovanFrontendPolicies.User, policy => policy.RequireRole(SelvovanFrontendRoleValues.User, SelvovanFrontendRoleValues.Organizer));
            options.AddPolicy(SelvovanFrontendPolicies.Organizer, policy => policy.RequireRole(SelvovanFrontendRoleValues.Organizer));
        });

        services.AddLocalization();
        services.AddBlazoredLocalStorageAsSingleton();
        services.AddBlazoredToast();
        services.AddScoped<IWebShareService, WebShareService>();
    }
}
