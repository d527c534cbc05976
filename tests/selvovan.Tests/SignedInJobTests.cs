/*
 * Drives the signed-in and choice-making flows end to end. Each test builds a SelvovanTestContext
 * on the class's BackendFixture, signs in where needed and renders the app at a route. It then
 * clicks, types and navigates, calling Settle after each step that waits on the server. Assertions
 * read markup, the navigation URI, recorded request bodies and JS interop calls, and some
 * cross-check stored state through IQuizService. AnswerAsync saves answers directly in the
 * multipart form the service takes, and Id turns a small number into the fixed Guid form used for
 * stations and options.
 */
using System.Globalization;
using System.Text.Json;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Quiz;

namespace selvovan.Tests;

/// <summary>
/// The jobs of jobs.md that answer, choose or sign in; each class has its own server.
/// </summary>
public class SignedInJobTests(BackendFixture backend) : IClassFixture<BackendFixture>
{
    private const string Visitor = "besucher@example.org";
    private const string VisitorPassword = "Besucher-2030";

    /// <summary>
    /// The second culture entry stores fr-CH under app.CultureCode in localStorage, then navigates
    /// with ForceLoad so the app restarts in the new culture.
    /// </summary>
    [Fact]
    public void LanguageSwitchTellsServerStoresChoiceAndRestarts()
    {
        CultureInfo.CurrentCulture = new CultureInfo("de-CH");
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Hilfe");

        app.FindAll(".sub-navigation-culture")[1].Click();
        context.Settle(app);

        context.JSInterop.VerifyInvoke("localStorage.setItem");
        Assert.Equal(["app.CultureCode", "fr-CH"], context.JSInterop.Invocations["localStorage.setItem"].Single().Arguments);
        Assert.True(context.Services.GetRequiredService<BunitNavigationManager>().History.First().Options.ForceLoad);
    }

    [Fact]
    public async Task AnswerToTextQuestionIsJudged()
    {
        using var context = new SelvovanTestContext(backend);
        await context.SignInAsync(Visitor, VisitorPassword);
        var app = context.RenderApp("/testpfad/Station/alte-muehle");

        // Surrounding spaces and a lowercase first letter still count as right, as the result
        // below shows.
        app.Find("input#AnswerText").Change(" mühlebach ");
        // A star renders the page again; the typed answer stays.
        app.Find(".favorite-toggle").Click();
        context.Settle(app);
        app.Find(".favorite-toggle").Click();
        context.Settle(app);
        app.Find("form").Submit();
        context.Settle(app);

        Assert.Equal("Richtig beantwortet", app.Find(".solution-name").TextContent);
        Assert.NotNull(app.Find(".solution-right"));

        // A picture too large to read is not sent; its error text goes with the answer.
        context.Navigation.NavigateTo("/testpfad/Station/weiher");
        context.Settle(app);
        app.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[18350081], "gross.png", contentType: "image/png"));
        app.Find("form").Submit();
        context.Settle(app);
        // The last recorded body belongs to the answer request, so the answer is still sent and
        // carries the error text instead of the picture.
        Assert.Contains("Das Bild des Benutzers konnte nicht verarbeitet werden.", context.Bodies.Last());

        // A picture chosen in the map dialog is not sent with the next station's answer.
        context.Navigation.NavigateTo("/testpfad/Kartenansicht");
        context.Settle(app);
        // The fourth position opens the dialog where the picture is chosen. Clicking the first
        // position then switches stations, and the quiz read for Id(1) must show no submitted
        // file.
        app.FindAll("button.map-position")[3].Click();
        context.Settle(app);
        app.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "weiher.png", contentType: "image/png"));
        app.FindAll("button.map-position")[0].Click();
        context.Settle(app);
        app.Find("input#AnswerText").Change("Mühlebach");
        app.Find("form").Submit();
        context.Settle(app);
        Assert.Null((await context.Services.GetRequiredService<IQuizService>().GetQuizForPositionAsync(Id(1)))!.SubmitedFileId);
    }

    /// <summary>
    /// Stations 1 to 3 are answered through the service, station 4 is not, so the wrong entry links
    /// back to weiher and the finish button stays disabled.
    /// </summary>
    [Fact]
    public async Task QuizResultFinishesOnlyWhenAllAreRight()
    {
        using var context = new SelvovanTestContext(backend);
        await context.SignInAsync(Visitor, VisitorPassword);
        await AnswerAsync(context, 1, new QuizAnswerViewModel { AnswerText = "Mühlebach" });
        await AnswerAsync(context, 2, new QuizAnswerViewModel { AnswerOptions = [new("Reh", Id(301), true), new("Fuchs", Id(302), true)] });
        await AnswerAsync(context, 3, new QuizAnswerViewModel { Feedback = "Schön" });
        var app = context.RenderApp("/testpfad/Quiz/Solving");

        Assert.Equal(3, app.FindAll(".solution-right").Count);
        Assert.Equal("/testpfad/Station/weiher", app.Find(".solution-wrong a.solution-link").GetAttribute("href"));
        Assert.True(app.Find("form button").HasAttribute("disabled"));

        // Station 4 is answered with a picture part. Leaving and returning to Solving reloads the
        // result, so the form becomes usable and finishing leads to the solved page.
        var upload = new MultipartFormDataContent { { new ByteArrayContent([1, 2, 3]), "file", "weiher.png" } };
        await AnswerAsync(context, 4, new QuizAnswerViewModel(), upload);
        context.Navigation.NavigateTo("/testpfad/Programm");
        context.Navigation.NavigateTo("/testpfad/Quiz/Solving");
        context.Settle(app);
        app.Find("form").Submit();
        context.Settle(app);

        Assert.Equal("http://localhost/testpfad/geloest", context.Navigation.Uri);
        Assert.Contains("Herzliche Gratulation!", app.Markup);
    }

    /// <summary>
    /// A star plus the favourite filter leaves only the starred concert. Samstag narrows the list
    /// to two entries, and a second click clears the day. Unticking Weiher leaves the same two, and
    /// the detail page shows the favourite icon from file Id 108.
    /// </summary>
    [Fact]
    public async Task ProgrammeFiltersByDayAndFavourites()
    {
        using var context = new SelvovanTestContext(backend);
        await context.SignInAsync(Visitor, VisitorPassword);
        var app = context.RenderApp("/testpfad/Programm");
        Assert.Equal(["Konzert am Weiher", "Führung in der Mühle", "Kinderspiele", "Vergangenes Konzert"], Titles(app));

        app.FindAll(".favorite-toggle")[0].Click();
        context.Settle(app);
        app.Find(".favorite-filter").Click();
        Assert.Equal(["Konzert am Weiher"], Titles(app));
        app.Find(".favorite-filter").Click();

        var saturday = () => app.FindAll("button.day-filter").Single(b => b.TextContent == "Samstag");
        saturday().Click();
        Assert.Equal(["Führung in der Mühle", "Kinderspiele"], Titles(app));
        saturday().Click();
        Assert.Equal(4, Titles(app).Length);

        app.Find("button.filter-button").Click();
        app.Find("input[id='filter-Weiher']").Change(false);
        Assert.Equal(["Führung in der Mühle", "Kinderspiele"], Titles(app));
        context.Navigation.NavigateTo("/testpfad/Programm/konzert-am-weiher");
        context.Settle(app);
        Assert.Equal("/File/00000000-0000-0000-0000-000000000108", app.Find(".favorite-button-icon").GetAttribute("src"));
    }

    /// <summary>
    /// Clicking the fourth star lights four stars. After a successful send, the form is hidden and
    /// the thank-you message shown.
    /// </summary>
    [Fact]
    public void FeedbackIsSentWithPictureAndThanked()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Feedback");

        app.Find("#Name").Change("Erika Muster");
        app.Find("#Email").Change("erika@example.org");
        app.Find("#VisitingType").Change("Verein");
        app.Find("#FeedbackMessage").Change("Sehr schön!");
        app.FindAll(".rating-star")[3].Click();
        Assert.Equal(4, app.FindAll(".rating-star.active").Count);
        app.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "bild.png", contentType: "image/png"));
        app.Find("form").Submit();
        context.Settle(app);

        Assert.False(app.Find(".feedback-nachricht").HasAttribute("hidden"));
        Assert.True(app.Find(".feedback-formular").HasAttribute("hidden"));
    }

    /// <summary>
    /// Signed in as organizer, the menu shows only organizer entries and the list shows the
    /// organizer stations. The first map position opens a dialog listing its connections, and the
    /// buehne overview links back to the organizer map.
    /// </summary>
    [Fact]
    public async Task OrganizerSeesStationsMapDialogAndStationPage()
    {
        using var context = new SelvovanTestContext(backend);
        await context.SignInAsync("veranstalter@example.org", "Veranstalter-2030");
        var app = context.RenderApp("/testpfad/Organizer");
        Assert.Equal(["Festplatz", "Bühne"], app.FindAll(".link-station").Select(a => a.TextContent.Trim()));
        Assert.Equal(["Veranstalter", "Veranstalterkarte"], app.FindAll("#mainMenu img").Select(i => i.GetAttribute("title")));

        context.Navigation.NavigateTo("/testpfad/OrganizerMap");
        context.Settle(app);
        app.FindAll("button.map-position")[0].Click();
        context.Settle(app);

        var dialog = app.Find(".modal-swipe-dialog.open").TextContent;
        Assert.Contains("Steckdose 230 V", dialog);
        Assert.Contains("Wasseranschluss", dialog);
        context.Navigation.NavigateTo("/testpfad/OrganizerOverview/buehne/true");
        context.Settle(app);
        Assert.Contains("Starkstrom", app.Find("article").TextContent);
        Assert.Equal("/testpfad/OrganizerMap", app.Find("a.start-pfad").GetAttribute("href"));
    }

    /// <summary>
    /// The sign-out link carries the path route, and the signed-in visitor gets the feedback text
    /// area on kapelle.
    /// </summary>
    [Fact]
    public async Task SignedInVisitorGetsSignOutAndFeedbackInput()
    {
        using var context = new SelvovanTestContext(backend);
        await context.SignInAsync(Visitor, VisitorPassword);
        var app = context.RenderApp("/testpfad/Station/kapelle");

        Assert.Equal("/User/Logout/testpfad", app.Find("#sign-out-button").GetAttribute("href"));
        Assert.NotNull(app.Find("textarea#Feedback"));
    }

    /// <summary>
    /// Pads the number to twelve digits in the last Guid group, so Id(301) gives
    /// 00000000-0000-0000-0000-000000000301.
    /// </summary>
    private static Guid Id(int number) => Guid.Parse($"00000000-0000-0000-0000-{number:D12}");

    /// <summary>
    /// Programme titles in render order; callers compare them as arrays, so order matters.
    /// </summary>
    private static string[] Titles(IRenderedComponent<databinding.Blazor.Core.Error> app) => app.FindAll(".programm-title").Select(t => t.TextContent).ToArray();

    /// <summary>
    /// Serializes the answer as JSON into a part named model and saves it for the path route and
    /// the station's Id through the registered IQuizService.
    /// </summary>
    private static async Task AnswerAsync(SelvovanTestContext context, int station, QuizAnswerViewModel answer, MultipartFormDataContent? content = null)
    {
        // Without a given form an empty one is created, so the model part is its only content; a
        // given form keeps its file part alongside.
        content ??= [];
        content.Add(new StringContent(JsonSerializer.Serialize(answer)), "model");
        await context.Services.GetRequiredService<IQuizService>().SaveFrontendAnswerAsync(SelvovanTestContext.PathRoute, Id(station), content);
    }
}
