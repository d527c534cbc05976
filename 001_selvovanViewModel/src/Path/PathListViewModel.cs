/*
 * Summary of one path for a list. Location, distance, elevation difference, hiking time and start
 * position take their labels from DataAnnotationLocalization keys. The other fields have no
 * Display attribute, so GetDisplayName falls back to their property names.
 */
using System.ComponentModel.DataAnnotations;
using selvovan.ViewModel.Resources;

namespace selvovan.ViewModel.Path;

public class PathListViewModel
{
  public int Id { set; get; }
  public string? Name { get; set; }
  public string? Route { get; set; }
  public Guid? EmblemId { get; set; }

  [Display(Name = "Location", ResourceType = typeof(DataAnnotationLocalization))]
  public string? Location { get; set; }

  /// <summary>
  /// The measurements are strings, so the units in the property names (km, meters, hours) are not
  /// enforced by the type.
  /// </summary>
  [Display(Name = "Distance", ResourceType = typeof(DataAnnotationLocalization))]
  public string? DistanceInKm { get; set; }

  [Display(Name = "ElevationDifference", ResourceType = typeof(DataAnnotationLocalization))]
  public string? ElevationDifferenceInMeter { get; set; }

  [Display(Name = "HikingTime", ResourceType = typeof(DataAnnotationLocalization))]
  public string? HikingTimeInHours { get; set; }

  [Display(Name = "StartPositionName", ResourceType = typeof(DataAnnotationLocalization))]
  public string? StartPositionName { get; set; }

  public string? ShortDescription { get; set; }
}
