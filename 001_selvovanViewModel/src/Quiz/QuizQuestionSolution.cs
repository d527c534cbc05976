/*
 * Result for one quiz question: whether it was correct, its text, and the related position's name
 * and route.
 */
namespace selvovan.ViewModel.Quiz;

public class QuizQuestionSolution
{
  public bool IsCorrect { get; set; }
  public string? Text { get; set; }
  public string? PositionName { get; set; }
  public string? PositionRoute { get; set; }
}
