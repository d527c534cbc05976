/*
 * Emits link elements for an icon and a web manifest, building their URLs from the ServiceRoute
 * parameter. It emits nothing when that parameter is null, empty or whitespace. The first three
 * links share one favicon URL, and the fourth points at manifest.json under the same route.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace selvovan.Frontend.Client.Shared.Components;

public class MetaTagComponent : ComponentBase
{
    private const string Separator = "\r\n    ";

    [Parameter]
    public string ServiceRoute { get; set; } = string.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (string.IsNullOrWhiteSpace(ServiceRoute))
        {
            return;
        }

        // For a ServiceRoute of "shop" this gives "/manifest/shop/Favicon" and, further down,
        // "/manifest/shop/manifest.json". The value is concatenated as-is, without encoding.
        var favicon = "/manifest/" + ServiceRoute + "/Favicon";

        builder.OpenElement(0, "link");
        builder.AddAttribute(1, "rel", "icon");
        builder.AddAttribute(2, "type", "image/png");
        builder.AddAttribute(3, "href", favicon);
        builder.CloseElement();
        builder.AddMarkupContent(4, Separator);

        builder.OpenElement(5, "link");
        builder.AddAttribute(6, "rel", "apple-touch-icon");
        builder.AddAttribute(7, "href", favicon);
        builder.CloseElement();
        builder.AddMarkupContent(8, Separator);

        builder.OpenElement(9, "link");
        builder.AddAttribute(10, "rel", "apple-touch-icon-precomposed");
        builder.AddAttribute(11, "href", favicon);
        builder.CloseElement();
        builder.AddMarkupContent(12, Separator);

        builder.OpenElement(13, "link");
        builder.AddAttribute(14, "rel", "manifest");
        builder.AddAttribute(15, "href", "/manifest/" + ServiceRoute + "/manifest.json");
        builder.CloseElement();
    }
}
