/*
 * Keeps station lists, filter codes and selected filter codes per route key; SetCodes seeds a
 * route's selection from each code's InitialSelected flag, UpdateSelectedCode and UnSelectAllCodes
 * then change it, and SelectedContains tests given codes against it.
 */
using selvovan.ViewModel.Station;
using System.Diagnostics.CodeAnalysis;

namespace selvovan.Frontend.Client.Shared.Services
{
    public class StationState
    {
        private Dictionary<string, List<StationViewModel>> PathStations { get; } = [];
        private Dictionary<string, List<StationFilterCode>> PathStationCodes { get; } = [];
        private Dictionary<string, List<string>> PathSelectedStationCodes { get; } = [];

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
            // Needs an earlier SetCodes for pathRoute; an absent key makes the indexer throw
            // KeyNotFoundException.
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
                // The empty list is new each time and not stored, so adding to it changes nothing
                // here.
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

            // Returns the stored list itself, so later updates show through references callers
            // hold.
            return PathSelectedStationCodes[pathRoute];
        }

        public void SetCodes(string pathRoute, List<StationFilterCode> stationFilterCodes)
        {
            // The first call per route wins; later calls, even with other codes, leave codes and
            // selection as they are.
            if (PathStationCodes.ContainsKey(pathRoute))
            {
                return;
            }

            PathStationCodes[pathRoute] = stationFilterCodes;
            // Codes A (InitialSelected) and B (not) give the selection [A].
            PathSelectedStationCodes[pathRoute] = stationFilterCodes.Where(s => s.InitialSelected).Select(s => s.Code).ToList();
        }

        public void UpdateSelectedCode(string pathRoute, string code, bool selected)
        {
            if (selected)
            {
                // Adds only absent codes, so the list holds no duplicates; like UnSelectAllCodes
                // it needs SetCodes for pathRoute first.
                if (PathSelectedStationCodes[pathRoute].All(s => s != code))
                {
                    PathSelectedStationCodes[pathRoute].Add(code);
                }
            }
            else
            {
                if (PathSelectedStationCodes[pathRoute].Contains(code))
                {
                    PathSelectedStationCodes[pathRoute].Remove(code);
                }
            }
        }

        public bool SelectedContains(string pathRoute, string[] codes)
        {
            var selectedCodes = GetSelectedCodes(pathRoute);

            // True if any code is selected: selection [A] with codes [B, A] gives true, with an
            // empty array false.
            return codes.Any(selectedCodes.Contains);
        }
    }
}
