/*
 * Each test renders the whole client at one address and checks what a visitor would see. It builds
 * a fresh SelvovanTestContext over the BackendFixture, which xUnit creates once and shares across
 * the class. It then asserts on markup, the navigation URI and JavaScript calls. The expected
 * texts, routes and file ids come from the test data the backend serves, so changing that data
 * means changing these tests. Where a click or navigation starts loads that finish later, the test
 * calls Settle or WaitForAssertion before asserting.
 */
using System.Globalization;
using Microsoft.JSInterop;
using selvovan.Frontend.Client.Overview.Pages;
using selvovan.Frontend.Client.Page.Pages;
using selvovan.Frontend.Client.Shared.Components;

namespace selvovan.Tests;

/// <summary>
/// One short test a job of jobs.md, through the app as its start joins it; these jobs only read.
/// </summary>
public class JobTests(BackendFixture backend) : IClassFixture<BackendFixture>
{
    /// <summary>
    /// The id of the playground page in the test data. Both the content page test and the overview
    /// test open it and expect its playground text.
    /// </summary>
    private const string PlaygroundPageId = "00000000-0000-0000-0000-000000000205";

    [Fact]
    public void LandingPageShowsLogoAndLink()
    {
        // Disposing the context at the end of each test ends its renderer and services, so nothing
        // carries into the next test.
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/");

        Assert.NotNull(app.Find("img[src='/selvovan/images/selvovan-Landingpage-Logo.svg']"));
        Assert.Equal("Zur Webseite", app.Find("a.button-a").TextContent);
        Assert.Equal("http://localhost/", context.Navigation.Uri);
    }

    [Fact]
    public void PathStartUnlocksStartButtonWithConsent()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad");

        Assert.NotNull(app.Find("footer a[href='/testpfad/pfad-impressum/pi-c/y']"));
        Assert.Equal("Willkommen am Testpfad", app.Find("h1.welcome-header").TextContent);
        Assert.NotNull(app.Find("img.start-batch[src='/File/00000000-0000-0000-0000-000000000103']"));
        var start = app.Find("#start-button");
        Assert.Equal("/testpfad/Kartenansicht", start.GetAttribute("href"));
        // The start button stays disabled until the #consent box is ticked.
        Assert.True(start.HasAttribute("disabled"));

        // Change(true) raises the box's change event as checked, and the re-render removes
        // disabled.
        app.Find("#consent").Change(true);

        Assert.False(app.Find("#start-button").HasAttribute("disabled"));
        Assert.NotNull(app.Find("footer a[href='/testpfad/datenschutz/pi-c/y']"));
    }

    [Fact]
    public void NavigationShowsMenusAndToastsWhereSharingIsMissing()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Programm");

        // Main menu links are relative, without a leading slash, so the selectors must use that
        // form.
        Assert.Equal(4, app.FindAll("#mainMenu a").Count);
        Assert.Equal("/File/00000000-0000-0000-0000-000000000102", app.Find("#mainMenu a[href='testpfad/Programm'] img").GetAttribute("src"));
        Assert.Equal("/File/00000000-0000-0000-0000-000000000101", app.Find("#mainMenu a[href='testpfad/Overview'] img").GetAttribute("src"));
        Assert.Equal("/User/Login/testpfad", app.Find("#sign-in-button").GetAttribute("href"));
        // The sign-in link also carries the sub-navigation class. It is excluded so that only the
        // four content links remain, in order.
        Assert.Equal(["Hilfe", "Über den Pfad", "Sponsor", "Feedback"], app.FindAll(".sub-navigation-item-link:not(#sign-in-button)").Select(a => a.TextContent));
        Assert.Equal("/testpfad/pfad-impressum", app.Find(".sub-navigation-link[title='Impressum']").GetAttribute("href"));

        // The test context offers no Web Share, so the share button ends in the "not supported"
        // toast.
        app.Find(".header-share-button").Click();

        Assert.Contains("Teilen wird von diesem Browser nicht unterstützt.", app.Markup);
    }

    [Fact]
    public void MapViewOpensStationWithQuestionAndComingProgramme()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Kartenansicht");

        // The map lists one button per position, labelled with the station's route name; index 3
        // below is weiher.
        Assert.Equal(["alte-muehle", "aussichtsturm", "kapelle", "weiher"], app.FindAll("button.map-position").Select(b => b.TextContent));
        // On the first map visit a modal is open, and its button-b hides it by setting hidden.
        Assert.False(app.Find(".modal-dialog").HasAttribute("hidden"));
        app.Find(".modal-dialog .button-b").Click();
        Assert.True(app.Find(".modal-dialog").HasAttribute("hidden"));

        app.FindAll("button.map-position")[3].Click();
        context.Settle(app);

        Assert.Contains("Fotografieren Sie den Weiher.", app.Find(".modal-swipe-dialog.open").TextContent);
        var dialog = app.Find(".modal-swipe-dialog").TextContent;
        Assert.Contains("Am Weiher leben Frösche und Libellen.", dialog);
        Assert.Contains("Konzert am Weiher", dialog);
        // Past programme items are left out of the station dialog: the coming concert is listed,
        // the past one is not.
        Assert.DoesNotContain("Vergangenes Konzert", dialog);
    }

    [Fact]
    public void StationListShowsStationsWithLinks()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Listenansicht");

        Assert.Equal(4, app.FindAll(".station").Count);
        Assert.Contains("Alle Stationen des Pfads.", app.Markup);
        Assert.NotNull(app.Find("a[href='/testpfad/Station/kapelle']"));
        Assert.NotNull(app.Find("a[href='/testpfad/Kartenansicht/kapelle']"));
        // The title is written to the head outlet by a later render, so the check retries until it
        // appears.
        context.Head.WaitForAssertion(() => Assert.Contains("<title>Stationen | Testpfad</title>", context.Head.Markup));
    }

    [Fact]
    public void StationPageShowsTextQuestionProgrammeAndMapButton()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Station/alte-muehle/true");

        Assert.Contains("Wie heisst der Bach bei der Mühle?", app.Markup);
        Assert.Contains("Die Mühle mahlte bis 1950 Korn.", app.Markup);
        Assert.Contains("Mühleweg 1", app.Find(".station-adresse").TextContent);
        Assert.Equal("Führung in der Mühle", app.Find(".programm-title").TextContent);
        // The station page's map button leads to the plain map view, without the station in the
        // route.
        Assert.Equal("/testpfad/Kartenansicht", app.Find("a.button-b").GetAttribute("href"));
    }

    [Fact]
    public void ProgrammeItemShowsDateTimesLinksAndMapLink()
    {
        // Set before rendering so that dates format in de-CH, giving the German weekday and month
        // names asserted below.
        CultureInfo.CurrentCulture = new CultureInfo("de-CH");
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Programm/konzert-am-weiher");

        // FirstChild limits the check to the heading's leading text and ignores other content
        // inside the h2.
        Assert.Equal("Konzert am Weiher", app.Find("h2.programm-title").FirstChild!.TextContent.Trim());
        Assert.Contains("Freitag, 7. Juni 2030", app.Find(".event-date").TextContent);
        Assert.Contains("19:00 - 21:00", app.Find(".event-date").TextContent);
        Assert.NotNull(app.Find("a.sozial-media-link[href='https://instagram.example/konzert']"));
        Assert.Equal("/testpfad/Kartenansicht/weiher", app.Find("a.map-link").GetAttribute("href"));
    }

    [Fact]
    public void SponsorPageShowsTextWithCss()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Sponsor/beispiel-bank");

        Assert.Contains("Die Beispiel Bank unterstützt den Testpfad.", app.Find(".sponsor-content").TextContent);
        context.Head.WaitForAssertion(() => Assert.Contains(".sponsor-content h2 { color: #1565c0; }", context.Head.Markup));
    }

    [Fact]
    public async Task ContentPageOpensAnotherPageInTheSwipeDialog()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/info");
        Assert.Contains("Der Testpfad führt in zwei Stunden durch Wald und Dorf.", app.Find(".page-content").TextContent);
        Assert.Contains(".page-content { color: #33691e; }", context.Head.Markup);

        // Open runs through app.InvokeAsync because it changes component state. The renderer
        // allows that only on its dispatcher, so a direct call would throw.
        await app.InvokeAsync(() => app.FindComponent<IndividualPage>().Instance.Open(Guid.Parse(PlaygroundPageId)));
        context.Settle(app);

        Assert.Contains("Der Spielplatz liegt beim Weiher.", app.Find(".modal-swipe-dialog.open").TextContent);
        Assert.Contains(".spielplatz { color: #6a1b9a; }", context.Head.Markup);
    }

    [Fact]
    public void PublicAddressShowsImprintButSendsOtherPagesAway()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/pfad-impressum/pi-c/y");
        Assert.Contains("Beispiel Projekte GmbH, Musterweg 1", app.Markup);
        Assert.EndsWith("/testpfad/pfad-impressum/pi-c/y", context.Navigation.Uri);

        var locations = new List<string>();
        context.Navigation.LocationChanged += (_, e) => locations.Add(e.Location);
        context.Navigation.NavigateTo("/testpfad/info/pi-c/y");
        context.Settle(app);

        Assert.Equal("http://localhost/info", locations[1]);
    }

    [Fact]
    public async Task OverviewShowsMapElementAndOpensSpacePages()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Overview");
        // The overview draws its map as an overview-map element that receives the path route as an
        // attribute.
        Assert.Equal("testpfad", app.Find("overview-map").GetAttribute("path"));
        Assert.Equal("/testpfad/Kartenansicht", app.Find("a.call-to-map-link").GetAttribute("href"));

        await app.InvokeAsync(() => app.FindComponent<Overview>().Instance.Open(Guid.Parse(PlaygroundPageId)));
        context.Settle(app);

        Assert.Contains("Der Spielplatz liegt beim Weiher.", app.Find(".modal-swipe-dialog.open").TextContent);
        Assert.Contains(".spielplatz { color: #6a1b9a; }", context.Head.Markup);
    }

    [Fact]
    public void HelpShowsPartnersImprintLinkAndVersionThatReloads()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Hilfe");

        Assert.Equal("/testpfad/pfad-impressum", app.Find("a.button-b").GetAttribute("href"));
        Assert.Contains("BEISPIEL PROJEKTE GMBH", app.Markup);
        // The last info line is the version. Clicking it calls clearServiceWorkerCacheAndReload,
        // which VerifyInvoke requires to have happened.
        app.FindAll("p.info-line").Last().Click();

        context.JSInterop.VerifyInvoke("clearServiceWorkerCacheAndReload");
        context.Navigation.NavigateTo("/testpfad/Impressum");
        context.Settle(app);
        Assert.Contains("Impressum", app.Find("article h2").TextContent);
    }

    [Fact]
    public void ErrorPageShowsStatusAndCorrelationAndGoesBack()
    {
        using var context = new SelvovanTestContext(backend);
        // The route carries the status code and the correlation id, and the page shows the id in
        // strong.
        var app = context.RenderApp("/Error/500/abc-123");

        Assert.Contains("Interner Fehler", app.Markup);
        Assert.Equal("abc-123", app.Find("strong").TextContent);
        app.Find("button.button-b").Click();

        context.JSInterop.VerifyInvoke("clearServiceWorkerCacheAndReload");
        // With no path in the error route, the back button returns to the root. The
        // /Error/testpfad/404 form below returns to the path start instead.
        Assert.Equal("http://localhost/", context.Navigation.Uri);
        context.Navigation.NavigateTo("/Error/testpfad/404");
        context.Settle(app);
        app.Find("button.button-b").Click();
        Assert.Equal("http://localhost/testpfad", context.Navigation.Uri);
    }

    [Fact]
    public async Task UpdateNoticeShowsReloadButton()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Hilfe");
        // At start the app registers an UpdateAvailableDetector with JavaScript. The test takes
        // that reference from the recorded call and invokes OnUpdateAvailable itself, as the
        // browser script would.
        var registration = context.JSInterop.VerifyInvoke("registerForUpdateAvailableNotification");
        Assert.Empty(app.FindAll(".btn-reload"));

        var detector = (DotNetObjectReference<UpdateAvailableDetector>)registration.Arguments[0]!;
        await app.InvokeAsync(() => detector.Value.OnUpdateAvailable());

        // The reload button calls the JavaScript function inline through onclick rather than
        // through a component event.
        Assert.Equal("clearServiceWorkerCacheAndReload()", app.Find(".btn-reload").GetAttribute("onclick"));
    }
}
