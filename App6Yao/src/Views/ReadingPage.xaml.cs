/*
 * Reading page for one chapter: the ChapterId route value is passed to the view model, whose load
 * runs without being awaited.
 */
using App6Yao.ViewModels;

namespace App6Yao.Views;

/// <summary>读一章</summary>
[QueryProperty(nameof(ChapterId), "ChapterId")]
public partial class ReadingPage : ContentPage
{
    readonly ReadingViewModel _viewModel = new ReadingViewModel();

    public ReadingPage()
    {
        InitializeComponent();
        BindingContext = _viewModel;
    }

    public string ChapterId
    {
        set => _ = _viewModel.LoadContentAsync(value);
    }
}
