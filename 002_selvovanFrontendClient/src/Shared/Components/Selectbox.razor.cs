/*
 * Wraps a string select that raises ValueChanged and notifies the cascaded EditContext when its
 * value changes. OnInitialized builds the field identifier, Id and required label class from
 * ValueExpression.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using selvovan.ViewModel.Extensions;

namespace selvovan.Frontend.Client.Shared.Components;
public partial class Selectbox
{
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object> InputAttributes { get; set; } = new();

    [Parameter]
    public RenderFragment Options { get; set; }

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter]
    public Expression<Func<string>> ValueExpression { get; set; }

    [CascadingParameter]
    public EditContext CascadedEditContext { get; set; }

    private string value;

    [Parameter]
    public string Value
    {
        get => value;
        set
        {
            // An equal value returns early, so setting the same value fires no callback and no
            // field notification.
            if (this.value == value)
            {
                return;
            }
            this.value = value;
            // The callback is not awaited, and any exception from NotifyFieldChanged is swallowed.
            ValueChanged.InvokeAsync(value);
            try
            {
                CascadedEditContext?.NotifyFieldChanged(fieldIdentifier);
            }
            catch { }
        }
    }

    FieldIdentifier fieldIdentifier;
    private string cssLabelClass = "";

    public string Label => ValueExpression.GetDisplayName();
    public string Id { get; set; }

    protected override void OnInitialized()
    {
        fieldIdentifier = FieldIdentifier.Create(ValueExpression);
        // IsRequired adds a space-prefixed required class to the label CSS.
        cssLabelClass += ValueExpression.IsRequired() ? " required" : string.Empty;

        Id = fieldIdentifier.FieldName;
    }
}
