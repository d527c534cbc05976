using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace selvovan.Frontend.Client.Shared.Components;

/// <summary>
/// Dialog over the page with a close button. Hidden, when given, sets the visibility on every
/// parameter set; without it the dialog starts hidden and is shown through Open.
/// </summary>
public class ModalDialog : ComponentBase
{
    private bool isHidden = true;

    [Parameter]
    public bool? Hidden { get; set; }

    [Parameter]
    public EventCallback OnClose { get; set; }

    [Parameter]
    public RenderFragment? ModalBody { get; set; }

    protected override void OnParametersSet()
    {
        isHidden = Hidden ?? isHidden;
    }

    /// <summary>
    /// Only changes state; called from a parent's event handler, the parent's render shows it.
    /// </summary>
    public void Open()
    {
        isHidden = false;
    }

    private async Task Close()
    {
        isHidden = true;
        await OnClose.InvokeAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "modal-dialog");
        builder.AddAttribute(2, "hidden", isHidden);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "modal-dialog-content");
        builder.OpenElement(5, "button");
        builder.AddAttribute(6, "type", "button");
        builder.AddAttribute(7, "class", "modal-dialog-close");
        builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddContent(9, "×");
        builder.CloseElement();
        builder.AddContent(10, ModalBody);
        builder.CloseElement();
        builder.CloseElement();
    }
}
