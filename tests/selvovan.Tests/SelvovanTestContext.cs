using System.Net;
using databinding.Blazor.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Mvc.Testing.Handlers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using selvovan.Frontend.Client.Shared;

// The app's renders and requests are waited for by time; tests that run at once would slow each other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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

    private int pendingRequests;

    /// <summary>
    /// Method and address of every request the app sent, in order.
    /// </summary>
    public List<string> Requests { get; } = [];

    /// <summary>
    /// The bodies of the requests that carried one, in order.
    /// </summary>
    public List<string> Bodies { get; } = [];

    private PendingRequestHandler BackendHandler() => new(this) { InnerHandler = new CookieContainerHandler(cookies) { InnerHandler = backend.Server.CreateHandler() } };

    /// <summary>
    /// Waits until no request is under way and nothing has rendered for a moment, so that the
    /// next event reaches the elements the test found.
    /// </summary>
    public void Settle(IRenderedComponent<Error> app)
    {
        var timeout = DateTime.UtcNow.AddSeconds(10);
        int renders;
        do
        {
            renders = app.RenderCount;
            Thread.Sleep(150);
        }
        while ((renders != app.RenderCount || pendingRequests > 0) && DateTime.UtcNow < timeout);
    }

    private sealed class PendingRequestHandler(SelvovanTestContext context) : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Interlocked.Increment(ref context.pendingRequests);
            var body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
            lock (context.Requests)
            {
                context.Requests.Add($"{request.Method} {request.RequestUri!.AbsolutePath}");
                if (body != null)
                {
                    context.Bodies.Add(body);
                }
            }
            try
            {
                var response = await base.SendAsync(request, cancellationToken);
                await response.Content.LoadIntoBufferAsync(cancellationToken);
                return response;
            }
            finally
            {
                Interlocked.Decrement(ref context.pendingRequests);
            }
        }
    }

    /// <summary>
    /// Renders the app as its start mounts it, at the given address.
    /// </summary>
    public IRenderedComponent<Error> RenderApp(string url)
    {
        Navigation.NavigateTo(url);
        Head = Render<HeadOutlet>();
        var app = Render<Error>(parameters => parameters.AddChildContent<Routes>());
        Settle(app);
        return app;
    }

    /// <summary>
    /// The head outlet that Program mounts beside the app.
    /// </summary>
    public IRenderedComponent<HeadOutlet> Head { get; private set; } = default!;

    /// <summary>
    /// Signs in through the server's sign-in form, as the browser does before the app starts.
    /// </summary>
    public async Task SignInAsync(string email, string password)
    {
        using var client = new HttpClient(BackendHandler()) { BaseAddress = new Uri("http://localhost/") };
        await client.PostAsync($"User/Login/{PathRoute}", new FormUrlEncodedContent(new Dictionary<string, string> { ["email"] = email, ["password"] = password }));
    }
}
