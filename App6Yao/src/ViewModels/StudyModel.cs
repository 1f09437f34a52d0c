/*
 * Study home view model: it fetches a book list from the service and replaces the bound collection
 * with it. QuizDetailsModel adds nothing to the base members.
 */
using System.Collections.ObjectModel;

namespace App6Yao.ViewModels
{
    /// <summary>学堂首页的书</summary>
    public class StudyModel : BaseViewModel
    {
        public ObservableCollection<BookEntity> Books { get; } = new ObservableCollection<BookEntity>();

        public async Task GetBooksAsync()
        {
            var books = await App.businessService.GetBooks(4);
            Books.Clear();
            // A null reply just leaves the list empty.
            foreach (var book in books ?? new List<BookEntity>())
                Books.Add(book);
        }
    }

    public class QuizDetailsModel : BaseViewModel
    {
    }
}
