/*
 * Binds a bool to a checkbox: OnInitialized builds a FieldIdentifier from ValueExpression and
 * takes its field name as the html id, and each real change to Value is stored, sent to
 * ValueChanged and reported to the cascaded EditContext.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using selvovan.ViewModel.Extensions;

namespace selvovan.Frontend.Client.Shared.Components
{
    public partial class Checkbox : ComponentBase
    {
        /// <summary>
        /// Gets a label of the given expression.
        /// </summary>
        public string Label => ValueExpression.GetDisplayName();

        /// <summary>
        /// Gets the html id for every input.
        /// </summary>
        public string? Id { get; set; }

        [Parameter, NotNull]
        public EventCallback<bool> ValueChanged { get; set; }

        [Parameter, NotNull]
        public Expression<Func<bool>> ValueExpression { get; set; } = default!;

        [CascadingParameter] public EditContext CascadedEditContext { get; set; } = default!;

        /// <summary>
        /// Collects every attribute the caller sets that matches no parameter here.
        /// </summary>
        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object> InputAttributes { get; set; } = [];

        private FieldIdentifier fieldIdentifier;
        private bool value = default!;

        [Parameter]
        public bool Value
        {
            get => value;
            set
            {
                // Equal values return early, so ValueChanged and the EditContext only hear of real
                // changes.
                if (this.value == value)
                {
                    return;
                }

                this.value = value;
                _ = ValueChanged.InvokeAsync(value);

                try
                {
                    // Blazor assigns parameters before OnInitialized, so the first assignment can
                    // see fieldIdentifier still at its default; the empty catch keeps an exception
                    // from the notification from undoing the stored value.
                    CascadedEditContext?.NotifyFieldChanged(in fieldIdentifier);
                }
                catch
                {
                }
            }
        }

        protected override void OnInitialized()
        {
            fieldIdentifier = FieldIdentifier.Create(ValueExpression);
            Id = fieldIdentifier.FieldName;
        }
    }
}
