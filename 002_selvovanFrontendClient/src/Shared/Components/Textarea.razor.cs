/*
 * Wraps InputTextArea with a label and a validation message, both driven by the bound
 * ValueExpression. OnInitialized turns that expression into the field identifier, the label's
 * required marker and the element id. Edits from the inner control come back through the Value
 * setter, which raises ValueChanged and tells the cascaded EditContext that the field changed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using selvovan.ViewModel.Extensions;
using System.Linq.Expressions;

namespace selvovan.Frontend.Client.Shared.Components;

public class Textarea : ComponentBase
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
        // Null is read as an empty string, so the inner textarea never receives null.
        get { return value ?? string.Empty; }
        set
        {
            // The framework also assigns parameters through this setter. When the parent hands
            // back an unchanged value after ValueChanged, it stops here instead of raising the
            // callback again.
            if (this.value == value) return;

            this.value = value;
            ValueChanged.InvokeAsync(value);

            try
            {
                // The first parameter assignment happens before OnInitialized, while
                // fieldIdentifier is still default; anything the edit context throws here is
                // discarded.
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
        // FieldIdentifier.Create expects a member access such as () => Model.Notes and throws
        // otherwise, so ValueExpression must be supplied.
        fieldIdentifier = FieldIdentifier.Create(ValueExpression);
        cssLabelClass += ValueExpression.IsRequired() ? " required" : String.Empty;
        Id = fieldIdentifier.FieldName;
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "input-textarea");
        __builder.OpenElement(2, "label");
        __builder.AddAttribute(3, "for", Id);
        __builder.AddAttribute(4, "class", cssLabelClass);
        __builder.AddContent(5, Label);
        __builder.CloseElement();
        __builder.AddMarkupContent(6, "\r\n    ");
        __builder.OpenComponent<InputTextArea>(7);
        __builder.AddComponentParameter(8, "autocomplete", "off");
        __builder.AddComponentParameter(9, "id", Id);
        __builder.AddMultipleAttributes(10, InputAttributes);
        __builder.AddComponentParameter(11, "Value", Value);
        __builder.AddComponentParameter(12, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, __value => Value = __value));
        // The inner control validates against this component's Value property, while the
        // ValidationMessage below uses the original ValueExpression to find messages for the model
        // field.
        __builder.AddComponentParameter(13, "ValueExpression", (Expression<Func<System.String>>)(() => Value));
        __builder.CloseComponent();
        __builder.AddMarkupContent(14, "\r\n    ");
        __builder.OpenElement(15, "div");
        __builder.AddAttribute(16, "class", "input-validation");
        __builder.OpenComponent<ValidationMessage<string>>(17);
        __builder.AddComponentParameter(18, "For", ValueExpression);
        __builder.CloseComponent();
        __builder.AddMarkupContent(19, "&nbsp;\r\n    ");
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
