/*
 * Lists practice sessions from QuizMyModel and reloads them each time the page appears. Tapping a
 * session fetches its answers through App.businessService. It then navigates to QuizResultPage,
 * passing them as the "result" query parameter.
 */
using App6Yao.Resources.Strings;
using App6Yao.ViewModels;
using AppEntity;
using Sentry;

namespace App6Yao.Views;

/// <summary>
/// 练习记录
/// </summary>
public partial class QuizMyPage : ContentPage
{
    private QuizMyModel _viewModel;
    public QuizMyPage()
	{
			InitializeComponent();
        BindingContext = _viewModel = new QuizMyModel();

    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // This call is not awaited, so OnAppearing returns without waiting for it.
        _viewModel.LoadQuizSessionAsync();
    }

    private async void OnSessionSelected(object sender, SelectionChangedEventArgs e)
    {
        // Selection is cleared at once so tapping the same session again raises SelectionChanged
        // again.
        if (e.CurrentSelection.FirstOrDefault() is QuizSessionEntity selectedSession)
        {
            ((CollectionView)sender).SelectedItem = null;


            var resultDto=await App.businessService.GetAnswer(selectedSession.SessionId);
            var navigationParameters = new ShellNavigationQueryParameters
            {
                { "result", resultDto}
            };

            await Shell.Current.GoToAsync(nameof(QuizResultPage), navigationParameters);
        }
    }
}
