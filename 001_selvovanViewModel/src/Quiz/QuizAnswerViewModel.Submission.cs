namespace selvovan.ViewModel.Quiz;

/// <summary>
/// Submitted quiz answer
/// </summary>
/// <param name="Id">Quiz id</param>
/// <param name="Score">Achieved score</param>
/// <param name="SelectedAnswerOptionIds">For Type SingleCheck|MultipleCheck. Ids of selected answeroptions</param>
/// <param name="AnswerFile">For Type FileUpload. Contains the uploaded answer</param>
/// <param name="AnswerTextData">For Type FreeText|NumericValue. Contains the free text answer</param>
/// <param name="AnswerNumericValue">For Type NumericValue. Contains the numeric answer value</param>
public sealed partial record QuizAnswerViewModel(
  Guid Id,
  int Score,
  Guid[]? SelectedAnswerOptionIds,
  Stream? AnswerFile,
  string? AnswerTextData,
  int? AnswerNumericValue);
