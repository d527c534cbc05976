/*
 * Parameters for a station list: the stations, the path route and a flag that switches two
 * prefixes between organizer and public variants.
 */
using selvovan.ViewModel.Station;
using Microsoft.AspNetCore.Components;

namespace selvovan.Frontend.Client.Station.Components;

public partial class StationsList
{
    [Parameter]
    public IEnumerable<StationViewModel> Data { get; set; }

    [Parameter]
    public string PathRoute { get; set; }

    [Parameter]
    public bool IsOrganizerList { get; set; } = false;

    /// <summary>
    /// Both prefixes give the public variants unless IsOrganizerList is set, since it starts false.
    /// </summary>
    private string PrefixStationOverview
    {
        get
        {
            return IsOrganizerList ? "OrganizerOverview" : "Station";
        }
    }

    private string PrefixMap
    {
        get
        {
            return IsOrganizerList ? "OrganizerMap" : "Kartenansicht";
        }
    }
}
