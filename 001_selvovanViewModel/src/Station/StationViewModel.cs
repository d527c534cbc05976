/*
 * Flat station record combining location, a linked file and page, position types, and a contact
 * person's name, address and phone details for display.
 */
using System;

namespace selvovan.ViewModel.Station;

public class StationViewModel
{
    public Guid Id { get; set; }
    public string? Name { get; set; }
    public string? RouteName { get; set; }
    public string? Description { get; set; }
    public string? Code { get; set; }
    /// <summary>
    /// FileId and PageId are non-nullable and hold Guid.Empty when unset.
    /// </summary>
    public Guid FileId { get; set; }
    /// <summary>
    /// Both coordinates are nullable, so a station may have no position.
    /// </summary>
    public decimal? Latitude { get; set; }
    public decimal? Longitude { get; set; }
    public Guid PageId { get; set; }
    public string[]? PositionTypes { get; set; }
    public string? PositionTypeName { get; set; }
    public string? PageCss { get; set; }
    public string? OrganisationName { get; set;}
    public string? Firstname { get; set;}
    public string? Lastname { get; set;}
    public string? Street { get; set;}
    public string? Email { get; set;}
    public string? Phone { get; set;}
    public string? Mobile { get; set;}
    public string? Number { get; set;}
    public string? ZipCode { get; set;}
    public string? Location { get; set;}
}
