/*
 * Shows a user's quiz evaluation for one path and lets a signed-in user finish the quiz.
 * OnInitializedAsync creates an empty finish model and its EditContext. OnParametersSetAsync loads
 * the solving results and the page's lead-in content, preferring values that were persisted
 * earlier and registering PersistSolution to write them back. BuildRenderTree renders the header,
 * a splash screen while no results exist, one block per question result, and a form gated by
 * authorization. A valid submit of that form runs OnQuizFinish, which sends EditModel and, on
 * success, navigates to the solved page.
 */
using databinding.Blazor.Core;
using selvovan.Frontend.Client.Shared.Components;
using selvovan.Frontend.Client.Shared.Services;
using selvovan.ViewModel.Interfaces;
using selvovan.ViewModel.Page;
using selvovan.ViewModel.Quiz;
using selvovan.ViewModel.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;

namespace selvovan.Frontend.Client.Quiz.Pages;

/// <summary>
/// Quizoberfläche
/// </summary>
[Route("/{PathRoute}/Quiz/Solving")]
public class Solving : PathPageBase, IDisposable
{
    /// <summary>
    /// PersistState Subscription
    /// </summary>
    private PersistingComponentStateSubscription persistingState;

    /// <summary>
    /// Vorangehender Seiteninhalt
    /// </summary>
    protected PageContentViewModel? PartialPageContent { get; set; } = null;
    /// <summary>
    /// Viewmodel vorhandene Abschlussmöglichkeiten
    /// </summary>
    protected QuizSolvingViewModel? Model { get; set; } = null;
    /// <summary>
    /// Abschlussvariante zur Anlage einer Quizabsolvierung
    /// </summary>
    protected QuizFinishViewModel? EditModel { get; set; } = null;
    /// <summary>
    /// Fehlerbehandlung
    /// </summary>
    [CascadingParameter]
    public databinding.Blazor.Core.Error Error { get; set; } = default!;
    /// <summary>
    /// Page Service
    /// </summary>
    [Inject]
    protected IPageService PageService { get; set; } = null!;
    /// <summary>
    /// Quiz Service
    /// </summary>
    [Inject]
    protected IQuizService Service { get; set; } = default!;
    /// <summary>
    /// Database model form edit context
    /// </summary>
    protected EditContext? Editcontext { get; set; }

    /// <summary>
    /// Datenbereitstellung und Vervollständigung der ViewModel Eigenschaften
    /// </summary>
    /// <returns></returns>
    protected override async Task OnInitializedAsync()
    {
        // Starts empty, so Name and Email keep their defaults until the hidden textboxes in the
        // form change them.
        this.EditModel = new()
        {
        };

        // The context wraps this same instance, so the EditForm validates exactly the object that
        // OnQuizFinish later sends; replacing EditModel without a new EditContext would split the
        // two.
        this.Editcontext = new EditContext(this.EditModel);

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Abrufen der Quizauswertung und des vorangehenden Seiteninhalts
    /// </summary>
    /// <returns></returns>
    protected override async Task OnParametersSetAsync()
    {
        try
        {
            // Registration happens on every parameter set, after the earlier subscription is
            // disposed.
            this.persistingState.Dispose();
            // The persisting callback writes Model and PartialPageContent under the same keys that
            // the reads below take back.
            this.persistingState = this.ApplicationState.RegisterOnPersisting(PersistSolution);

            // TryTakeFromJson also removes the entry, so persisted results serve one render only.
            // Later parameter sets find no "solution" key and call the service again.
            if (this.ApplicationState.TryTakeFromJson<QuizSolvingViewModel>("solution", out QuizSolvingViewModel? solution))
            {
                this.Model = solution!;
            }
            else
            {
                // The service result may be null, and in that case the splash screen stays
                // visible.
                this.Model = await this.Service.GetQuizSolvingAsync(this.PathRoute);
            }

            if (this.ApplicationState.TryTakeFromJson<PageContentViewModel>("partialPageSolvingContent", out PageContentViewModel? partialcontent))
            {
                this.PartialPageContent = partialcontent;
            }
            else
            {
                // The final true is passed straight through to the page service together with the
                // fixed "Quiz/Solving" route.
                this.PartialPageContent = await this.PageService.GetPageContentAsync(this.PathRoute, "Quiz/Solving", true);
            }
        }
        catch (Exception ex)
        {
            // If the first load fails, Model stays null, so the page keeps showing the splash
            // screen while the cascaded Error component handles the exception.
            this.Error.ProcessError(ex, "app");
        }

        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Quiz abschließen (Absprungstelle für den New-Nuggets) (Absolvierung kann im gleichen Zug QuizCompetenz anlegen)
    /// </summary>
    /// <returns></returns>
    private async Task OnQuizFinish()
    {
        try
        {
            // A false result leaves the user on this page with no message. Only true triggers
            // navigation.
            if (await this.Service.FinishQuizAsync(this.PathRoute, this.EditModel!))
            {
                // Uses client-side navigation without replacing the history entry. For example,
                // PathRoute "abc" and SolvedPageRoute "done" give "/abc/done".
                this.NavigationManager.NavigateTo($"/{this.PathRoute}/{this.Model?.SolvedPageRoute}", false, false);
            }
        }
        catch (Exception ex)
        {
            this.Error.ProcessError(ex, "app");
        }
    }

    /// <summary>
    /// Solution persist
    /// </summary>
    /// <returns></returns>
    private Task PersistSolution()
    {
        // Both values are written even when null, under the keys read in OnParametersSetAsync.
        this.ApplicationState.PersistAsJson("solution", this.Model);
        this.ApplicationState.PersistAsJson("partialPageSolvingContent", this.PartialPageContent);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Unsubscribe from persist event
    /// </summary>
    public void Dispose()
    {
        // Removes the persisting callback so that the state of a discarded page is not written.
        this.persistingState.Dispose();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Aufbau der Quizauswertung
    /// </summary>
    /// <param name="builder"></param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Header fragment for HeaderComponent. It uses sequence numbers 5 to 12, which keeps them
        // apart from the outer builder's numbers.
        RenderFragment headerContent = header =>
        {
            header.OpenComponent<MetaTagComponent>(5);
            header.AddComponentParameter(6, "ServiceRoute", this.PathRoute);
            header.CloseComponent();
            header.OpenElement(7, "link");
            header.AddAttribute(8, "href", this.CssHref);
            header.AddAttribute(9, "rel", "stylesheet");
            header.CloseElement();

            // The page-specific CSS is emitted inline only when the content carries non-blank CSS.
            if (!string.IsNullOrWhiteSpace(this.PartialPageContent?.Css))
            {
                header.OpenElement(10, "style");
                header.AddAttribute(11, "type", "text/css");
                header.AddContent(12, this.PartialPageContent.Css);
                header.CloseElement();
            }
        };

        builder.OpenComponent<HeaderComponent>(0);
        builder.AddComponentParameter(1, "PageTitle", this.PartialPageContent?.Title);
        builder.AddComponentParameter(2, "HeaderNavigationItems", this.ParameterState.HeaderNavigationItems);
        builder.AddComponentParameter(3, "PathInformation", this.ParameterState.PathInformation);
        builder.AddAttribute(4, "ChildContent", headerContent);
        builder.CloseComponent();

        // Returns before the article element is opened, so no element is left unclosed, while the
        // header above still renders.
        if (this.Model == null)
        {
            builder.OpenComponent<SplashScreen>(13);
            builder.AddComponentParameter(14, "Notification", "Einen Augenbblick");
            builder.CloseComponent();

            return;
        }

        builder.OpenElement(15, "article");
        builder.AddAttribute(16, "class", "content");

        if (!string.IsNullOrWhiteSpace(this.PartialPageContent?.Content))
        {
            // The content is rendered as HTML markup rather than as encoded text.
            builder.AddContent(17, new MarkupString(this.PartialPageContent.Content));
        }

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "solutions");

        // Each result becomes a block classed "solution-right" or "solution-wrong", showing an
        // icon, the position name and the text.
        foreach (QuizQuestionSolution solution in this.Model.Solutions)
        {
            string solutionState = solution.IsCorrect ? "solution-right" : "solution-wrong";

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "solution " + solutionState);

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "solution-section");
            if (solution.IsCorrect)
            {
                builder.AddMarkupContent(24, "<img src=\"/selvovan/icons/richtig.png\" alt class=\"solution-icon\">");
            }
            else
            {
                builder.AddMarkupContent(25, "<img src=\"/selvovan/icons/falsch.png\" alt class=\"solution-icon\">");
            }
            builder.OpenElement(26, "span");
            builder.AddAttribute(27, "class", "solution-name");
            builder.AddContent(28, solution.PositionName);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "solution-section");
            builder.OpenElement(31, "span");
            builder.AddAttribute(32, "class", "solution-text");
            builder.AddContent(33, solution.Text);
            builder.CloseElement();
            if (!solution.IsCorrect)
            {
                builder.OpenElement(34, "a");
                builder.AddAttribute(35, "class", "solution-link");
                // The link uses ParameterState's route rather than PathRoute. For example, route
                // "abc" and PositionRoute "p1" give "/abc/Station/p1".
                builder.AddAttribute(36, "href", "/" + this.ParameterState.PathInformation?.Route + "/Station/" + solution.PositionRoute);
                builder.AddMarkupContent(37, "<img src=\"/selvovan/icons/einstellungen.png\" alt class=\"solution-icon\">");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();

        // The EditContext argument is ignored. The textboxes are hidden by display:none and only
        // bind Name and Email through the Value, ValueChanged and ValueExpression set.
        RenderFragment<EditContext> finishFormContent = _ => fields =>
        {
            Expression<Func<string>> nameExpression = () => this.EditModel!.Name;
            Expression<Func<string>> emailExpression = () => this.EditModel!.Email;

            fields.OpenElement(38, "div");
            fields.AddAttribute(39, "style", "display:none;");

            fields.OpenComponent<Textbox>(40);
            fields.AddComponentParameter(41, "Value", this.EditModel!.Name);
            fields.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<string>(this, value => this.EditModel!.Name = value));
            fields.AddComponentParameter(43, "ValueExpression", nameExpression);
            fields.CloseComponent();

            fields.OpenComponent<Textbox>(44);
            fields.AddComponentParameter(45, "Value", this.EditModel!.Email);
            fields.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<string>(this, value => this.EditModel!.Email = value));
            fields.AddComponentParameter(47, "ValueExpression", emailExpression);
            fields.CloseComponent();

            fields.CloseElement();

            fields.OpenElement(48, "button");
            fields.AddAttribute(49, "class", "button-a");
            // With a false value, Blazor leaves the disabled attribute out. For example, three
            // results with one wrong disable the button; an empty Solutions list leaves it
            // enabled.
            fields.AddAttribute(50, "disabled", this.Model!.Solutions.Any(s => !s.IsCorrect));
            fields.AddAttribute(51, "type", "submit");
            fields.AddContent(52, this.Localizer["FinishQuiz"].Value);
            fields.CloseElement();
        };

        RenderFragment<AuthenticationState> authorizedContent = _ => form =>
        {
            form.OpenComponent<EditForm>(53);
            // OnValidSubmit fires only after the EditContext passes validation. The callback
            // ignores the EditContext it receives.
            form.AddComponentParameter(54, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, this.OnQuizFinish));
            form.AddComponentParameter(55, "EditContext", this.Editcontext);
            form.AddAttribute(56, "ChildContent", finishFormContent);
            form.CloseComponent();
        };

        // Shown to visitors who do not satisfy the policy, in place of the form.
        RenderFragment<AuthenticationState> notAuthorizedContent = _ => hint =>
        {
            hint.OpenElement(57, "p");
            hint.AddContent(58, this.Localizer["NeedsAuthentication"].Value);
            hint.CloseElement();
        };

        // Under the "User" policy, authorized users get the finish form and everyone else gets the
        // localized hint.
        builder.OpenComponent<AuthorizeView>(59);
        builder.AddComponentParameter(60, "Policy", "User");
        builder.AddAttribute(61, "Authorized", authorizedContent);
        builder.AddAttribute(62, "NotAuthorized", notAuthorizedContent);
        builder.CloseComponent();

        // Closes the article element opened before the content and results.
        builder.CloseElement();
    }
}
