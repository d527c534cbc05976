using selvovan.ViewModel.Interfaces;

namespace selvovan.Frontend.Client.Shared.Services
{
    /// <summary>
    /// State service for WebAssembly mode.
    /// </summary>
    public class WasmBlazorRenderStateService : IBlazorRenderStateService
    {
        /// <summary>
        /// Gets a value indicating whether the rendering is in prerender mode. Always returns FALSE on WASM.
        /// </summary>
        public bool IsPrerender => false;
    }
}
