/*
 * Compact timetable row with an optional picture, position, genre and route, an event date,
 * optional times and a favorite flag.
 */
using System;

namespace selvovan.ViewModel.Timetable;

public class TimetableViewModel
{
    public Guid Id { get; set; }
    public Guid? PictureId { get; set; }
    public string? Name { get; set; }
    public string? Position { get; set; }
    public string? PositionRoute { get; set; }
    public string? Genre { get; set; }
    public string? Route { get; set; }
    public TimeOnly? EndTime { get; set; }
    public TimeOnly? StartTime { get; set; }
    /// <summary>
    /// Non-nullable, unlike the times above.
    /// </summary>
    public DateOnly  EventDate { get; set; }
    public bool IsFavorite { get; set; }
}
