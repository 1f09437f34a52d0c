/*
 * Exposes a bindable book list. GetBooksAsync clears the list, then adds every book that the
 * business service returns for GetBooks(0), in the order returned.
 */
using APIServeric;
using AppEntity;
using System.Collections.ObjectModel;

namespace App6Yao.ViewModels
{
    public class MoreBooksModel : BaseViewModel
    {
        public ObservableCollection<BookEntity> Books { get; set; }
        public MoreBooksModel()
        {
            Books = new ObservableCollection<BookEntity>();
        }
        public async Task GetBooksAsync()
        {
      
            Books.Clear();
            List<BookEntity> books = await App.businessService.GetBooks(0);
            
            foreach (BookEntity book in books)
            {
                Books.Add(book);
            }
        }
    }
}
