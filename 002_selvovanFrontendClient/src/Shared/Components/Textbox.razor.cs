/*
 * Renders a labelled InputText with a validation line, bound to a string field through
 * ValueExpression. OnInitialized derives the field identifier, the id shared by label and input,
 * and a required class. Each change, whether from the parent or from typing, passes through the
 * Value setter, which calls ValueChanged and notifies the cascaded EditContext.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using selvovan.ViewModel.Extensions;
using System.Linq.Expressions;

namespace selvovan.Frontend.Client.Shared.Components;

public class Textbox : ComponentBase
{
    private String cssLabelClass = "";
    private FieldIdentifier fieldIdentifier;
    private String value;

    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object> InputAttributes { get; set; } = [];

    public string Label => ValueExpression.GetDisplayName();

    public string Id { get; set; }

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter]
    public Expression<Func<string>> ValueExpression { get; set; }

    [CascadingParameter]
    public EditContext CascadedEditContext { get; set; }

    [Parameter]
    public String Value
    {
        // Unlike Textarea, this returns null unchanged, so the inner InputText can receive null.
        get { return value; }
        set
        {
            // When the parent echoes back the value it just received through ValueChanged, the
            // assignment ends here and raises no further callback or notification.
            if (this.value == value) return;

            this.value = value;
            ValueChanged.InvokeAsync(value);

            try
            {
                CascadedEditContext?.NotifyFieldChanged(fieldIdentifier);
            }
            catch
            {
                //ignore
            }
        }
    }

    protected override void OnInitialized()
    {
        fieldIdentifier = FieldIdentifier.Create(ValueExpression);
        // Runs once per instance, so the label class becomes " required" at most once; the leading
        // space keeps it apart from any class text placed before it.
        cssLabelClass += ValueExpression.IsRequired() ? " required" : String.Empty;
        // Id is the bare field name, so two textboxes bound to fields of the same name on one page
        // get the same id.
        Id = fieldIdentifier.FieldName;
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "input-textbox");
        __builder.AddAttribute(2, "b-guged0994p");
        __builder.OpenElement(3, "label");
        __builder.AddAttribute(4, "for", Id);
        __builder.AddAttribute(5, "class", cssLabelClass);
        __builder.AddAttribute(6, "b-guged0994p");
        __builder.AddContent(7, Label);
        __builder.CloseElement();
        __builder.AddMarkupContent(8, "\r\n    ");
        __builder.OpenComponent<InputText>(9);
        __builder.AddComponentParameter(10, "autocomplete", "off");
        __builder.AddComponentParameter(11, "id", Id);
        __builder.AddComponentParameter(12, "aria-required", ValueExpression.IsRequired());
        // Caller attributes come after autocomplete, id and aria-required, and override them when
        // they use the same names.
        __builder.AddMultipleAttributes(13, InputAttributes);
        __builder.AddComponentParameter(14, "Value", Value);
        __builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => Value = __value));
        __builder.AddComponentParameter(16, "ValueExpression", (Expression<Func<System.String>>)(() => Value));
        __builder.CloseComponent();
        __builder.AddMarkupContent(17, "\r\n    ");
        __builder.OpenElement(18, "div");
        __builder.AddAttribute(19, "class", "input-validation");
        __builder.AddAttribute(20, "b-guged0994p");
        __builder.OpenComponent<ValidationMessage<string>>(21);
        __builder.AddComponentParameter(22, "For", ValueExpression);
        __builder.CloseComponent();
        __builder.AddMarkupContent(23, "&nbsp;\r\n    ");
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
