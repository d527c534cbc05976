/*
 * Carries one quiz answer: an identifier, optional selectable options, and free-text answer,
 * feedback and image fields, with localized display names and validation messages drawn from the
 * resource class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using selvovan.ViewModel.Resources;

namespace selvovan.ViewModel.Quiz;

public sealed partial record QuizAnswerViewModel
{
    /// <summary>
    /// Delegates with default, zero and null arguments, giving an empty instance.
    /// </summary>
    public QuizAnswerViewModel() : this(default, 0, null, null, null, null)
    {
    }

    public Guid Id { get; set; } = Id;
    public List<AnswerOptionSelect>? AnswerOptions { get; set; }

    [MaxLength(500, ErrorMessageResourceName = nameof(DataAnnotationLocalization.LengthMaxError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [Display(Name = nameof(DataAnnotationLocalization.AnswerText), ResourceType = typeof(DataAnnotationLocalization))] 
    public string? AnswerText { get; set; }
    
    [MaxLength(500, ErrorMessageResourceName = nameof(DataAnnotationLocalization.LengthMaxError), ErrorMessageResourceType = typeof(DataAnnotationLocalization))]
    [Display(Name = nameof(DataAnnotationLocalization.Feedback), ResourceType = typeof(DataAnnotationLocalization))] 
    public string? Feedback { get; set; }

    /// <summary>
    /// No custom message is set here, so going over 150 characters yields the framework's default
    /// length error.
    /// </summary>
    [MaxLength(150)]
    [Display(Name = nameof(DataAnnotationLocalization.UploadPicture), ResourceType = typeof(DataAnnotationLocalization))] 
    public string? Image { get; set; }
}
