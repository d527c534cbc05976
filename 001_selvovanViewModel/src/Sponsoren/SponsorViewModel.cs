/*
 * Flat sponsor record for display, with rank, category, contact text, a file reference and page
 * styling.
 */
using System;

namespace selvovan.ViewModel.Sponsoren;

public class SponsorViewModel
{
    /// <summary>
    /// Only five strings start empty; CategoryName and PageCss are not set here and start null.
    /// </summary>
    public SponsorViewModel()
    {
        Description = string.Empty;
        Name = string.Empty;
        Organisation = string.Empty;
        Website = string.Empty;
        PageRoute = string.Empty;
    }
    public Guid Id { get; set; }
    public int Rank { get; set; }
    public string CategoryName { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public string? Organisation { get; set; }
    public string? Website { get; set; }
    public Guid FileId { get; set; }
    public string? PageRoute { get; set; }
    public string? PageCss { get; set; }
}
