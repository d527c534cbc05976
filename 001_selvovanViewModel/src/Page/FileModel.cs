/*
 * Pairs a file's content stream with its content type string.
 */
namespace selvovan.ViewModel.Page;

public class FileModel
{
  public Stream? Content { get; set; }
  public string? ContentType { get; set; }
}
