/*
 * Defines a quiz answer option (id, sort order, text, correctness) and a selectable variant that
 * adds an IsChecked flag starting at false.
 */
using System;

namespace selvovan.ViewModel.Quiz;

public partial class AnswerOptionSelect: AnswerOptionViewModel
{
  public bool IsChecked { get; set; } = false;
}

public class AnswerOptionViewModel
{
  public Guid Id { get; set; }
  public int SortNumber { get; set; }
  public string? Text { get; set; }
  public bool IsCorrectOption { get; set; }
}
