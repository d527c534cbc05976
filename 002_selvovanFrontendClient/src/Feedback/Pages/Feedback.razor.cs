using databinding.Blazor.Core;
using selvovan.Frontend.Client.Shared.Extensions;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Feedback;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Page;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Serilog;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace selvovan.Frontend.Client.Feedback.Pages;

[Authorize]
[Route("/{PathRoute}/Feedback")]
public partial class Feedback : PathPageBase, IDisposable
{
    //Variablen
    private bool hideLoadingSpinner = true;
    private bool hideText = false;

    private bool disableButton = false;

    private IBrowserFile? file;

    private MultipartFormDataContent? content;

    //--

    //Eigenschaften

    //Anleitungstext
    protected PageContentViewModel PartialPageContent { get; set; } = default!;

    /// <summary>
    /// Model des Feedback-Formulars
    /// </summary>
    public FeedbackModel Model { get; set; } = new();

    /// <summary>
    /// Ist das Formular ausgeblendet (wird es nur angezeigt, wenn es noch nicht versandt wurde)
    /// </summary>
    public bool HideForm { get; set; } = false;

    /// <summary>
    /// maximal mögliche totale Dateigröße, die der Benutzer verschicken kann
    /// </summary>
    public int MaximalDateiGroesse { get; set; } = 1024 * 1024 * 35 / 2;


    //--

    //Dependency Injection
    /// <summary>
    /// Http-Client
    /// </summary>
    [Inject]
    protected HttpClient HttpClient { get; set; } = default!;

    /// <summary>
    /// PageService
    /// </summary>
    [Inject]
    protected IPageService PageService { get; set; } = default!;

    [CascadingParameter]
    protected Error Error { get; set; } = default!;

    //--

    //Methoden
    protected override void OnInitialized()
    {
        try
        {
            base.OnInitialized();
            Log.Information("Das Feedback-Formular wurde initialisiert.");
        }
        catch (Exception ex)
        {
            Error.ProcessError(ex, "app");
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        try
        {
            this.PartialPageContent = await this.PageService.GetPageContentAsync(this.PathRoute, "Feedback", true);
        }
        catch (Exception ex)
        {
            this.Error.ProcessError(ex, "app");
        }
        
        
        // Runs even when loading the page content fails, so the base parameters are still set.
        await base.OnParametersSetAsync();
        
    }

    /// <summary>
    /// FeedbackNachricht an den Server versenden 
    /// </summary>
    public async Task SendFeedback()
    {
        // Disabling the button during the send blocks a second submit of the same feedback.
        hideLoadingSpinner = false;
        hideText = true;
        disableButton = true;

        Log.Information("Formular absenden wurde ausgeführt");

        // If the photo cannot be read, the send still goes ahead; the error text is appended to
        // the message so the photo can be looked up by hand.
        StringBuilder error = new();

        try
        {
            //Feedback-Formular versenden

            this.content?.Dispose();
            this.content = new MultipartFormDataContent();

            //Wurde eine Datei ausgewählt die noch nicht übernommen wurde -> dann wird diese manuell hinzugefügt
            if (file != null)
            {
                Log.Information("Formular enthält Anhang.");

                try
                {
                    //Datei im Http-Request hinzufügen
                    var imageStream = new StreamContent(file.OpenReadStream(this.MaximalDateiGroesse));

                    imageStream.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);

                    // The part name is sent with its quotes, as "file", and must match the name
                    // the server reads the upload from.
                    this.content.Add(imageStream, "\"file\"", file.Name);
                }
                catch (Exception imex)
                {
                    //Hat etwas mit dem Bild nicht funktioniert, kann es manuell nach dem Mailversand im Postfach gesucht werden
                    error.AppendLine();
                    error.AppendLine("______________________________________________________________________");
                    error.AppendLine("Das Bild des Benutzers konnte nicht verarbeitet werden. Fehlermeldung:");
                    error.AppendLine(imex.Message);
                    Log.Error(
                        imex,
                        "Die angehängte Datei {Datei} konnte nicht vearbeitet werden",
                        file.Name);
                }

                // ReSharper disable once LocalizableElement
                this.Model.FeedbackMessage += error.ToString();
            }

            // Serialized after the error text has been appended, so the server receives it inside
            // FeedbackMessage.
            var json = new StringContent(JsonSerializer.Serialize(this.Model));

            // This part has no file name, so it is read as a plain field named feedbackModel,
            // holding the model as JSON.
            this.content.Add(json, "\"feedbackModel\"");

            // Only the exact body "true" hides the form; any other reply keeps the form and its
            // input so the visitor can send again.
            var response = await this.HttpClient.PostHandledReadAsStringAsync($"Feedback/{PathRoute}", this.content);

            //Wurde der Versand des Formulars als erfolgreich quittiert -> Formular verschwinden lassen
            if (response == "true")
            {
                // A fresh model clears the inputs, but the chosen file stays set and would be
                // attached to a later send.
                this.Model = new FeedbackModel();
                this.HideForm = true;
                Log.Information("Formular wird ausgeblendet");
            }

            Log.Information("Feedback-Formular wurde übermittelt, Serverantwort: {Status}", response);
        }
        catch (Exception exc)
        {
            Error.ProcessError(exc, "app");
        }
        finally
        {
            // Reset in finally so the button is usable again after a failed send.
            hideLoadingSpinner = true;
            hideText = false;
            disableButton = false;
        }
    }

    public void UploadedFotos(IBrowserFile foto)
    {
        // Only the last picked file is kept; a new pick replaces it.
        this.file = foto;
        Log.Information("File mit {Filename} wurde ausgewählt", this.file.Name);
    }

    public void Dispose()
    {
        // Earlier sends are disposed when replaced, so only the last content is left here.
        content?.Dispose();
        GC.SuppressFinalize(this);
    }

    //--
}
