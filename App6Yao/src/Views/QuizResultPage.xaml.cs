/*
 * Takes a quiz result from the Shell navigation parameter "result" and binds the page to a new
 * QuizResultModel built from it.
 */
using App6Yao.ViewModels;
using AppEntity;

namespace App6Yao.Views;

[QueryProperty(nameof(Result), "result")]
public partial class QuizResultPage : ContentPage
{
    private QuizResultDto _result;

    public QuizResultPage()
    {
        InitializeComponent();
    }

    public QuizResultDto Result
    {
        get => _result;
        set
        {
            _result = value;
            OnPropertyChanged(nameof(Result));
            // A null result keeps whatever binding context the page already had.
            if (_result != null)
            {
            var vm = new QuizResultModel(_result);
            BindingContext = vm;
            }
         }
    }
}
