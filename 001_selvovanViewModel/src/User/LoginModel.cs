/*
 * Login form model with email, password and a remember-me flag, validated through data annotations
 * whose labels and messages come from the localization resource.
 */
using System.ComponentModel.DataAnnotations;
using selvovan.ViewModel.Resources;

namespace selvovan.ViewModel.User;

public class LoginModel
{
    /// <summary>
    /// No validation attributes, so either value is accepted.
    /// </summary>
    [Display(Name = nameof(DataAnnotationLocalization.RememberMe), ResourceType = typeof(DataAnnotationLocalization))]
    public bool RememberMe { get; set; }

    [Display(Name = nameof(DataAnnotationLocalization.Email), ResourceType = typeof(DataAnnotationLocalization))]
    [Required(ErrorMessageResourceName = nameof(DataAnnotationLocalization.RequiredError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [EmailAddress(ErrorMessageResourceName = nameof(DataAnnotationLocalization.EmailError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    public string Email { get; set; } = "";

    /// <summary>
    /// Only presence is checked; any non-empty password passes, with no format rule.
    /// </summary>
    [Display(Name = nameof(DataAnnotationLocalization.Password), ResourceType = typeof(DataAnnotationLocalization))]
    [Required(ErrorMessageResourceName = nameof(DataAnnotationLocalization.RequiredError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    public string Password { get; set; } = "";
}
