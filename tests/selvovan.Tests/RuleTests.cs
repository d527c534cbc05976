/*
 * Exercises the client rules beneath the user-facing jobs. The HTTP message handler and the
 * handled JSON helpers run against a StubHandler whose response is chosen by captured local
 * variables. The station, organizer and timetable states are checked directly, and the
 * authentication provider is built against a stubbed claims endpoint. The remaining tests render
 * the whole app through SelvovanTestContext on the shared BackendFixture server, then read the
 * recorded requests, the navigation URI and the markup. Several tests set
 * CultureInfo.CurrentCulture themselves, so each one fixes the culture it relies on before
 * rendering or sending.
 */
using System.Globalization;
using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using selvovan.Frontend.Client.Organizer.Services;
using selvovan.Frontend.Client.Shared.Authentication;
using selvovan.Frontend.Client.Shared.Exceptions;
using selvovan.Frontend.Client.Shared.Extensions;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.Frontend.Client.Timetable.Services;
using selvovan.ViewModel.Security;
using selvovan.ViewModel.Station;
using selvovan.ViewModel.Timetable;

namespace selvovan.Tests;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests(BackendFixture backend) : IClassFixture<BackendFixture>
{
    /// <summary>
    /// Puts the client's HttpMessageHandler in front of the stub. The stub reads status and
    /// correlationId each time a request arrives, so reassigning these locals between calls changes
    /// the next response without rebuilding the client.
    /// </summary>
    [Fact]
    public async Task MessageHandlerAddsCultureToGetsAndSendsFailuresToErrorPages()
    {
        // The bUnit context supplies the NavigationManager that the handler moves on failure; the
        // assertions read its Uri.
        using var context = new BunitContext();
        var navigation = context.Services.GetRequiredService<NavigationManager>();
        var status = HttpStatusCode.OK;
        string? correlationId = null;
        var stub = new StubHandler(request =>
        {
            var response = new HttpResponseMessage(status);
            if (correlationId != null) response.Headers.Add("CorrelationId", correlationId);
            return response;
        });
        using var client = new HttpClient(new selvovan.Frontend.Client.Shared.Services.HttpMessageHandler(navigation) { InnerHandler = stub }) { BaseAddress = new Uri("http://localhost/") };
        // The handler appends the current culture to GET queries, so fr-CH must be set before the
        // first request for the expected query below to hold.
        CultureInfo.CurrentCulture = new CultureInfo("fr-CH");

        await client.GetAsync("api/Path/Get/testpfad?x=1");
        await client.PostAsync("api/Quiz/testpfad/Finish", null);
        // A GET keeps its own query and gets culture appended after an ampersand, while the POST
        // to the Finish route goes out with no query at all.
        Assert.Equal("?x=1&culture=fr-CH", stub.Requests[0].RequestUri!.Query);
        Assert.Empty(stub.Requests[1].RequestUri!.Query);

        // A 404 on an api GET throws HttpMessageHandlerException and moves navigation to
        // /Error/404.
        status = HttpStatusCode.NotFound;
        await Assert.ThrowsAsync<HttpMessageHandlerException>(() => client.GetAsync("api/Path/Get/x"));
        Assert.Equal("http://localhost/Error/404", navigation.Uri);

        // Other failures lead to /Error/500 with the CorrelationId header value as the last
        // segment, so 502 with abc gives /Error/500/abc.
        status = HttpStatusCode.BadGateway;
        correlationId = "abc";
        await Assert.ThrowsAsync<HttpMessageHandlerException>(() => client.GetAsync("api/map/x"));
        Assert.Equal("http://localhost/Error/500/abc", navigation.Uri);

        // A 401 throws as well but leaves the URI alone, which is why the test first navigates to
        // a known page and then checks it is still there.
        navigation.NavigateTo("/testpfad");
        status = HttpStatusCode.Unauthorized;
        await Assert.ThrowsAsync<HttpMessageHandlerException>(() => client.GetAsync("api/Organizer/GetForPath/x"));
        Assert.Equal("http://localhost/testpfad", navigation.Uri);

        // Requests for manifest files and for api/Security hand the 500 response back to the
        // caller instead of throwing, and navigation stays where it was.
        status = HttpStatusCode.InternalServerError;
        Assert.Equal(HttpStatusCode.InternalServerError, (await client.GetAsync("manifest/x/manifest.json")).StatusCode);
        Assert.Equal(HttpStatusCode.InternalServerError, (await client.GetAsync("api/Security/x")).StatusCode);
        Assert.Equal("http://localhost/testpfad", navigation.Uri);
    }

    /// <summary>
    /// The handled helpers absorb failure statuses and HttpMessageHandlerException. Without a
    /// second argument they return a new default object or an empty list; passing true returns null
    /// instead.
    /// </summary>
    [Fact]
    public async Task HandledRequestsGiveDefaultsOnFailureNoContentAndHandlerExceptions()
    {
        var status = HttpStatusCode.NotFound;
        Exception? exception = null;
        // The stub throws the captured exception when one is set and otherwise answers with the
        // captured status, so each block below changes only these two locals.
        using var client = new HttpClient(new StubHandler(_ => exception == null ? new HttpResponseMessage(status) : throw exception)) { BaseAddress = new Uri("http://localhost/") };

        Assert.NotNull(await client.GetFromJsonHandledAsync<StationViewModel>("a"));
        Assert.Null(await client.GetFromJsonHandledAsync<StationViewModel>("a", true));
        // A 204 is treated like a failure: an empty list, or null when true is passed.
        status = HttpStatusCode.NoContent;
        Assert.Empty(await client.GetFromJsonHandledAsync<List<StationViewModel>>("a"));
        Assert.Null(await client.GetFromJsonHandledAsync<List<StationViewModel>>("a", true));

        exception = new HttpMessageHandlerException();
        Assert.NotNull(await client.GetFromJsonHandledAsync<StationViewModel>("a"));
        Assert.Null(await client.GetFromJsonHandledAsync<StationViewModel>("a", true));
        // When the handler throws, the string post yields an empty string and the JSON post yields
        // a response with status 204.
        Assert.Equal(string.Empty, await client.PostHandledReadAsStringAsync("a", null));
        Assert.Equal(HttpStatusCode.NoContent, (await client.PostAsJsonHandledAsync("a", "x")).StatusCode);

        // HttpRequestException is not absorbed and reaches the caller, even when true is passed.
        exception = new HttpRequestException();
        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetFromJsonHandledAsync<StationViewModel>("a", true));
    }

    /// <summary>
    /// SetCodes takes codes for a path only the first time, so the second call for p is ignored.
    /// Codes start selected unless InitialSelected is false, which leaves only a selected here.
    /// </summary>
    [Fact]
    public void StationStateKeepsFirstCodesAndTheirInitialSelection()
    {
        var state = new StationState();
        state.SetCodes("p", [new StationFilterCode { Code = "a" }, new StationFilterCode { Code = "b", InitialSelected = false }]);
        state.SetCodes("p", [new StationFilterCode { Code = "c" }]);

        Assert.Equal(["a", "b"], state.GetCodes("p").Select(c => c.Code));
        Assert.Equal(["a"], state.GetSelectedCodes("p"));
        // SelectedContains holds when at least one given code is selected. b alone fails, an empty
        // list fails, and a path never set has nothing selected.
        Assert.True(state.SelectedContains("p", ["b", "a"]));
        Assert.False(state.SelectedContains("p", ["b"]));
        Assert.False(state.SelectedContains("p", []));
        Assert.False(state.SelectedContains("other", ["a"]));
    }

    /// <summary>
    /// The same first-call rule as StationState applies, but UpdateSelectedCode can still select b
    /// afterwards, and UnSelectAllCodes clears every selection of the path.
    /// </summary>
    [Fact]
    public void OrganizerStateKeepsFirstCodesAndTheirInitialSelection()
    {
        var state = new OrganizerState();
        state.SetCodes("p", [new StationFilterCode { Code = "a" }, new StationFilterCode { Code = "b", InitialSelected = false }]);
        state.UpdateSelectedCode("p", "b", true);
        state.SetCodes("p", [new StationFilterCode { Code = "c" }]);

        Assert.Equal(["a", "b"], state.GetSelectedCodes("p"));
        state.UnSelectAllCodes("p");
        Assert.False(state.SelectedContains("p", ["a", "b"]));
    }

    /// <summary>
    /// TryGetForStation fails before any Set. After Set it returns only this station's entries not
    /// dated before today, so the entry a day earlier and the kapelle entry are left out.
    /// </summary>
    [Fact]
    public void TimetableStateLooksUpStationsAndKeepsFavourites()
    {
        var state = new TimetableState();
        var future = DateOnly.FromDateTime(DateTime.Today);
        var item = new TimetableViewModel { Id = Guid.NewGuid(), PositionRoute = "weiher", Route = "konzert", EventDate = future };
        Assert.False(state.TryGetForStation("p", "weiher", out _));
        state.Set("p", [item, new TimetableViewModel { PositionRoute = "weiher", EventDate = future.AddDays(-1) }, new TimetableViewModel { PositionRoute = "kapelle", EventDate = future }]);

        Assert.True(state.TryGetForStation("p", "weiher", out var forStation));
        Assert.Equal([item], forStation);
        // UpdateFavorite marks the entry by Id, and TryGetByRoute finds that same entry through
        // its Route with the flag set.
        state.UpdateFavorite("p", item.Id, true);
        Assert.True(state.TryGetByRoute("p", "konzert", out var byRoute) && byRoute.IsFavorite);
        Assert.False(state.TryGetByRoute("p", "unbekannt", out _));

        // The favourite filter is kept per path and starts off, so toggling p twice returns it to
        // false, and other paths stay false throughout.
        state.ToggleFavoriteFilter("p");
        Assert.True(state.GetFavoriteFilter("p"));
        Assert.False(state.GetFavoriteFilter("other"));
        state.ToggleFavoriteFilter("p");
        Assert.False(state.GetFavoriteFilter("p"));
    }

    /// <summary>
    /// The provider asks the server for claims once, passing the device culture as cultureCode, and
    /// serves the cached state on later calls until its timed recheck.
    /// </summary>
    [Fact]
    public async Task AuthenticationTakesClaimsFromServerCachesThemAndFallsBackToAnonymous()
    {
        using var context = new BunitContext();
        context.AddBunitPersistentComponentState();
        var claims = """[{"type":"http://schemas.microsoft.com/ws/2008/06/identity/claims/role","value":"User-Selvovan"},{"type":"http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name","value":"erika"}]""";
        var fail = false;
        var status = HttpStatusCode.OK;
        var stub = new StubHandler(_ => fail ? throw new HttpRequestException() : new HttpResponseMessage(status) { Content = new StringContent(claims) });
        // Each call builds a fresh provider over the same stub, so the request count accumulates
        // across providers while fail and status steer the next answer.
        ProjectRouteAuthenticationStateProvider Provider() => new(new HttpClient(stub) { BaseAddress = new Uri("http://localhost/") },
            context.Services.GetRequiredService<NavigationManager>(), new DeviceDTO { CultureCode = "fr-CH" }, context.Services.GetRequiredService<PersistentComponentState>());

        var provider = Provider();
        var user = (await provider.GetAuthenticationStateAsync()).User;
        await provider.GetAuthenticationStateAsync();

        Assert.True(user.IsInRole(SelvovanFrontendRoleValues.User));
        Assert.Equal("erika", user.Identity!.Name);
        Assert.Single(stub.Requests);
        Assert.Contains("cultureCode=fr-CH", stub.Requests[0].RequestUri!.Query);

        // One recheck a minute, however often the state was asked for.
        await Task.Delay(TimeSpan.FromSeconds(65));
        // Sixty-five seconds leaves a margin past the minute, so exactly one recheck request has
        // been added to the first one.
        Assert.Equal(2, stub.Requests.Count);
        provider.Dispose();

        // A thrown HttpRequestException and a 401 response both give an anonymous user instead of
        // an error.
        fail = true;
        Assert.False((await Provider().GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated);
        fail = false;
        status = HttpStatusCode.Unauthorized;
        Assert.False((await Provider().GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated);
    }

    /// <summary>
    /// Moving between two pages of the same path route requests the path and its navigation items
    /// once each; an unknown route then lands on /Error/404.
    /// </summary>
    [Fact]
    public void PathIsLoadedOncePerRouteAndUnknownPathsGoToNotFound()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Programm");
        context.Navigation.NavigateTo("/testpfad/Listenansicht");
        context.Settle(app);

        Assert.Single(context.Requests, r => r == "GET /api/Path/Get/testpfad");
        Assert.Single(context.Requests, r => r == "GET /api/Path/GetNavigationItems/1");

        context.Navigation.NavigateTo("/unbekannt");
        context.Settle(app);
        Assert.Equal("http://localhost/Error/404", context.Navigation.Uri);
    }

    /// <summary>
    /// Unticking Natur leaves only the positions of the other type as buttons. Opening the map with
    /// a station route and clicking its position button leads to the station page with true
    /// appended.
    /// </summary>
    [Fact]
    public void MapHidesUntickedTypesAndSingleStationClickGoesToStationPage()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Kartenansicht");
        app.Find("input[id='filter-Natur']").Change(false);
        Assert.Equal(["alte-muehle", "kapelle"], app.FindAll("button.map-position").Select(b => b.TextContent));

        context.Navigation.NavigateTo("/testpfad/Kartenansicht/kapelle");
        context.Settle(app);
        app.Find("button.map-position").Click();

        Assert.Equal("http://localhost/testpfad/Station/kapelle/true", context.Navigation.Uri);
    }

    /// <summary>
    /// With both types unticked, no station is rendered at all.
    /// </summary>
    [Fact]
    public void StationListIsEmptyWithAllTypesUnticked()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Listenansicht");

        app.Find("input[id='filter-Natur']").Change(false);
        app.Find("input[id='filter-Kultur']").Change(false);

        Assert.Empty(app.FindAll(".station"));
    }

    /// <summary>
    /// An unknown station renders no article and does not redirect away from its route.
    /// </summary>
    [Fact]
    public void UnknownStationLeavesOnlyTheSplash()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Station/unbekannt");

        Assert.Empty(app.FindAll("article"));
        Assert.Equal("http://localhost/testpfad/Station/unbekannt", context.Navigation.Uri);
    }

    /// <summary>
    /// Option 301 is a wrong choice, so submitting shows the wrong result. On kapelle, a visitor
    /// who is not signed in gets the sign-in hint in place of a text answer.
    /// </summary>
    [Fact]
    public void WrongAnswerShowsWrongAndVisitorsGetSignInHint()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Station/aussichtsturm");
        app.Find("input[id='00000000-0000-0000-0000-000000000301']").Change(true);
        app.Find("form").Submit();
        context.Settle(app);

        Assert.Equal("Leider falsch", app.Find(".solution-wrong .solution-name").TextContent);

        context.Navigation.NavigateTo("/testpfad/Station/kapelle");
        context.Settle(app);
        Assert.Empty(app.FindAll("textarea"));
        Assert.Contains("Bitte melden Sie sich an, um diese Frage zu beantworten.", app.Find("form").TextContent);
    }

    /// <summary>
    /// An empty submit shows the required message, and a bad email shows the format message. No
    /// POST is recorded, and the thank-you section stays hidden.
    /// </summary>
    [Fact]
    public void FeedbackWithMissingOrBadFieldsShowsMessagesAndSendsNothing()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Feedback");

        app.Find("form").Submit();
        Assert.Contains("Vor- und Nachname ist ein Pflichtfeld.", app.FindAll(".validation-message").Select(m => m.TextContent));
        app.Find("#Email").Change("keine-adresse");
        app.Find("form").Submit();
        context.Settle(app);

        Assert.Contains("E-Mail ist keine gültige E-Mail-Adresse.", app.FindAll(".validation-message").Select(m => m.TextContent));
        Assert.DoesNotContain(context.Requests, r => r.StartsWith("POST"));
        Assert.True(app.Find(".feedback-nachricht").HasAttribute("hidden"));
    }

    /// <summary>
    /// A signed-in visitor without the organizer role is sent to the 404 page of the path.
    /// </summary>
    [Fact]
    public async Task SignedInNonOrganizerGetsNotFound()
    {
        using var context = new SelvovanTestContext(backend);
        await context.SignInAsync("besucher@example.org", "Besucher-2030");
        context.RenderApp("/testpfad/Organizer");

        Assert.Equal("http://localhost/Error/testpfad/404", context.Navigation.Uri);
    }

    /// <summary>
    /// With de-CH current, the first culture entry writes nothing to localStorage and requests no
    /// culture change.
    /// </summary>
    [Fact]
    public void ChoosingTheCurrentCultureDoesNothing()
    {
        CultureInfo.CurrentCulture = new CultureInfo("de-CH");
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Hilfe");

        app.FindAll(".sub-navigation-culture")[0].Click();
        context.Settle(app);

        Assert.Empty(context.JSInterop.Invocations["localStorage.setItem"]);
        Assert.DoesNotContain(context.Requests, r => r.Contains("ChangeCulture"));
    }
}
