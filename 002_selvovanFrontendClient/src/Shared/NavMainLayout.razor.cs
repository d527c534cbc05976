using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Sections;

namespace selvovan.Frontend.Client.Shared;

/// <summary>
/// Layout of the path pages: the page inside MainLayout, with the main menu in the footer.
/// </summary>
[Layout(typeof(MainLayout))]
public class NavMainLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.AddContent(0, Body);
        __builder.OpenComponent<SectionContent>(1);
        __builder.AddComponentParameter(2, "SectionName", "Footer");
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)(footer =>
        {
            footer.OpenComponent<NavMenu>(4);
            footer.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
