/*
 * Event data pairing a Guid with a requested bool state, plus a Failed flag that any receiver can
 * set.
 */
namespace selvovan.Frontend.Client.Timetable.Components;

public class TimetableFavoriteToggleEventArgs : EventArgs
{
    public TimetableFavoriteToggleEventArgs(Guid id, bool value)
    {
        this.Id = id;
        this.Value = value;
    }

    public Guid Id { get; set; }
    
    public bool Value { get; set; }
    
    /// <summary>
    /// The constructor never assigns this, so it stays false until someone sets it.
    /// </summary>
    public bool Failed { get; set; }
}
