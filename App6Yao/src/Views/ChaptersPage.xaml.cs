/*
 * Chapter list for one book. The BookId route value starts a chapter fetch, and picking a chapter
 * opens ReadingPage with that chapter's id.
 */
namespace App6Yao.Views;

/// <summary>一本书的章节</summary>
[QueryProperty(nameof(BookId), "BookId")]
public partial class ChaptersPage : ContentPage
{
    public ChaptersPage()
    {
        InitializeComponent();
    }

    public string BookId
    {
        // The load runs without being awaited; the list fills when it completes.
        set => _ = Load(int.Parse(value));
    }

    async Task Load(int bookId)
    {
        ChaptersView.ItemsSource = await App.businessService.GetChapters(bookId);
    }

    private async void OnChapterSelected(object? sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is ChapterEntity chapter)
        {
            // Clearing the selection lets the same chapter be picked again. The handler then runs
            // once more with no item and does nothing.
            ChaptersView.SelectedItem = null;
            await Shell.Current.GoToAsync("ReadingPage", new ShellNavigationQueryParameters { { "ChapterId", chapter.Id.ToString() } });
        }
    }
}
