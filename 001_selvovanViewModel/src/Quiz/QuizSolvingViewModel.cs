/*
 * Holds the per-question solutions plus the route of a page for the solved state.
 */
namespace selvovan.ViewModel.Quiz;

public class QuizSolvingViewModel
{
  public List<QuizQuestionSolution>? Solutions { get; set; }
  public string? SolvedPageRoute { get; set; }
}
