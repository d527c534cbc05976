/*
 * Password reset form model carrying a token and an id alongside the new password and its
 * confirmation.
 */
using System.ComponentModel.DataAnnotations;
using selvovan.ViewModel.Resources;

namespace selvovan.ViewModel.User;

public class ResetPasswordModel
{
    /// <summary>
    /// Token and Id have no validation attributes and may be null; only the password pair is
    /// checked.
    /// </summary>
    public string? Token { set; get; }
    public string? Id { get; set; }

    [Display(Name = nameof(DataAnnotationLocalization.Password), ResourceType = typeof(DataAnnotationLocalization))]
    [Required(ErrorMessageResourceName = nameof(DataAnnotationLocalization.RequiredError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    public string Password { get; set; } = "";

    /// <summary>
    /// Uses nameof for the comparison target, so renaming Password keeps this check in step;
    /// mismatched values produce the localized compare error.
    /// </summary>
    [Display(Name = nameof(DataAnnotationLocalization.ConfirmPassword), ResourceType = typeof(DataAnnotationLocalization))]
    [Required(ErrorMessageResourceName = nameof(DataAnnotationLocalization.RequiredError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [Compare(nameof(Password), ErrorMessageResourceName = nameof(DataAnnotationLocalization.ComparePasswordError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    public string ConfirmPassword { get; set; } = "";
}
