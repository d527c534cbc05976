// Stand-in for the view models of databinding.Blazor.Map (the maker's library is not served):
// only the members the project reads, plus the type codes a position is filtered by.
namespace databinding.Blazor.Map.ViewModel
{
    public class MapPositionModel
    {
        public string? Name { get; set; }
        public bool IsVisited { get; set; }
        public DateTime? VisitTime { get; set; }
        public string[] Codes { get; set; } = [];
    }

    public class MapZoomModel
    {
        public decimal DefaultZoom { get; set; }
        public decimal MinZoom { get; set; }
        public decimal MaxZoom { get; set; }
    }

    public class IntrodutionLayer
    {
    }
}

namespace databinding.Blazor.Map.ViewModel.GeoLocation
{
    public class GeoReferencedPicture
    {
    }

    public class GpsSignal
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
