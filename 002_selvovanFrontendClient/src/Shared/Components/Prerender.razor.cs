/*
 * Declares separate Server and Client render fragments plus an injected render-state service, with
 * no logic in this code-behind.
 */
using Microsoft.AspNetCore.Components;
using selvovan.ViewModel.Interfaces;

namespace selvovan.Frontend.Client.Shared.Components;
public partial class Prerender
{
    [Inject] 
    protected IBlazorRenderStateService BlazorRenderState { get; set; }

    [Parameter] 
    public RenderFragment Server { get; set; }
    [Parameter] 
    public RenderFragment Client { get; set; }
}
