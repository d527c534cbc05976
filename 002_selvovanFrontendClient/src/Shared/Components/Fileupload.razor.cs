/*
 * Wraps a file input bound to a string field, deriving Id and label from ValueExpression and
 * reporting Value changes to ValueChanged and the cascaded EditContext. A chosen file is kept in
 * Datei and handed to UploadResultatCallback, and re-rendering stays off until a file has arrived.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using selvovan.ViewModel.Extensions;

namespace selvovan.Frontend.Client.Shared.Components
{
    public partial class Fileupload : ComponentBase
    {
        /// <summary>
        /// Blazor always performs the first render; after that ShouldRender returns this flag, so
        /// parameter changes cause no re-render until LadeDokumente sets it.
        /// </summary>
        private bool shouldRender = false;

        /// <summary>
        /// Gets a label of the given expression.
        /// </summary>
        public string Label => ValueExpression.GetDisplayName();
        /// <summary>
        /// Gets the html id for every input.
        /// </summary>
        public string? Id { get; set; }

        public IBrowserFile? Datei { get; set; }

        [Parameter] public string? UploadText { get; set; }
        [Parameter] public string? HelpText { get; set; }

        [Parameter, NotNull]
        public EventCallback<string> ValueChanged { get; set; }

        [Parameter, NotNull]
        public Expression<Func<string>> ValueExpression { get; set; } = default!;

        [CascadingParameter] public EditContext CascadedEditContext { get; set; } = default!;

        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object> InputAttributes { get; set; } = [];

        private FieldIdentifier fieldIdentifier;
        private string value = default!;

        [Parameter]
        public string Value
        {
            // A null backing value reads as an empty string.
            get => value ?? string.Empty;
            set
            {
                if (this.value == value)
                {
                    return;
                }

                this.value = value;
                _ = ValueChanged.InvokeAsync(value);

                try
                {
                    // The empty catch keeps a failing notification from undoing the stored value.
                    CascadedEditContext?.NotifyFieldChanged(in fieldIdentifier);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Gets or sets the allowed file extensions of the file input.
        /// </summary>
        [Parameter]
        public string AllowedFileExtensions { get; set; } = ".png, .jpg, .jpeg";

        [Parameter]
        public int MaxAnzahlDateien { get; set; } = 1;
        [Parameter]
        public int MaximalDateiGroesse { get; set; } = 10485760;

        [Parameter]
        public EventCallback<IBrowserFile> UploadResultatCallback { get; set; }

        protected override bool ShouldRender()
        {
            return shouldRender;
        }

        protected override void OnInitialized()
        {
            fieldIdentifier = FieldIdentifier.Create(ValueExpression);
            Id = fieldIdentifier.FieldName;
        }

        private async Task LadeDokumente(InputFileChangeEventArgs e)
        {
            // InputFileChangeEventArgs.File gives the single chosen file and throws if several
            // were chosen.
            Datei = e.File;
            if (UploadResultatCallback.HasDelegate)
            {
                // Awaited only when a handler is bound; without one the file is just kept in
                // Datei.
                await UploadResultatCallback.InvokeAsync(Datei);
            }
            // Set after the callback, so the render Blazor attempts once the handler finishes goes
            // through, while renders requested during the callback are skipped.
            shouldRender = true;
        }
    }
}
