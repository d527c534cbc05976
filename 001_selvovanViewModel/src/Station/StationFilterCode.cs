/*
 * One filter entry with a code, a name and an optional parent; it starts selected by default.
 */
namespace selvovan.ViewModel.Station;

public class StationFilterCode
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? ParentCode { get; set; }
    public bool    InitialSelected { get; set;} = true;
}
