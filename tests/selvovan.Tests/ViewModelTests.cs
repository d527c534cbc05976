/*
 * Checks that validation messages and display names come out as the German resource texts.
 * Messages runs full DataAnnotations validation on a model and returns the messages in validator
 * order, and the display tests call the lambda and type extensions directly.
 */
using System.ComponentModel.DataAnnotations;
using selvovan.ViewModel.Extensions;
using selvovan.ViewModel.Feedback;
using selvovan.ViewModel.Path;
using selvovan.ViewModel.Quiz;
using selvovan.ViewModel.User;

namespace selvovan.Tests;

/// <summary>
/// Validation messages and display names of the view-model library, read from its resources.
/// </summary>
public class ViewModelTests
{
    /// <summary>
    /// Passing true checks every attribute rather than only Required, so length and email rules are
    /// reported too.
    /// </summary>
    private static string[] Messages(object model)
    {
        var results = new List<ValidationResult>();
        Validator.TryValidateObject(model, new ValidationContext(model), results, true);
        return results.Select(r => r.ErrorMessage!).ToArray();
    }

    [Fact]
    public void ValidationMessagesComeFromTheResources()
    {
        Assert.Equal(["Vor- und Nachname ist ein Pflichtfeld.", "E-Mail ist ein Pflichtfeld.", "Feedback ist ein Pflichtfeld.", "Art des Besuchs ist ein Pflichtfeld."], Messages(new FeedbackModel()));
        // Rating "12" is two characters long, one more than the one allowed.
        Assert.Equal(["E-Mail ist keine gültige E-Mail-Adresse.", "Bewertung darf höchstens 1 Zeichen lang sein."],
            Messages(new FeedbackModel { Name = "a", Email = "keine", FeedbackMessage = "b", VisitingType = "c", Rating = "12" }));
        Assert.Equal(["Vor- und Nachname darf höchstens 150 Zeichen lang sein."], Messages(new QuizFinishViewModel { Name = new string('a', 151) }));
        Assert.Equal(["Antwort darf höchstens 500 Zeichen lang sein."], Messages(new QuizAnswerViewModel { AnswerText = new string('a', 501) }));
        Assert.Equal(["E-Mail ist ein Pflichtfeld.", "Passwort ist ein Pflichtfeld."], Messages(new LoginModel()));
        Assert.Equal(["E-Mail ist keine gültige E-Mail-Adresse."], Messages(new ForgotPasswordModel { Email = "keine" }));
        // With every field present, only the compare mismatch is reported.
        Assert.Equal(["Passwort bestätigen und Passwort stimmen nicht überein."], Messages(new RegisterModel { Email = "a@b.ch", Password = "x", ConfirmPassword = "y" }));
        Assert.Equal(["Passwort bestätigen und Passwort stimmen nicht überein."], Messages(new ResetPasswordModel { Password = "x", ConfirmPassword = "y" }));
    }

    [Fact]
    public void DisplayNamesAndRequiredFlagsComeFromTheAttributes()
    {
        var feedback = new FeedbackModel();
        var path = new PathListViewModel();

        // A property without a display name falls back to its own name, as UserAgent shows.
        Assert.Equal("E-Mail", LambdaExpressionErweiterungen.GetDisplayName(() => feedback.Email));
        Assert.Equal("UserAgent", LambdaExpressionErweiterungen.GetDisplayName(() => feedback.UserAgent));
        Assert.True(LambdaExpressionErweiterungen.IsRequired(() => feedback.Email));
        Assert.False(LambdaExpressionErweiterungen.IsRequired(() => feedback.Residence));
        Assert.Equal("Wanderzeit", typeof(PathListViewModel).GetDisplayName(nameof(path.HikingTimeInHours)));
        // The type lookup gives an empty string for Name and for a property name that does not
        // exist.
        Assert.Equal(string.Empty, typeof(PathListViewModel).GetDisplayName(nameof(path.Name)));
        Assert.Equal(string.Empty, typeof(PathListViewModel).GetDisplayName("Unbekannt"));
    }
}
