/*
 * Full book list page. The list is reloaded each time the page appears, and picking a book opens
 * ChaptersPage with its id.
 */
using App6Yao.ViewModels;

namespace App6Yao.Views;

/// <summary>全部的书</summary>
public partial class MoreBooksPage : ContentPage
{
    readonly MoreBooksModel _viewModel = new MoreBooksModel();

    public MoreBooksPage()
    {
        InitializeComponent();
        BindingContext = _viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await _viewModel.GetBooksAsync();
    }

    private async void OnBookSelected(object? sender, SelectionChangedEventArgs e)
    {
        // The selection is cleared before navigating, so the same book can be tapped again after
        // coming back.
        if (e.CurrentSelection.FirstOrDefault() is BookEntity book)
        {
            ((CollectionView)sender!).SelectedItem = null;
            await Shell.Current.GoToAsync("ChaptersPage", new ShellNavigationQueryParameters { { "BookId", book.Id.ToString() } });
        }
    }
}
