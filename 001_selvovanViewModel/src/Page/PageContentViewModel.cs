/*
 * Content of a page together with its CSS and title.
 */
namespace selvovan.ViewModel.Page;

public class PageContentViewModel
{
  public string? Css { set; get; }
  public string? Content { get; set; }
  public string? Title { get; set; }
}
