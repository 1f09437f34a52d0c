/*
 * Paged list of saved records. A 1-based page number and a fixed page size of 10 feed GetPage, and
 * its result replaces Items. Subclasses change the source by overriding GetPage; AskGuaListModel
 * uses the asked-records call. Paging forward stops on a short page and steps back when the next
 * page comes back empty.
 */
using System.Collections.ObjectModel;
using Entity;

namespace App6Yao.ViewModels
{
    /// <summary>分页的卦例列表：上一页、下一页、刷新</summary>
    public class ViewModelBase : BaseViewModel
    {
        protected const int PageSize = 10;
        protected int PageIndex = 1;

        public ObservableCollection<GuaExample> Items { get; } = new ObservableCollection<GuaExample>();
        public Command LoadItemsCommand { get; protected set; } = null!;

        protected virtual Task<YPagesEntity<GuaExample>> GetPage(int pageIndex, int pageSize) =>
            App.businessService.GetItemsAsync(pageIndex, pageSize);

        public async Task ExecuteLoadItemsCommand()
        {
            IsBusy = true;
            try
            {
                var page = await GetPage(PageIndex, PageSize);
                Items.Clear();
                // Items is cleared first, so a null page shows an empty list rather than the old
                // one.
                if (page == null) return;
                foreach (var item in page.Items)
                    Items.Add(item);
            }
            finally
            {
                // The finally block resets IsBusy even when the service call throws.
                IsBusy = false;
            }
        }

        public async void PreviousPage(object? obj)
        {
            // On page 1 this just reloads the same page.
            if (PageIndex > 1) PageIndex--;
            await ExecuteLoadItemsCommand();
        }

        public async void NextPage(object? obj)
        {
            // Fewer than 10 items means this is the last page; for example, 7 items stops here.
            if (Items.Count < PageSize) return;
            PageIndex++;
            await ExecuteLoadItemsCommand();
            // An exactly full last page leads to an empty next page, so this steps back and
            // reloads.
            if (Items.Count == 0) PreviousPage(obj);
        }
    }

    /// <summary>用户问卦的列表</summary>
    public class AskGuaListModel : ViewModelBase
    {
        public AskGuaListModel()
        {
            Title = Resources.Strings.AppResources.用户问卦记录;
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
        }

        protected override Task<YPagesEntity<GuaExample>> GetPage(int pageIndex, int pageSize) =>
            App.businessService.GetGuPageAsk(pageIndex, pageSize);

        public void OnAppearing() => LoadItemsCommand.Execute(null);
    }
}
