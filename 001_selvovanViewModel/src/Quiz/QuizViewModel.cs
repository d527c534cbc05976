/*
 * A quiz question for a position: type as a string, help text, title, question, optional file ids
 * and selectable answer options.
 */
using System;
using System.Collections.Generic;

namespace selvovan.ViewModel.Quiz;

public class QuizViewModel
{
  public Guid Id { get; set; }
  public string? Type { get; set; }
  public string? HelpText { get; set; }
  public string? Title { get; set; }
  public string? Question { get; set; }
  public Guid? FileId { get; set; }
  public Guid? SubmitedFileId { get; set; }
  public List<AnswerOptionSelect>? AnswerOptions { get; set; }
}
