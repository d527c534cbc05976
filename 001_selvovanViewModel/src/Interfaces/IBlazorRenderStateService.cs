/*
 * Exposes a single read-only flag telling whether the current render is a prerender pass.
 */
namespace selvovan.ViewModel.Interfaces;

public interface IBlazorRenderStateService
{
  bool IsPrerender { get; }
}
