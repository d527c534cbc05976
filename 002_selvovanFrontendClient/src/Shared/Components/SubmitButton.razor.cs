/*
 * Renders a submit button of class button-a, with the given text in a span followed by a hidden
 * loading-animation div.
 */
using Microsoft.AspNetCore.Components;

namespace selvovan.Frontend.Client.Shared.Components;

public class SubmitButton : ComponentBase
{
    [Parameter]
    public string Text { get; set; }

    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object> InputAttributes { get; set; } = [];

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "button");
        __builder.AddAttribute(1, "type", "submit");
        __builder.AddAttribute(2, "class", "button-a");
        // Added after type and class, so a caller-supplied type or class replaces those defaults,
        // since Blazor keeps the last value given for an attribute name.
        __builder.AddMultipleAttributes(3, InputAttributes);
        __builder.OpenElement(4, "span");
        __builder.AddContent(5, Text);
        __builder.CloseElement();
        __builder.AddMarkupContent(6, "\r\n    <div hidden=\"true\" class=\"loading-animation\"></div>");
        __builder.CloseElement();
    }
}
