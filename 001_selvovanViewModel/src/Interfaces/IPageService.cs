/*
 * Loads a path's page content either by page id or by page route; the route overload's partial
 * flag defaults to false.
 */
using selvovan.ViewModel.Page;

namespace selvovan.ViewModel.Interfaces;

public interface IPageService
{
  Task<PageContentViewModel?> GetPageContentAsync(string pathRoute, Guid id);
  Task<PageContentViewModel?> GetPageContentAsync(string pathRoute, string pageRoute, bool partial = false);
}
