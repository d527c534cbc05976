/*
 * Per-path data contract keyed by the path route: path details, cultures, public and organizer map
 * info, CSS, whether authentication is needed and manifest data. Navigation items are keyed by the
 * numeric path id instead.
 */
using selvovan.ViewModel.Map;
using selvovan.ViewModel.Path;

namespace selvovan.ViewModel.Interfaces;

public interface IPathService
{
  Task<PathViewModel?> GetAsync(string pathRoute);
  Task<List<string>?> GetCulturesAsync(string pathRoute);
  Task<MapViewModel?> GetMapInfoAsync(string pathRoute);
  Task<MapViewModel?> GetOrganizerMapInfoAsync(string pathRoute);
  Task<List<NavigationItemViewModel>> GetNavigationItemsAsync(int pathId);
  Task<string?> GetCssAsync(string pathRoute);
  Task<bool?> GetAuthenticationNeededAsync(string pathRoute);
  Task<ManifestViewModel?> GetManifestData(string pathRoute);
}
