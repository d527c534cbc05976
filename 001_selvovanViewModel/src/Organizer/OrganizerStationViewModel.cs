/*
 * Station details shown to organizers: identity and route, coordinates and position types, the
 * linked page and its CSS, contact and address data, and dimensions with an equipment list.
 */
namespace selvovan.ViewModel.Organizer;

public class OrganizerStationViewModel
{
  public Guid Id { get; set; }
  public string? Name { get; set; }
  public string? RouteName { get; set; }
  public string? Description { get; set; }
  public string? Code { get; set; }

  /// <summary>
  /// FileId and PageId are non-nullable, so an unset value reads as Guid.Empty rather than null.
  /// </summary>
  public Guid FileId { get; set; }
  public decimal? Latitude { get; set; }
  public decimal? Longitude { get; set; }
  public string[]? PositionTypes { get; set; }
  public string? PositionTypeName { get; set; }
  public Guid PageId { get; set; }
  public string? PageCss { get; set; }

  public string? Address { get; set; }
  public string? OrganisationName { get; set; }
  public string? Firstname { get; set; }
  public string? Lastname { get; set; }
  public string? Street { get; set; }
  public string? ZipCode { get; set; }
  public string? Location { get; set; }
  public string? Email { get; set; }
  public string? Phone { get; set; }
  public string? Mobile { get; set; }
  public string? Number { get; set; }
  public decimal? Length { get; set; }
  public decimal? Width { get; set; }
  public decimal? Space { get; set; }
  /// <summary>
  /// Equipments may be null rather than an empty list, so callers must check before iterating.
  /// </summary>
  public List<EquipmentViewModel>? Equipments { get; set; }

}
