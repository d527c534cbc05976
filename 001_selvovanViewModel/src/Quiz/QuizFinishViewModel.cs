/*
 * Optional name and email entered when finishing a quiz. Neither field is required, the limits are
 * 150 and 120 characters, and the labels and messages are localized.
 */
using System.ComponentModel.DataAnnotations;
using selvovan.ViewModel.Resources;

namespace selvovan.ViewModel.Quiz;

public class QuizFinishViewModel
{
	[Display(Name = "FirstAndLastName", ResourceType = typeof(DataAnnotationLocalization))]
	[MaxLength(150, ErrorMessageResourceName = "LengthMaxError",ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
	public string? Name { get; set; }
	/// <summary>
	/// Unlike the feedback form, this Email has no EmailAddress check, so any text up to 120
	/// characters passes.
	/// </summary>
	[MaxLength(120, ErrorMessageResourceName = "LengthMaxError",ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
	[Display(Name = "Email", ResourceType = typeof(DataAnnotationLocalization))]
	public string? Email { get; set; }
}
