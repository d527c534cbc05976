/*
 * Renders one of three fixed SVG graphics, chosen by the SvgType parameter, and draws the Title
 * and SubTitle parameters as text inside it. BuildRenderTree opens a single svg root with a fixed
 * viewBox, hands the builder to RenderError, RenderWarning or RenderSuccess, then closes the root.
 * Each render method opens one outer group, splices in prebuilt markup constants as raw content,
 * and adds a text group through AddText. Sequence numbers are hard-coded, and each branch uses its
 * own range (5–38, 39–70, 71–94), so the diff never matches frames from one branch against frames
 * from another.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using selvovan.Frontend.Client.Shared.Enum;

namespace selvovan.Frontend.Client.Shared.Components;

public class MessageSvg : ComponentBase
{
    /// <summary>
    /// Whitespace-only strings emitted as raw markup between sibling elements, so the generated SVG
    /// keeps an indented layout.
    /// </summary>
    private const string TextSeparator = "\r\n                    ";
    private const string GroupSeparator = "\r\n                ";

    /// <summary>
    /// Prebuilt SVG fragments that go in verbatim through AddMarkupContent, so the component
    /// neither encodes nor parses them. Blazor treats each constant as one opaque markup frame and
    /// compares it as a whole string rather than diffing inside it.
    /// </summary>
    private const string ErrorThumbsMarkup = "<g id=\"Daumen-2\" data-name=\"Daumen\"><rect class=\"cls-1\" x=\"1077.76\" y=\"82.87\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(1812.56 932.89) rotate(-135)\"></rect>\r\n                    <rect class=\"cls-1\" x=\"860.18\" y=\"137.29\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(736.44 1027.38) rotate(-90)\"></rect></g>\r\n                ";

    private const string ErrorEyesMarkup = "<g id=\"Augen-2\" data-name=\"Augen\"><g><path d=\"m1026.12,77.48l8.67,1.56c-.9,4.98-5.95,8.39-11.17,6.89-2.88-.83-5.18-3.15-5.98-6.03-1.6-5.85,2.86-11.23,8.48-11.23,3.69,0,7.01,2.32,8.28,5.79l-8.28,3.02Z\"></path>\r\n                        <path class=\"cls-3\" d=\"m1012.25,46.31c17.22-7.62,37.35.16,44.97,17.37,7.62,17.22-.16,37.35-17.37,44.97-17.22,7.62-37.35-.16-44.97-17.37-5.86-13.23-2.62-28.18,7-37.86\"></path></g>\r\n                    <g><path d=\"m943.32,82.24l8.67,1.56c-.9,4.98-5.95,8.39-11.17,6.89-2.88-.83-5.18-3.15-5.98-6.03-1.6-5.85,2.86-11.23,8.48-11.23,3.69,0,7.01,2.32,8.28,5.79l-8.28,3.02Z\"></path>\r\n                        <path class=\"cls-3\" d=\"m974.54,68.67c2.2,5.06,3.2,10.76,2.67,16.74-1.47,16.35-14.78,29.51-31.15,30.81-21.05,1.68-38.48-15.770-36.78-36.82,1.26-15.48,15.49-29.79,30.96-31.12,9.15-.78,17.62,2.04,24.16,7.22\"></path></g>\r\n                    <path class=\"cls-3\" d=\"m911.54,52.33c5.21-13.5,18.07-21.78,31.72-21.82\"></path>\r\n                    <path class=\"cls-3\" d=\"m1018.95,3.23c14.37-1.66,27.69,5.88,34.06,17.94\"></path></g>\r\n                <path id=\"Meldung-2\" data-name=\"Meldung\" class=\"cls-5\" d=\"m1117.51,228.29h-230.65c-2.14,0-3.88-1.73-3.88-3.88v-114.33c0-2,1.52-3.67,3.52-3.86l230.65-21.52c2.27-.21,4.23,1.58,4.23,3.86v135.84c0,2.14-1.730,3.88-3.88,3.88Z\"></path>\r\n                ";

    private const string ErrorMouthMarkup = "<g id=\"Mund-2\" data-name=\"Mund\"><path class=\"cls-3\" d=\"m968.43,116.42c14.36-1.72,27.71,5.75,34.14,17.78\"></path></g>\r\n                ";

    private const string ErrorHandsMarkup = "<g id=\"Hände-2\" data-name=\"Hände\"><rect class=\"cls-1\" x=\"860.68\" y=\"138.62\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\"></rect>\r\n                    <rect class=\"cls-1\" x=\"856.02\" y=\"154.98\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\"></rect>\r\n                    <rect class=\"cls-1\" x=\"861.47\" y=\"171.34\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\"></rect>\r\n                    <rect class=\"cls-1\" x=\"1101.46\" y=\"101.41\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(1994.89 -607.13) rotate(135)\"></rect>\r\n                    <rect class=\"cls-1\" x=\"1093.18\" y=\"86.55\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(1970.26 -626.65) rotate(135)\"></rect>\r\n                    <rect class=\"cls-1\" x=\"1077.76\" y=\"78.84\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(1938.47 -628.91) rotate(135)\"></rect></g>";

    private const string WarningThumbsMarkup = "<g id=\"Daumen\"><rect class=\"cls-1\" x=\"438.58\" y=\"204.06\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(920.61 424.48) rotate(180)\"></rect>\r\n                    <rect class=\"cls-1\" x=\"680.22\" y=\"204.06\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\"></rect></g>\r\n                ";

    private const string WarningEyesMarkup = "<g id=\"Augen\"><g><path d=\"m603.42,77.48l8.67,1.56c-.9,4.98-5.95,8.39-11.17,6.89-2.88-.83-5.18-3.15-5.98-6.03-1.6-5.85,2.86-11.23,8.48-11.23,3.69,0,7.01,2.32,8.28,5.79l-8.28,3.02Z\"></path>\r\n                        <path class=\"cls-3\" d=\"m615.63,45.68c17.56,6.78,26.3,26.52,19.52,44.09s-26.52,26.3-44.09,19.52c-17.56-6.78-26.3-26.52-19.52-44.09,5.21-13.5,18.07-21.78,31.72-21.82\"></path></g>\r\n                    <g><path d=\"m520.62,82.24l8.67,1.56c-.9,4.98-5.95,8.39-11.17,6.89-2.88-.83-5.18-3.15-5.98-6.03-1.6-5.85,2.86-11.23,8.48-11.23,3.69,0,7.01,2.32,8.28,5.79l-8.28,3.02Z\"></path>\r\n                        <path class=\"cls-3\" d=\"m540.54,54.61c4.47,3.23,8.24,7.62,10.83,13.04,7.07,14.82,2.34,32.92-11.07,42.39-17.25,12.18-41.15,6.07-50.42-12.91-6.82-13.96-1.88-33.52,10.76-42.56,7.47-5.34,16.2-7.23,24.46-6.11\"></path></g>\r\n                    <path class=\"cls-3\" d=\"m476.81,47.51c5.97-13.18,19.28-20.72,32.91-19.98\"></path>\r\n                    <path class=\"cls-3\" d=\"m606.13,18.4c14.23,2.6,24.77,13.69,27.35,27.09\"></path></g>\r\n                <path id=\"Meldung\" class=\"cls-4\" d=\"m694.81,228.29h-230.65c-2.14,0-3.88-1.73-3.88-3.88v-114.33c0-2,1.52-3.67,3.52-3.86l230.65-21.52c2.27-.21,4.23,1.58,4.23,3.86v135.84c0,2.14-1.73,3.88-3.88,3.88Z\"></path>\r\n                <circle id=\"Mund\" class=\"cls-3\" cx=\"569.25\" cy=\"129.53\" r=\"11.57\"></circle>\r\n                ";

    private const string WarningHandsMarkup = "<g id=\"Hände\"><rect class=\"cls-1\" x=\"442.81\" y=\"216.33\" width=\"35.28\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(235.94 684.96) rotate(-90)\"></rect>\r\n                    <rect class=\"cls-1\" x=\"459.17\" y=\"216.41\" width=\"35.28\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(252.22 701.4) rotate(-90)\"></rect>\r\n                    <rect class=\"cls-1\" x=\"475.53\" y=\"216.72\" width=\"35.28\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(268.28 718.07) rotate(-90)\"></rect>\r\n                    <rect class=\"cls-1\" x=\"678.94\" y=\"216.33\" width=\"35.28\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(472.07 921.09) rotate(-90)\"></rect>\r\n                    <rect class=\"cls-1\" x=\"662.58\" y=\"216.41\" width=\"35.28\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(455.63 904.81) rotate(-90)\"></rect>\r\n                    <rect class=\"cls-1\" x=\"646.22\" y=\"216.72\" width=\"35.28\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(438.96 888.75) rotate(-90)\"></rect></g>";

    private const string SuccessEyesMarkup = "<g id=\"Augen-3\" data-name=\"Augen\"><g><path d=\"m178.55,77.48l8.67,1.56c-.9,4.98-5.95,8.39-11.17,6.89-2.88-.83-5.18-3.15-5.98-6.03-1.6-5.85,2.86-11.23,8.48-11.23,3.69,0,7.01,2.32,8.28,5.79l-8.28,3.02Z\"></path>\r\n                        <path class=\"cls-3\" d=\"m164.68,46.31c17.22-7.62,37.35.16,44.97,17.37,7.62,17.22-.16,37.35-17.37,44.97-17.22,7.62-37.35-.16-44.97-17.37-5.86-13.23-2.62-28.18,7-37.86\"></path></g>\r\n                    <g><path d=\"m95.76,82.24l8.67,1.56c-.9,4.98-5.95,8.39-11.17,6.89-2.88-.83-5.18-3.15-5.98-6.03-1.6-5.85,2.86-11.23,8.48-11.23,3.69,0,7.01,2.32,8.28,5.79l-8.28,3.02Z\"></path>\r\n                        <path class=\"cls-3\" d=\"m126.98,68.67c2.2,5.06,3.2,10.76,2.67,16.74-1.47,16.35-14.78,29.51-31.15,30.81-21.05,1.68-38.48-15.77-36.78-36.82,1.26-15.48,15.49-29.79,30.96-31.12,9.15-.78,17.62,2.04,24.16,7.22\"></path></g>\r\n                    <path class=\"cls-3\" d=\"m72.6,35.09c12.42-7.42,27.66-6.02,38.42,2.36\"></path>\r\n                    <path class=\"cls-3\" d=\"m155.97,31.54c11.7-8.51,27-8.5,38.48-1.13\"></path></g>\r\n                ";

    private const string SuccessThumbsMarkup = "<g id=\"Daumen-3\" data-name=\"Daumen\"><rect class=\"cls-1\" x=\"274.04\" y=\"124.47\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(163.12 428.42) rotate(-90)\"></rect>\r\n                    <rect class=\"cls-1\" x=\"13.74\" y=\"153.88\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(-126.59 197.54) rotate(-90)\"></rect></g>\r\n                <path id=\"Meldung-3\" data-name=\"Meldung\" class=\"cls-2\" d=\"m269.94,228.29H39.29c-2.14,0-3.88-1.73-3.88-3.88v-114.33c0-2,1.52-3.67,3.52-3.86l230.65-21.52c2.27-.21,4.23,1.58,4.23,3.86v135.84c0,2.14-1.73,3.88-3.88,3.88Z\"></path>\r\n                ";

    private const string SuccessHandsMarkup = "<g id=\"Hände-3\" data-name=\"Hände\"><rect class=\"cls-1\" x=\"7.66\" y=\"163.16\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\"></rect>\r\n                    <rect class=\"cls-1\" x=\"3\" y=\"179.52\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\"></rect>\r\n                    <rect class=\"cls-1\" x=\"8.45\" y=\"195.88\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\"></rect>\r\n                    <rect class=\"cls-1\" x=\"266.66\" y=\"166.96\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(576.78 350.27) rotate(-180)\"></rect>\r\n                    <rect class=\"cls-1\" x=\"271.32\" y=\"150.6\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(586.09 317.56) rotate(-180)\"></rect>\r\n                    <rect class=\"cls-1\" x=\"265.86\" y=\"134.24\" width=\"43.46\" height=\"16.36\" rx=\"8.18\" ry=\"8.18\" transform=\"translate(575.18 284.84) rotate(-180)\"></rect></g>\r\n                ";

    private const string SuccessMouthMarkup = "<g id=\"Mund-3\" data-name=\"Mund\"><path class=\"cls-3\" d=\"m229.89,105.24c-3.57,14.02-15.35,23.78-28.89,25.44\"></path></g>\r\n                ";

    /// <summary>
    /// Picks the branch in BuildRenderTree. The switch has no default, so a value other than Error,
    /// Warning or Success leaves the svg root with no children.
    /// </summary>
    [Parameter]
    public SvgType SvgType { get; set; }
    /// <summary>
    /// Title and SubTitle reach the output through AddContent, so their text is encoded, unlike the
    /// markup constants. SubTitle is drawn twice in the Error and Warning graphics, at two
    /// different transforms, and once in the Success graphic.
    /// </summary>
    [Parameter]
    public string Title { get; set; } = string.Empty;
    [Parameter]
    public string SubTitle { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A height and width of 100% make the svg fill its container, while the viewBox fixes the
        // internal coordinate space at 319 by 245.54 units. Every fragment and text transform is
        // expressed in that space.
        builder.OpenElement(0, "svg");
        builder.AddAttribute(1, "xmlns", "http://www.w3.org/2000/svg");
        builder.AddAttribute(2, "height", "100%");
        builder.AddAttribute(3, "width", "100%");
        builder.AddAttribute(4, "viewBox", "0 0 319 245.54");

        switch (SvgType)
        {
            case SvgType.Error:
                RenderError(builder);
                break;
            case SvgType.Warning:
                RenderWarning(builder);
                break;
            case SvgType.Success:
                RenderSuccess(builder);
                break;
        }

        // Closes the svg opened at sequence 0. It has to come after the branch so that the
        // branch's group nests inside the root.
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the group with id Fehler. The three Error constants come first, then a nested text
    /// group holding SubTitle, Title and SubTitle again, then ErrorHandsMarkup. Both groups are
    /// closed before the method returns.
    /// </summary>
    private void RenderError(RenderTreeBuilder builder)
    {
        builder.OpenElement(5, "g");
        builder.AddAttribute(6, "id", "Fehler");
        // An SVG translate with a single value moves only along x, so the whole group shifts 847
        // units left and y stays unchanged.
        builder.AddAttribute(7, "transform", "translate(-847)");
        // SVG paints later elements over earlier ones, so the order of these calls sets which
        // fragments overlap which.
        builder.AddMarkupContent(8, ErrorThumbsMarkup);
        builder.AddMarkupContent(9, ErrorEyesMarkup);
        builder.AddMarkupContent(10, ErrorMouthMarkup);

        builder.OpenElement(11, "g");
        builder.AddAttribute(12, "id", "Text-2");
        builder.AddAttribute(13, "data-name", "Text");
        // AddText consumes seven sequence numbers, from sequence to sequence+6, so starting at 14
        // it uses 14–20. The separator therefore takes 21, the next call starts at 22 and uses
        // 22–28, and so on. Starting a call closer than seven apart would reuse sequence numbers
        // within this branch.
        AddText(builder, 14, "cls-9", "translate(995 216.06)", SubTitle);
        builder.AddMarkupContent(21, TextSeparator);
        AddText(builder, 22, "cls-8", "translate(995 191.52)", Title);
        builder.AddMarkupContent(29, TextSeparator);
        AddText(builder, 30, "cls-9", "translate(155 200)", SubTitle);
        // Closes the text group before the hands markup, so ErrorHandsMarkup sits outside the text
        // group and is painted after, and above, the text.
        builder.CloseElement();

        builder.AddMarkupContent(37, GroupSeparator);
        builder.AddMarkupContent(38, ErrorHandsMarkup);
        // Closes the outer Fehler group. The last number here is 38, and RenderWarning starts at
        // 39 to keep the ranges disjoint.
        builder.CloseElement();
    }

    /// <summary>
    /// Has the same structure as RenderError, under the group id Warnung and shifted 425 units
    /// left. It adds no separate mouth constant, and its Title uses class cls-6 rather than cls-8.
    /// </summary>
    private void RenderWarning(RenderTreeBuilder builder)
    {
        builder.OpenElement(39, "g");
        builder.AddAttribute(40, "id", "Warnung");
        builder.AddAttribute(41, "transform", "translate(-425)");
        builder.AddMarkupContent(42, WarningThumbsMarkup);
        builder.AddMarkupContent(43, WarningEyesMarkup);

        builder.OpenElement(44, "g");
        builder.AddAttribute(45, "id", "Text");
        // Uses sequences 46–52. With the separators at 53 and 61, the other two AddText calls
        // cover 54–60 and 62–68.
        AddText(builder, 46, "cls-9", "translate(574 200)", SubTitle);
        builder.AddMarkupContent(53, TextSeparator);
        AddText(builder, 54, "cls-6", "translate(574 178)", Title);
        builder.AddMarkupContent(61, TextSeparator);
        AddText(builder, 62, "cls-9", "translate(155 200)", SubTitle);
        builder.CloseElement();

        builder.AddMarkupContent(69, GroupSeparator);
        builder.AddMarkupContent(70, WarningHandsMarkup);
        // Closes the Warnung group at sequence 70, the top of this branch's range.
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the group with id Erfolg, which has no transform, so its fragments draw at their own
    /// coordinates. All four Success constants are added before the text group, so here the text
    /// paints above every fragment, including the hands.
    /// </summary>
    private void RenderSuccess(RenderTreeBuilder builder)
    {
        builder.OpenElement(71, "g");
        builder.AddAttribute(72, "id", "Erfolg");
        builder.AddMarkupContent(73, SuccessEyesMarkup);
        builder.AddMarkupContent(74, SuccessThumbsMarkup);
        builder.AddMarkupContent(75, SuccessHandsMarkup);
        builder.AddMarkupContent(76, SuccessMouthMarkup);

        builder.OpenElement(77, "g");
        builder.AddAttribute(78, "id", "Text-3");
        builder.AddAttribute(79, "data-name", "Text");
        // Title uses sequences 80–86 and SubTitle uses 88–94, with the separator at 87. Both draw
        // at x 155, where the title's y of 174.63 places it above the subtitle's y of 200.
        AddText(builder, 80, "cls-7", "translate(155 174.63)", Title);
        builder.AddMarkupContent(87, TextSeparator);
        AddText(builder, 88, "cls-9", "translate(155 200)", SubTitle);
        builder.CloseElement();

        // Closes the Erfolg group. Sequence 94 is the highest used in this component.
        builder.CloseElement();
    }

    /// <summary>
    /// Writes a text element with the given class and transform, holding a single tspan with the
    /// content. The method reserves the seven consecutive sequence numbers starting at sequence,
    /// and callers space their calls to match.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, string cssClass, string transform, string content)
    {
        builder.OpenElement(sequence, "text");
        builder.AddAttribute(sequence + 1, "class", cssClass);
        builder.AddAttribute(sequence + 2, "transform", transform);
        builder.OpenElement(sequence + 3, "tspan");
        // The tspan sits at 0,0 relative to its text element, so the text's position comes
        // entirely from the transform argument.
        builder.AddAttribute(sequence + 4, "x", "0");
        builder.AddAttribute(sequence + 5, "y", "0");
        // The string is added as an encoded text frame, so characters such as < in Title or
        // SubTitle display literally instead of becoming SVG markup.
        builder.AddContent(sequence + 6, content);
        // Closes the tspan and then the text element. Reversing these calls would unbalance the
        // element nesting the builder tracks.
        builder.CloseElement();
        builder.CloseElement();
    }
}
