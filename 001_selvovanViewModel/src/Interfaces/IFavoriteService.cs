/*
 * Toggles the favorite state of one timetable item within a path route and reports the outcome.
 */
using System;
using System.Threading.Tasks;

namespace selvovan.ViewModel.Interfaces;

public interface IFavoriteService
{
  Task<bool> ToggleFavoriteAsync(string pathRoute, Guid timeTableItemId);
}
