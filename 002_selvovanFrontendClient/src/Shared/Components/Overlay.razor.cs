/*
 * Keeps a hidden flag for the overlay content, set once from InitialHidden at initialization. Open
 * and Close only change that flag and do not call StateHasChanged.
 */
using Microsoft.AspNetCore.Components;

namespace selvovan.Frontend.Client.Shared.Components;

public partial class Overlay
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }
    [Parameter]
    public bool InitialHidden { get; set; } = true;
    [Parameter]
    public string Align { get; set; } = "right";
    private bool isHidden = true;

    protected override void OnInitialized()
    {
        isHidden = InitialHidden;
        base.OnInitialized();
    }
    public void Open()
    {
        isHidden = false;
    }
    public void Close()
    {
        isHidden = true;
    }
}
