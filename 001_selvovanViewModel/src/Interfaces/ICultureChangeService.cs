/*
 * Switches the culture of a path route to the given culture code and reports success
 * asynchronously.
 */
namespace selvovan.ViewModel.Interfaces;

public interface ICultureChangeService
{
  Task<bool> ChangeCultureAsync(string pathRoute, string cultureCode);
}
