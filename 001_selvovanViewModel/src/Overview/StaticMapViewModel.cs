/*
 * A static map image given by file id, height and width, together with its list of spaces.
 */
namespace selvovan.ViewModel.Overview;

public class StaticMapViewModel
{
  public Guid? FileId { get; set; }
  public int FileHeight { get; set; }
  public int FileWidth { set; get; }

  public List<SpaceViewModel>? Spaces { get; set; }
}
