/*
 * Holds per-route client state for stations and their filter codes in three dictionaries keyed by
 * path route: the loaded stations, the available filter codes and the codes currently selected.
 * SetCodes must run for a route before UnSelectAllCodes or UpdateSelectedCode, because those two
 * index the selection dictionary directly and throw KeyNotFoundException for an unknown route. The
 * getters instead fall back to new empty lists. The selection starts from the codes flagged
 * InitialSelected, then changes one code at a time, and SelectedContains reads it.
 */
using System.Diagnostics.CodeAnalysis;
using selvovan.ViewModel.Station;

namespace selvovan.Frontend.Client.Organizer.Services;

public class OrganizerState
{
    private Dictionary<string, List<string>> PathSelectedStationCodes { get; } = new();
    private Dictionary<string, List<StationFilterCode>> PathStationCodes { get; } = new();
    private Dictionary<string, List<StationViewModel>> PathStations { get; } = new();


    public bool TryGetStations(string pathRoute, [MaybeNullWhen(false)] out List<StationViewModel> stations)
    {
        if (!PathStations.ContainsKey(pathRoute))
        {
            stations = null;
            return false;
        }

        stations = PathStations[pathRoute];
        return true;
    }

    public void UnSelectAllCodes(string pathRoute)
    {
        PathSelectedStationCodes[pathRoute].Clear();
    }

    public void SetStations(string pathRoute, List<StationViewModel> stations)
    {
        PathStations[pathRoute] = stations;
    }

    public List<StationFilterCode> GetCodes(string pathRoute)
    {
        if (!PathStationCodes.ContainsKey(pathRoute))
        {
            // This fresh list is not stored, so anything a caller adds to it is lost.
            return new List<StationFilterCode>();
        }

        return PathStationCodes[pathRoute];
    }

    public List<string> GetSelectedCodes(string pathRoute)
    {
        if (!PathSelectedStationCodes.ContainsKey(pathRoute))
        {
            return new List<string>();
        }

        // Returns the stored list itself, so changes a caller makes to it change the selection.
        return PathSelectedStationCodes[pathRoute];
    }

    public void SetCodes(string pathRoute, List<StationFilterCode> stationFilterCodes)
    {
        if (PathStationCodes.ContainsKey(pathRoute))
        {
            // Codes are set only once per route; a later call is ignored, which keeps the current
            // selection instead of resetting it to the initial flags.
            return;
        }

        PathStationCodes[pathRoute] = stationFilterCodes;
        // Example: code A with InitialSelected and code B without it give the selection [A].
        PathSelectedStationCodes[pathRoute] = stationFilterCodes.Where(s => s.InitialSelected).Select(s => s.Code).ToList();
    }

    public void UpdateSelectedCode(string pathRoute, string code, bool selected)
    {
        if (selected)
        {
            // Adding only when absent keeps each code at most once, so a repeated select creates
            // no duplicate.
            if(PathSelectedStationCodes[pathRoute].All(s=>s != code)) 
                PathSelectedStationCodes[pathRoute].Add(code);
        }
        else
        {
            if (PathSelectedStationCodes[pathRoute].Contains(code))
                PathSelectedStationCodes[pathRoute].Remove(code);
        }
    }

    public bool SelectedContains(string pathRoute, string[] codes)
    {
        var selectedCodes = GetSelectedCodes(pathRoute);
        // True if at least one given code is selected; an empty array gives false. Example:
        // selection [A] with codes [B, A] gives true.
        return codes.Any(selectedCodes.Contains);
    }
}
