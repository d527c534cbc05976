// Stand-in for databinding.Blazor.Core.Error (the maker's library is not served): cascades itself
// to its child content and logs the errors that components hand to it.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Serilog;

namespace databinding.Blazor.Core;

public class Error : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    public void ProcessError(Exception exception, string? source = null)
    {
        Log.Error(exception, "Fehler in {Quelle}: {Message}", source, exception.Message);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<Error>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();
    }
}
