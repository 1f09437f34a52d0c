/*
 * Code-behind for a paged list of GuaExample items. The page binds to a new AskGuaListModel, which
 * loads the list when the page appears with a non-empty token or when App.ChangeNum fires. Tapping
 * an item opens its detail page by id, and two buttons page backward and forward.
 */
using App6Yao.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Net.Http.Json;
using System.Text.Json;


namespace App6Yao.Views;

public partial class AskGuaListPage
{

    private AskGuaListModel _viewModel;


    public AskGuaListPage()
    {
        // The list loads only once a token is set: on appearing, or on the App.ChangeNum that a
        // sign-in raises.
        BindingContext = _viewModel = new AskGuaListModel();
        InitializeComponent();
        App.ChangeNum += App_ChangeAsk; // 初次订阅事件

    }
    private async void App_ChangeAsk()
    {

        await _viewModel.ExecuteLoadItemsCommand();
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (!String.IsNullOrEmpty(Entity.StatisticalEntity.Token)) _viewModel.OnAppearing();
    }

    /// <summary>点一条问卦：打开它的详情来解答</summary>
    private async void OnItemSelected(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not GuaExample item) return;
        ((CollectionView)sender).SelectedItem = null;
        await Shell.Current.GoToAsync($"GuDetailPage?ItemId={item.id}");
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        _viewModel.PreviousPage(null);
    }
    private void Button_Clicked_1(object sender, EventArgs e)
    {
        _viewModel.NextPage(null);
    }
}
