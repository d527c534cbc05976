/*
 * Quiz operations: load the quiz of a position, load the solving results of a path, finish a quiz,
 * and save an answer. There are two save paths: one takes an answer model plus a memory stream
 * with its extension and content type, the other takes ready-built multipart form data.
 */
using selvovan.ViewModel.Quiz;
using System.Net.Http;

namespace selvovan.ViewModel.Interfaces;

public interface IQuizService
{
  Task<QuizViewModel?> GetQuizForPositionAsync(Guid? positionId);
  Task<QuizSolvingViewModel?> GetQuizSolvingAsync(string pathRoute);
  Task<bool> FinishQuizAsync(string pathRoute, QuizFinishViewModel model);
  Task<bool> SaveBackendAnswerAsync(string pathRoute, Guid positionId, QuizAnswerViewModel model, MemoryStream fileStream, string fileExtension, string contentType);
  Task<bool> SaveFrontendAnswerAsync(string pathRoute, Guid positionId, MultipartFormDataContent formData);
}
