/*
 * Shows a label, five star buttons and a validation message for a string field bound with
 * @bind-Value, usually inside an EditForm. A click sets Value to the chosen star's number. The
 * setter raises ValueChanged and tells the cascaded EditContext that the field identified in
 * OnInitialized has changed, so the parent and the validation update together.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using selvovan.ViewModel.Extensions;
using System.Linq.Expressions;

namespace selvovan.Frontend.Client.Shared.Components;

/// <summary>
/// Rating of one to five stars, bound like Textbox; the value is the number of the chosen star as
/// a one-character string.
/// </summary>
public class StarRating : ComponentBase
{
    private FieldIdentifier fieldIdentifier;
    private String value;

    public string Label => ValueExpression.GetDisplayName();

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter]
    public Expression<Func<string>> ValueExpression { get; set; }

    [CascadingParameter]
    public EditContext CascadedEditContext { get; set; }

    [Parameter]
    public String Value
    {
        get { return value; }
        set
        {
            // On its re-render the parent passes the new value back. Returning on an equal value
            // stops that from raising ValueChanged again and looping.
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
        // FieldIdentifier.Create accepts only a member access such as () => model.Rating, which
        // @bind-Value supplies.
        fieldIdentifier = FieldIdentifier.Create(ValueExpression);
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // A value that does not parse, such as null or empty, leaves rating at 0 and every star
        // hollow. With "3", stars 1 to 3 get "★" and the class active, while stars 4 and 5 get
        // "☆".
        int.TryParse(Value, out var rating);

        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "input-rating");
        __builder.OpenElement(2, "label");
        __builder.AddContent(3, Label);
        __builder.CloseElement();
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "rating-stars");
        for (var star = 1; star <= 5; star++)
        {
            // A fresh local in each pass keeps each button's own number. The loop variable star is
            // shared by all the lambdas and would be 6 by the time of a click.
            var starValue = star.ToString();
            __builder.OpenElement(6, "button");
            __builder.AddAttribute(7, "type", "button");
            __builder.AddAttribute(8, "class", star <= rating ? "rating-star active" : "rating-star");
            __builder.AddAttribute(9, "title", starValue);
            __builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Value = starValue));
            __builder.AddContent(11, star <= rating ? "★" : "☆");
            __builder.CloseElement();
        }
        __builder.CloseElement();
        __builder.OpenElement(12, "div");
        __builder.AddAttribute(13, "class", "input-validation");
        __builder.OpenComponent<ValidationMessage<string>>(14);
        __builder.AddComponentParameter(15, "For", ValueExpression);
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
