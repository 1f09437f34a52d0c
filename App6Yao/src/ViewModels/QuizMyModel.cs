/*
 * Lists the user's quiz sessions. LoadQuizSessionAsync clears the collection and refills it from
 * the business service, with IsBusy set around the call. Deleting a session calls the service and
 * then reloads the whole list. Tapping a session fetches its answers and passes them to
 * QuizResultPage as the result navigation parameter.
 */
using APIServeric;
using AppEntity;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace App6Yao.ViewModels
{
    public class QuizMyModel : BaseViewModel
    {
        public ObservableCollection<QuizSessionEntity> QuizSessions { get; } = new ObservableCollection<QuizSessionEntity>();

        public Command<QuizSessionEntity> DeleteCommand { get; }
        public QuizMyModel()
        {
            DeleteCommand = new Command<QuizSessionEntity>(SessionDelete);
            ItemTappedCommand =
                    new Command<QuizSessionEntity>(async (session) => await NavigateToQuizResult(session));
        }

        public async Task LoadQuizSessionAsync()
        {
            try
            {
                // IsBusy is reset in finally, but exceptions still reach the caller, and a failed
                // fetch leaves the list empty.
                IsBusy = true;
                QuizSessions.Clear();
                List<QuizSessionEntity> sessions = await App.businessService.GetQuizSessions();

                foreach (var session in sessions)
                    QuizSessions.Add(session);
            }
            finally
            {
                IsBusy = false;
            }
        }
        public async void SessionDelete(QuizSessionEntity item)
        {
            await App.businessService.DeleSession(item.SessionId);
            await LoadQuizSessionAsync();
        }
        private async Task NavigateToQuizResult(QuizSessionEntity session)
        {
            QuizResultDto result = await App.businessService.GetAnswer(session.SessionId);
            var navigationParameter = new ShellNavigationQueryParameters { { "result", result } };
            await Shell.Current.GoToAsync("QuizResultPage", navigationParameter);
        }

        public ICommand ItemTappedCommand { get; }
    }
}
