/*
 * Fetches one sponsor by its route, or the sponsor list or partner list of a path; list results
 * are nullable.
 */
using selvovan.ViewModel.Sponsoren;

namespace selvovan.ViewModel.Interfaces;

public interface ISponsorService
{
  Task<SponsorViewModel?> GetSponsorsByRouteAsync(string pathRoute, string sponsorRoute);
  Task<List<SponsorViewModel>?> GetSponsorsForPathAsync(string pathRoute);
  Task<List<SponsorViewModel>?> GetPartnersForPathAsync(string pathRoute);
}
