// Stand-in for databinding.Blazor.Map.MapComponent (the maker's map renderer is not served and is
// not rebuilt): it lists the positions handed to it as plain buttons and raises
// OpenPositionCallback for the clicked one. It has no location service, so it always shows
// LocationServiceDisabled.
using databinding.Blazor.Map.ViewModel;
using databinding.Blazor.Map.ViewModel.GeoLocation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace databinding.Blazor.Map;

public enum MapMode
{
    Normal,
    SingleStationSmall,
    SelectedMarker,
    AllMarkers
}

public class MapPositionEvent
{
    public MapPositionModel? Position { get; set; }
    public bool IsSinglePositionDisplayed { get; set; }
}

public class MapComponent : ComponentBase
{
    [Parameter] public IList<MapPositionModel> Stations { get; set; } = [];
    [Parameter] public List<string> FilterCodes { get; set; } = [];
    [Parameter] public string? ShowPositionNameOnly { get; set; }
    [Parameter] public EventCallback<MapPositionEvent> OpenPositionCallback { get; set; }
    [Parameter] public RenderFragment? LocationServiceDisabled { get; set; }
    [Parameter] public MapMode Mode { get; set; }
    [Parameter] public double StartZoom { get; set; }
    [Parameter] public MapZoomModel? MapZoom { get; set; }
    [Parameter] public GeoReferencedPicture? StaticImage { get; set; }
    [Parameter] public bool ShowIntroductionLayerLargeDistance { get; set; }
    [Parameter] public IntrodutionLayer? LargeInstanceLayer { get; set; }
    [Parameter] public GpsSignal? CenterOfEvent { get; set; }
    [Parameter] public bool UseEventMapOnly { get; set; }

    private bool IsSinglePosition => !string.IsNullOrWhiteSpace(ShowPositionNameOnly);

    private IEnumerable<MapPositionModel> VisiblePositions() => IsSinglePosition
        ? Stations.Where(s => s.Name == ShowPositionNameOnly)
        : Stations.Where(s => s.Codes.Any(FilterCodes.Contains));

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "map");
        foreach (var position in VisiblePositions())
        {
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "map-position");
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenPositionCallback.InvokeAsync(new MapPositionEvent { Position = position, IsSinglePositionDisplayed = IsSinglePosition })));
            builder.AddContent(6, position.Name);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddContent(7, LocationServiceDisabled);
    }
}
