/*
 * Loads one chapter for reading: the id string is parsed, the content is fetched from the business
 * service, named HTML entities are stripped and the chapter title is copied into Title. IsBusy is
 * cleared in finally, even when parsing or the fetch throws.
 */
using App6Yao;
using AppEntity;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace App6Yao.ViewModels
{
    public class ReadingViewModel : BaseViewModel
    {
        private int _chapterId;
        private BookContentEntity _content;
        private string _title;

        public BookContentEntity BookContent
        {
            get => _content;
            set => SetProperty(ref _content, value);
        }

        public string Title
        {
            get => _title;
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        public async Task LoadContentAsync(string ChapterId)
        {
            try
            {
                IsBusy = true;
                // int.Parse throws for a null or non-numeric id, and the exception reaches the
                // caller.
                BookContent = await App.businessService.GetBookContent(int.Parse(ChapterId!));
                // Removes HTML named entities such as "&nbsp;" rather than decoding them. Numeric
                // entities like "&#39;" do not match \w+ after & and are kept.
                BookContent.Content = Regex.Replace(BookContent.Content, @"&\w+;", string.Empty);
                // The assignment above notified before Content was cleaned, so bindings are told
                // again to reread it.
                OnPropertyChanged(nameof(BookContent) );
                Title = BookContent.MyChapter.Title;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task LoadContentAsync()
        {
            try
            {
                IsBusy = true;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
