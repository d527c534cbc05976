/*
 * Input model for a feedback form in which every label and validation message is a key into
 * DataAnnotationLocalization, so the text shown follows the resource culture. Name, Email,
 * FeedbackMessage and VisitingType are required, Email must also be a valid address, and the other
 * strings are optional with length caps. UserAgent and IpAddress carry no annotations, so
 * validation ignores them and they have no localized label.
 */
using System.ComponentModel.DataAnnotations;
using selvovan.ViewModel.Resources;

namespace selvovan.ViewModel.Feedback
{
  public class FeedbackModel
  {
    /// <summary>
    /// For strings, Required also rejects empty and whitespace-only values unless AllowEmptyStrings
    /// is set.
    /// </summary>
    [Required(ErrorMessageResourceName = "RequiredError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [Display(Name = "FirstAndLastName", ResourceType = typeof(DataAnnotationLocalization))]
    [MaxLength(150, ErrorMessageResourceName = "LengthMaxError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    public string? Name { get; set; }

    [MaxLength(150, ErrorMessageResourceName = "LengthMaxError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [Display(Name = "Residence", ResourceType = typeof(DataAnnotationLocalization))]
    public string? Residence { get; set; }

    /// <summary>
    /// Amount is stored as text, so MaxLength 5 limits characters rather than the value: "12345"
    /// passes, "123456" fails, and non-digit text is not rejected here.
    /// </summary>
    [Display(Name = "AmountOfPersons", ResourceType = typeof(DataAnnotationLocalization))]
    [MaxLength(5, ErrorMessageResourceName = "LengthMaxError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]

    public string? Amount { get; set; }

    [MaxLength(120, ErrorMessageResourceName = "LengthMaxError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [Display(Name = "Email", ResourceType = typeof(DataAnnotationLocalization))]
    [Required(ErrorMessageResourceName = "RequiredError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [EmailAddress(ErrorMessageResourceName = "EmailError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    public string? Email { get; set; }

    /// <summary>
    /// At most one character, such as "5"; a null or empty value passes because the field is not
    /// required.
    /// </summary>
    [MaxLength(1, ErrorMessageResourceName = "LengthMaxError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [Display(Name = "Rating", ResourceType = typeof(DataAnnotationLocalization))]
    public string? Rating { get; set; }

    /// <summary>
    /// The longest field at up to 4000 characters, and required.
    /// </summary>
    [MaxLength(4000, ErrorMessageResourceName = "LengthMaxError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [Display(Name = "Feedback", ResourceType = typeof(DataAnnotationLocalization))]
    [Required(ErrorMessageResourceName = "RequiredError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    public string? FeedbackMessage { get; set; }

    [MaxLength(50, ErrorMessageResourceName = "LengthMaxError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [Display(Name = "VisitingType", ResourceType = typeof(DataAnnotationLocalization))]
    [Required(ErrorMessageResourceName = "RequiredError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    public string? VisitingType { get; set; }

    /// <summary>
    /// The bool flags have no Required attribute and default to false when not posted.
    /// </summary>
    [Display(Name = "PublishFeedback", ResourceType = typeof(DataAnnotationLocalization))]
    public bool CanPublish { get; set; }

    [Display(Name = "Newsletter", ResourceType = typeof(DataAnnotationLocalization))]
    public bool CanSendNews { get; set; }

    /// <summary>
    /// Holds a string of up to 150 characters, not the uploaded file content.
    /// </summary>
    [MaxLength(150, ErrorMessageResourceName = "LengthMaxError", ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [Display(Name = "UploadPicture", ResourceType = typeof(DataAnnotationLocalization))]
    public string? Foto { get; set; }
    /// <summary>
    /// Without a Display attribute, GetDisplayName returns the property name itself for these two
    /// fields.
    /// </summary>
    public string? UserAgent { get; set; }
    public string? IpAddress { get; set; }
  }
}
