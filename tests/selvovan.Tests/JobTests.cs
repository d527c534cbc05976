namespace selvovan.Tests;

/// <summary>
/// One short test a job of jobs.md, through the app as its start joins it.
/// </summary>
public class JobTests(BackendFixture backend) : IClassFixture<BackendFixture>
{
    [Fact]
    public void StationListShowsStationsWithLinks()
    {
        using var context = new SelvovanTestContext(backend);
        var app = context.RenderApp("/testpfad/Listenansicht");

        app.WaitForAssertion(() => Assert.Equal(4, app.FindAll(".station").Count));
        Assert.Contains("Alle Stationen des Pfads.", app.Markup);
        Assert.NotNull(app.Find("a[href='/testpfad/Station/kapelle']"));
        Assert.NotNull(app.Find("a[href='/testpfad/Kartenansicht/kapelle']"));
    }
}
