namespace selvovan.Frontend.Client.Shared.Enum;

/// <summary>
/// Typ für Svg-Image.razor
/// </summary>
public enum SvgType
{
    /// <summary>
    /// Typ für gelungen
    /// </summary>
    Success,

    /// <summary>
    /// Typ für Warnung
    /// </summary>
    Warning,

    /// <summary>
    /// Typ für Fehler
    /// </summary>
    Error
}
