// Stand-in server: the shape of its JSON data file. Besides what the view models carry it holds
// the server's own facts: users, quiz solutions, files by id and each path's CSS.
using selvovan.ViewModel.Map;
using selvovan.ViewModel.Organizer;
using selvovan.ViewModel.Overview;
using selvovan.ViewModel.Page;
using selvovan.ViewModel.Path;
using selvovan.ViewModel.Quiz;
using selvovan.ViewModel.Sponsoren;
using selvovan.ViewModel.Station;
using selvovan.ViewModel.Timetable;

namespace Backend;

public class SelvovanData
{
    public List<PathData> Paths { get; set; } = [];
    public List<UserData> Users { get; set; } = [];
    public Dictionary<Guid, FileData> Files { get; set; } = [];
    /// <summary>Per culture: a text of the data and its translation.</summary>
    public Dictionary<string, Dictionary<string, string>> Translations { get; set; } = [];
}

public class PathData
{
    public PathViewModel Path { get; set; } = new();
    public string Css { get; set; } = "";
    public ManifestViewModel Manifest { get; set; } = new();
    public List<NavigationItemViewModel> NavigationItems { get; set; } = [];
    public List<NavigationItemViewModel> OrganizerNavigationItems { get; set; } = [];
    /// <summary>Map settings; the positions are made from the stations.</summary>
    public MapViewModel Map { get; set; } = new();
    public List<StationFilterCode> FilterCodes { get; set; } = [];
    public List<StationFilterCode> OrganizerFilterCodes { get; set; } = [];
    public List<StationViewModel> Stations { get; set; } = [];
    public List<OrganizerStationViewModel> OrganizerStations { get; set; } = [];
    public List<QuizData> Quizzes { get; set; } = [];
    public List<PageData> Pages { get; set; } = [];
    public List<SponsorViewModel> Sponsors { get; set; } = [];
    public List<SponsorViewModel> Partners { get; set; } = [];
    public List<ProgrammData> Programm { get; set; } = [];
    public StaticMapViewModel StaticMap { get; set; } = new();
    public string? SolvedPageRoute { get; set; }
}

public class QuizData
{
    public Guid PositionId { get; set; }
    public QuizViewModel Quiz { get; set; } = new();
    /// <summary>Text questions: the right answer.</summary>
    public string? Solution { get; set; }
    /// <summary>MultipleChoice questions: the options that must be selected, and no others.</summary>
    public List<Guid> CorrectOptionIds { get; set; } = [];
}

public class PageData : PageContentViewModel
{
    public Guid Id { get; set; }
    public string? Route { get; set; }
    public bool Partial { get; set; }
}

public class ProgrammData : TimetableItemViewModel
{
    public Guid? PictureId { get; set; }
    public string? Position { get; set; }
    public string? Genre { get; set; }
    public string? Route { get; set; }
}

public class UserData
{
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public string Name { get; set; } = "";
    public string Role { get; set; } = "";
}

public class FileData
{
    public string ContentType { get; set; } = "application/octet-stream";
    /// <summary>The file's bytes in Base64.</summary>
    public string Content { get; set; } = "";
}
