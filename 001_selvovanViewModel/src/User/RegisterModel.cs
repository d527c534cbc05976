/*
 * Registration form model with email, password and confirmation, each required, with localized
 * labels and error messages.
 */
using System.ComponentModel.DataAnnotations;
using selvovan.ViewModel.Resources;

namespace selvovan.ViewModel.User;

public class RegisterModel
{

    /// <summary>
    /// The empty-string default fails Required, so the form stays invalid until filled.
    /// </summary>
    [Display(Name = nameof(DataAnnotationLocalization.Email), ResourceType = typeof(DataAnnotationLocalization))]
    [Required(ErrorMessageResourceName = nameof(DataAnnotationLocalization.RequiredError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [EmailAddress(ErrorMessageResourceName = nameof(DataAnnotationLocalization.EmailError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    public string Email { get; set; } = "";

    /// <summary>
    /// Required is the only rule, so no length or complexity is enforced at this level.
    /// </summary>
    [Display(Name = nameof(DataAnnotationLocalization.Password), ResourceType = typeof(DataAnnotationLocalization))]
    [Required(ErrorMessageResourceName = nameof(DataAnnotationLocalization.RequiredError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    public string Password { get; set; } = "";

    /// <summary>
    /// Compare names Password by a string literal; renaming that property without updating the
    /// literal breaks the match check. Example: Password "abc1" and ConfirmPassword "abc2" yield
    /// the localized mismatch message.
    /// </summary>
    [Display(Name = nameof(DataAnnotationLocalization.ConfirmPassword), ResourceType = typeof(DataAnnotationLocalization))]
    [Required(ErrorMessageResourceName = nameof(DataAnnotationLocalization.RequiredError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [Compare("Password", ErrorMessageResourceName = nameof(DataAnnotationLocalization.ComparePasswordError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    public string ConfirmPassword { get; set; } = "";
}
