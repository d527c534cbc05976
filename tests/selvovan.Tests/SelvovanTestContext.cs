using System.Net;
using databinding.Blazor.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Mvc.Testing.Handlers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using selvovan.Frontend.Client.Shared;

namespace selvovan.Tests;

/// <summary>
/// The stand-in server on the test data, hosted in the test.
/// </summary>
public sealed class BackendFixture : WebApplicationFactory<global::Program>
{
    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("DataFile", Path.Combine(AppContext.BaseDirectory, "Data", "test.json"));
    }
}

/// <summary>
/// The client as Program joins it, its requests answered by the stand-in server.
/// </summary>
public class SelvovanTestContext : BunitContext
{
    public const string PathRoute = "testpfad";

    private readonly CookieContainer cookies = new();
    private readonly BackendFixture backend;

    public SelvovanTestContext(BackendFixture backend)
    {
        this.backend = backend;
        JSInterop.Mode = JSRuntimeMode.Loose;
        AddBunitPersistentComponentState();
        // bUnit's placeholders give way to the authorization that Program registers.
        Services.RemoveAll<IAuthorizationService>();
        Services.RemoveAll<IAuthorizationPolicyProvider>();
        selvovan.Frontend.Client.Program.ConfigureServices(Services, "http://localhost/");
        Services.AddHttpClient(nameof(selvovan.Frontend.Client.Program)).ConfigurePrimaryHttpMessageHandler(() => BackendHandler());
    }

    public NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    private CookieContainerHandler BackendHandler() => new(cookies) { InnerHandler = backend.Server.CreateHandler() };

    /// <summary>
    /// Renders the app as its start mounts it, at the given address.
    /// </summary>
    public IRenderedComponent<Error> RenderApp(string url)
    {
        Navigation.NavigateTo(url);
        return Render<Error>(parameters => parameters.AddChildContent<Routes>());
    }

    /// <summary>
    /// Signs in through the server's sign-in form, as the browser does before the app starts.
    /// </summary>
    public async Task SignInAsync(string email, string password)
    {
        using var client = new HttpClient(BackendHandler()) { BaseAddress = new Uri("http://localhost/") };
        await client.PostAsync($"User/Login/{PathRoute}", new FormUrlEncodedContent(new Dictionary<string, string> { ["email"] = email, ["password"] = password }));
    }
}
