/*
 * Shows a read-only string with a label, both taken from the DisplayFor expression.
 */
using Microsoft.AspNetCore.Components;
using System.Linq.Expressions;
using selvovan.ViewModel.Extensions;

namespace selvovan.Frontend.Client.Shared.Components
{
    public partial class DisplayFieldset : ComponentBase
    {
        [Parameter] public Expression<Func<string>> DisplayFor { get; set; } = default!;
        [Parameter] public string Class { get; set; } = string.Empty;

        private string text = string.Empty;
        private string label = string.Empty;

        protected override async Task OnParametersSetAsync()
        {
            // Compiles and runs the expression on every parameter set, so the shown text follows
            // the current model value.
            text = DisplayFor.Compile()();
            label = DisplayFor.GetDisplayName();
            await base.OnParametersSetAsync();
        }
    }
}
