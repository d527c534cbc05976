using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using selvovan.Frontend.Client.Shared.Components;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Quiz;
using selvovan.ViewModel.Resources;
using databinding.Blazor.Core;
using Serilog;

namespace selvovan.Frontend.Client.Quiz.Components;

public class QuizQuestion : ComponentBase
{
    /// <summary>
    /// Das Attribut, mit dem die Elemente für das isolierte Stylesheet markiert werden.
    /// </summary>
    private const string CssScope = "b-pf9dgacku3";

    /// <summary>
    /// Die Bild-Datei, welche zum Quiz hinzugefügt wurde.
    /// </summary>
    private IBrowserFile? file;

    /// <summary>
    /// Gibt bei einem Wert von <see langword="true"/> an, dass die jeweilige Frage bereits eben beantwortet wurde.
    /// </summary>
    private bool submitted;

    /// <summary>
    /// Gibt bei einem Wert von <see langword="true"/> an, dass die jeweilige Frage bereits eben beantwortet wurde und
    /// korrekt beantwortet wurde.
    /// </summary>
    private bool answerResult;

    [Inject]
    protected IQuizService QuizService { get; set; } = default!;

    /// <summary>
    /// Ruft den Text für den Senden-Button.
    /// </summary>
    private string ButtonText => Model?.Type switch
    {
        "Text" => "SaveAnswer",
        "MultipleChoice" => "SaveAnswer",
        "Feedback" => "SaveFeedback",
        "Upload" => "UploadFile",
        _ => "SaveAnswer",
    };

    /// <summary>
    /// Ruft einen Wert, der angibt, ob der Senden-Button deaktiviert ist.
    /// </summary>
    protected bool IsButtonDisabled
    {
        get;
        set;
    }

    [Inject]
    protected IStringLocalizer<LocalizationResource> Localizer
    {
        get;
        set;
    } = default!;
    /// <summary>
    /// Upper limit in bytes passed to OpenReadStream. 18350080 is 17.5 × 1048576, so files larger
    /// than 17.5 MiB make the read stream throw.
    /// </summary>
    public int MaximalDateiGroesse { get; set; } = 18350080;
    [Inject]
    protected RouteParameterState ParameterState { get; set; } = default!;

    /// <summary>
    /// Ruft die ID des verknüpften Objekts ab.
    /// </summary>
    [Parameter]
    public Guid RelatedId
    {
        get;
        set;
    }

    /// <summary>
    /// Ruft das Quiz-Model ab.
    /// </summary>
    [Parameter]
    public QuizViewModel? Model
    {
        get;
        set;
    }

    /// <summary>
    /// Ruft die EventCallback ab, welcher beim Abschicken ausgelöst wird.
    /// </summary>
    [Parameter]
    public EventCallback<MultipartFormDataContent> OnSubmit
    {
        get;
        set;
    }

    /// <summary>
    /// Ruft die atuelle Fehlerquelle ab oder legt sie fest.
    /// </summary>
    [CascadingParameter]
    public Error? MessageHandler
    {
        get;
        set;
    }

    /// <summary>
    /// Ruft den Tipp-Dialog ab oder legt ihn fest.
    /// </summary>
    private ModalDialog HelpDialog
    {
        get;
        set;
    } = default!;

    /// <summary>
    /// Ruft die Quiz-Antwort-Daten ab oder legt sie fest.
    /// </summary>
    private QuizAnswerViewModel EditModel
    {
        get;
        set;
    } = default!;

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync()
    {
        // A null Model renders nothing (see BuildRenderTree) and leaves EditModel unset, so
        // BuildAnswerForm must never run before a non-null Model has arrived.
        if (Model != null)
        {
            // On the first call EditModel is still null, so the Guid is compared with null, the
            // comparison is unequal and submitted starts out false. Afterwards the result view
            // stays only while the same question Id keeps coming in.
            if (Model.Id != EditModel?.Id)
            {
                submitted = false;
                file = null;

                // EditModel is rebuilt only for a new question, so a parent re-render keeps typed
                // answer text and feedback.
                this.EditModel = new QuizAnswerViewModel
                {
                    Id = Model.Id,
                    AnswerText = string.Empty,
                    Feedback = string.Empty,
                    AnswerOptions = Model.AnswerOptions
                };
            }
        }

        await base.OnParametersSetAsync();
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model == null)
        {
            return;
        }

        // The scope attribute is written out literally in this and every other markup string, so
        // it has to match CssScope by hand. If CssScope changes, these strings stop picking up the
        // isolated stylesheet.
        builder.AddMarkupContent(0, "<hr b-pf9dgacku3>");
        if (ParameterState.PathInformation?.QuizLogoId != null)
        {
            builder.OpenElement(1, "img");
            builder.AddAttribute(2, "src", "/File/" + ParameterState.PathInformation?.QuizLogoId);
            builder.AddAttribute(3, "alt");
            builder.AddAttribute(4, CssScope);
            builder.CloseElement();
        }

        builder.OpenElement(5, "h1");
        builder.AddAttribute(6, "class", "quiz-title");
        builder.AddAttribute(7, CssScope);
        builder.AddContent(8, Model.Title);
        if (!string.IsNullOrWhiteSpace(Model.HelpText))
        {
            builder.OpenElement(9, "button");
            // Created with this component as receiver, so the component re-renders after the
            // handler runs.
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnHelp));
            builder.AddAttribute(11, "class", "tipp-button");
            builder.AddAttribute(12, CssScope);
            builder.AddContent(13, Localizer["Tipp"].Value);
            builder.AddMarkupContent(14, " <img src=\"/selvovan/icons/Selvovan_help-icon.svg\" alt b-pf9dgacku3>");
            builder.CloseElement();
            builder.OpenComponent<ModalDialog>(15);
            builder.AddComponentParameter(16, "ModalBody", (RenderFragment)(helpBuilder =>
            {
                helpBuilder.OpenElement(17, "p");
                helpBuilder.AddAttribute(18, CssScope);
                helpBuilder.AddContent(19, Model.HelpText);
                helpBuilder.CloseElement();
            }));
            // The reference is captured only when HelpText is present. OnHelp can only be reached
            // through this button, so HelpDialog is set before Open is called.
            builder.AddComponentReferenceCapture(20, value => HelpDialog = (ModalDialog)value);
            builder.CloseComponent();
        }

        builder.CloseElement();

        // After submitting, the question, the form and the button are no longer rendered. An
        // uploaded picture takes precedence over the right/wrong result.
        if (submitted)
        {
            // The picture comes from Model.SubmitedFileId, not from the server response, so it
            // only appears once the parent supplies a Model carrying that Id.
            if (Model.SubmitedFileId.HasValue)
            {
                builder.OpenElement(21, "img");
                builder.AddAttribute(22, "src", "/File/" + Model.SubmitedFileId);
                builder.AddAttribute(23, "alt");
                builder.AddAttribute(24, CssScope);
                builder.CloseElement();
                return;
            }

            var solutionClass = answerResult ? "solution-right" : "solution-wrong";
            var solutionText = answerResult ? Localizer["AnswerdRight"] : Localizer["AnswerdWrong"];
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "solution " + solutionClass);
            builder.AddAttribute(27, CssScope);
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "solution-section");
            builder.AddAttribute(30, CssScope);
            if (answerResult)
            {
                builder.AddMarkupContent(31, "<img src=\"/selvovan/icons/richtig.png\" alt class=\"solution-icon\" b-pf9dgacku3>");
            }
            else
            {
                builder.AddMarkupContent(32, "<img src=\"/selvovan/icons/falsch.png\" alt class=\"solution-icon\" b-pf9dgacku3>");
            }

            builder.OpenElement(33, "span");
            builder.AddAttribute(34, "class", "solution-name");
            builder.AddAttribute(35, CssScope);
            builder.AddContent(36, solutionText.Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(38, "<div class=\"solution-section\" b-pf9dgacku3><span class=\"solution-text\" b-pf9dgacku3></span></div>");
            builder.CloseElement();
            return;
        }

        builder.OpenElement(39, "p");
        builder.AddAttribute(40, "class", "quiz-question");
        builder.AddAttribute(41, CssScope);
        builder.AddContent(42, Model.Question);
        builder.CloseElement();
        if (Model.FileId.HasValue)
        {
            builder.OpenElement(43, "p");
            builder.AddAttribute(44, CssScope);
            builder.OpenElement(45, "img");
            builder.AddAttribute(46, "src", "/File/" + Model.FileId);
            builder.AddAttribute(47, "alt");
            builder.AddAttribute(48, CssScope);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenComponent<EditForm>(49);
        builder.AddComponentParameter(50, "Model", EditModel);
        builder.AddComponentParameter(51, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
        // The EditContext argument is ignored. The form content depends only on Model.Type and
        // EditModel.
        builder.AddComponentParameter(52, "ChildContent", (RenderFragment<EditContext>)(_ => BuildAnswerForm));
        builder.CloseComponent();
    }

    /// <summary>
    /// Baut den Inhalt des Antwort-Formulars passend zum Fragetyp auf.
    /// </summary>
    /// <param name="builder">Der Builder für den Formularinhalt.</param>
    private void BuildAnswerForm(RenderTreeBuilder builder)
    {
        // An unknown or null Type renders no input field, only the submit button.
        switch (Model?.Type)
        {
            case "Text":
                builder.OpenComponent<Textbox>(53);
                builder.AddComponentParameter(54, "Value", EditModel.AnswerText);
                // Each ValueExpression points at the same property that ValueChanged writes.
                // EditForm validation relies on that pairing to find the field.
                builder.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { EditModel.AnswerText = value; }));
                builder.AddComponentParameter(56, "ValueExpression", (Expression<Func<string>>)(() => EditModel.AnswerText));
                builder.CloseComponent();
                break;

            case "MultipleChoice":
                // With no options, MultipleChoice renders an empty form that holds only the
                // button.
                if (EditModel.AnswerOptions != null)
                {
                    builder.OpenElement(57, "div");
                    builder.AddAttribute(58, "class", "checkbox-container");
                    builder.AddAttribute(59, CssScope);
                    foreach (var answeroption in EditModel.AnswerOptions)
                    {
                        builder.OpenElement(60, "div");
                        builder.AddAttribute(61, "class", "input-checkbox-container");
                        builder.AddAttribute(62, CssScope);
                        builder.OpenElement(63, "div");
                        builder.AddAttribute(64, "class", "input-checkbox");
                        builder.AddAttribute(65, CssScope);
                        builder.OpenComponent<InputCheckbox>(66);
                        // The option Id serves as both the checkbox id and the label's for
                        // attribute, which is what makes clicking the label toggle the box. Ids
                        // must therefore be unique on the page.
                        builder.AddComponentParameter(67, "id", answeroption.Id);
                        builder.AddComponentParameter(68, "Value", answeroption.Selected);
                        builder.AddComponentParameter(69, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { answeroption.Selected = value; }));
                        builder.AddComponentParameter(70, "ValueExpression", (Expression<Func<bool>>)(() => answeroption.Selected));
                        builder.CloseComponent();
                        builder.AddMarkupContent(71, "<div class=\"checkmark\" b-pf9dgacku3></div>");
                        builder.CloseElement();
                        builder.OpenElement(73, "label");
                        builder.AddAttribute(74, "for", answeroption.Id);
                        builder.AddAttribute(75, CssScope);
                        builder.AddContent(76, answeroption.Text);
                        builder.CloseElement();
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                break;

            case "Feedback":
                builder.OpenComponent<AuthorizeView>(77);
                // Feedback and upload inputs appear only for users who meet the User policy.
                // Everyone else sees the sign-in notice instead.
                builder.AddComponentParameter(78, "Policy", "User");
                builder.AddComponentParameter(79, "Authorized", (RenderFragment<AuthenticationState>)(userPrinciple => feedbackBuilder =>
                {
                    feedbackBuilder.OpenComponent<Textarea>(80);
                    feedbackBuilder.AddComponentParameter(81, "Value", EditModel.Feedback);
                    feedbackBuilder.AddComponentParameter(82, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { EditModel.Feedback = value; }));
                    feedbackBuilder.AddComponentParameter(83, "ValueExpression", (Expression<Func<string>>)(() => EditModel.Feedback));
                    feedbackBuilder.CloseComponent();
                }));
                builder.AddComponentParameter(84, "NotAuthorized", (RenderFragment<AuthenticationState>)(userPrinciple => BuildNeedsAuthentication));
                builder.CloseComponent();
                break;

            case "Upload":
                builder.OpenComponent<AuthorizeView>(89);
                builder.AddComponentParameter(90, "Policy", "User");
                builder.AddComponentParameter(91, "Authorized", (RenderFragment<AuthenticationState>)(userPrinciple => uploadBuilder =>
                {
                    uploadBuilder.OpenComponent<Fileupload>(92);
                    uploadBuilder.AddComponentParameter(93, "HelpText", Localizer["ChoosePictureHelpText"].Value);
                    uploadBuilder.AddComponentParameter(94, "UploadText", Localizer["ChossePicture"].Value);
                    // The chosen file arrives through this callback and is held in the file field.
                    // EditModel.Image is bound separately.
                    uploadBuilder.AddComponentParameter(95, "UploadResultatCallback", EventCallback.Factory.Create<IBrowserFile>(this, UploadedFotos));
                    uploadBuilder.AddComponentParameter(96, "Value", EditModel.Image);
                    uploadBuilder.AddComponentParameter(97, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { EditModel.Image = value; }));
                    uploadBuilder.AddComponentParameter(98, "ValueExpression", (Expression<Func<string>>)(() => EditModel.Image));
                    uploadBuilder.CloseComponent();
                }));
                builder.AddComponentParameter(99, "NotAuthorized", (RenderFragment<AuthenticationState>)(userPrinciple => BuildNeedsAuthentication));
                builder.CloseComponent();
                break;
        }

        builder.OpenElement(104, "p");
        builder.AddAttribute(105, CssScope);
        builder.OpenElement(106, "button");
        builder.AddAttribute(107, "class", "button-a");
        builder.AddAttribute(108, "disabled", IsButtonDisabled);
        builder.AddAttribute(109, "type", "submit");
        builder.AddAttribute(110, CssScope);
        builder.AddContent(111, Localizer[ButtonText].Value);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Baut den Hinweis auf, dass für diese Frage eine Anmeldung nötig ist.
    /// </summary>
    /// <param name="builder">Der Builder für den Hinweis.</param>
    private void BuildNeedsAuthentication(RenderTreeBuilder builder)
    {
        builder.OpenElement(85, "p");
        builder.AddAttribute(86, CssScope);
        builder.AddContent(87, Localizer["NeedsAuthentication"].Value);
        builder.CloseElement();
    }

    /// <summary>
    /// Öffnet den Tipp-Dialog.
    /// </summary>
    private void OnHelp()
    {
        HelpDialog.Open();
    }

    /// <summary>
    /// Verarbeitet das neu ausgewählte Bild.
    /// </summary>
    /// <param name="browserFile">Die eben ausgewählte Datei.</param>
    private void UploadedFotos(IBrowserFile browserFile)
    {
        // Each new choice replaces the previous one, so only the last selected file is sent.
        this.file = browserFile;
        Log.Information("File mit {Filename} wurde ausgewählt", this.file.Name);
    }

    /// <summary>
    /// Reagiert auf die Callback des EditFormulars, wenn der Benutzer den Senden-Knopf betätigt.
    /// </summary>
    /// <param name="arg">Die Änderungs-Objekte.</param>
    private async Task OnValidSubmit(EditContext arg)
    {
        // Multipart body with an optional "file" part and an always-present "model" part holding
        // the EditModel as JSON.
        var content = new MultipartFormDataContent();
        var errors = new StringBuilder();

        if (file != null)
        {
            Log.Information("Quiz Antwort enthält Anhang.");

            try
            {
                // The stream is opened only here, at submit time. A file above MaximalDateiGroesse
                // or an unreadable file lands in the catch block.
                var fileContent = new StreamContent(file.OpenReadStream(MaximalDateiGroesse));
                fileContent.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);
                // The form-data name is passed already quoted.
                content.Add(fileContent, "\"file\"", file.Name);
            }
            catch (Exception ex)
            {
                errors.AppendLine();
                errors.AppendLine("______________________________________________________________________");
                errors.AppendLine("Das Bild des Benutzers konnte nicht verarbeitet werden. Fehlermeldung:");
                errors.AppendLine(ex.Message);
                Log.Error(ex, "Die angehängte Datei {Datei} konnte nicht vearbeitet werden", file.Name);
            }

            // Der Fehlertext geht mit der Antwort, damit das Bild von Hand gesucht werden kann
            this.EditModel.Feedback += errors.ToString();
        }

        // The JSON part is serialised after any file part has been added and carries the current
        // selections and texts, with the error text of an unreadable picture in Feedback.
        var jsonContent = new StringContent(JsonSerializer.Serialize<QuizAnswerViewModel>(this.EditModel));
        content.Add(jsonContent, "\"model\"");
        try
        {
            // Both fields are set only when the service call returns. On an exception, submitted
            // keeps its previous value and the form stays visible.
            this.answerResult = await QuizService.SaveFrontendAnswerAsync(this.ParameterState.PathInformation?.Route, RelatedId, content);
            this.submitted = true;
        }
        catch (Exception ex)
        {
            this.MessageHandler.ProcessError(ex, "app");
        }

        // The callback runs whether or not saving succeeded and receives the same content object
        // that was passed to the service.
        if (this.OnSubmit.HasDelegate)
        {
            await OnSubmit.InvokeAsync(content);
        }
    }
}
