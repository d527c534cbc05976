/*
 * One timetable entry with a date, optional start and end times, a description, a page link,
 * social media links and a favorite flag.
 */
using System;

namespace selvovan.ViewModel.Timetable;

public class TimetableItemViewModel
{
    public Guid  Id { get; set; }
    public string? Name { get; set; }
    /// <summary>
    /// Times are nullable but EventDate is not, so an unset date reads as DateOnly's default value.
    /// </summary>
    public TimeOnly? EndTime { get; set; }
    public TimeOnly? StartTime { get; set; }
    public DateOnly  EventDate { get; set; }
    public string? Description { get; set; }
    public string? PageCss { get; set; }
    public Guid PageId { get; set; }
    public string? Facebook { get; set; }
    public string? Instagram { get; set; }
    public string? SocialX { get; set; }
    public string? Youtube { get; set; }
    public string? Tiktok { get; set;}
    public string? Whatsapp { get; set; }
    public string? SnapChat { get; set; }
    public string? Website { get; set; }
    public string? PositionRoute { get; set; }
    public bool IsFavorite { get; set; }
}
