/*
 * Form model for requesting a password reset by email, validated with localized messages.
 */
using System.ComponentModel.DataAnnotations;
using selvovan.ViewModel.Resources;

namespace selvovan.ViewModel.User;

public class ForgotPasswordModel
{
    /// <summary>
    /// Required rejects the initial empty string, so the form fails validation until an address is
    /// entered.
    /// </summary>
    [Display(Name = nameof(DataAnnotationLocalization.Email), ResourceType = typeof(DataAnnotationLocalization))]
    [Required(ErrorMessageResourceName = nameof(DataAnnotationLocalization.RequiredError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [EmailAddress(ErrorMessageResourceName = nameof(DataAnnotationLocalization.EmailError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    public string Email { get; set; } = "";
}
