/*
 * Shows a quiz session passed in through Shell navigation and binds it to a QuizViewModel that is
 * created whenever the Session query property is set. The check box and radio button handlers find
 * the tapped control's option in the current question by its text. They write that choice into the
 * view model's selection arrays, then raise change notifications for the selection and CanProceed
 * on the main thread. Pressing back before every question is answered asks for confirmation.
 * Confirming deletes the session through the business service and then navigates up one level.
 */
using AppEntity;
using App6Yao.ViewModels;
using System;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace App6Yao.Views
{
    [QueryProperty(nameof(Session), "Session")]
    public partial class QuizPage : ContentPage
    {
        /// <summary>
        /// Backing field that Shell fills from the "Session" query parameter.
        /// </summary>
        private QuizSessionDto session;
        private QuizViewModel _viewModel;

        public QuizSessionDto Session
        {
            get => session;
            set
            {
                session = value;
                OnPropertyChanged(nameof(Session));
                if (session != null)
                {
                    // A non-null value replaces both the view model and the binding context; null
                    // leaves the previous ones in place.
                    _viewModel = new QuizViewModel(session);
                    BindingContext = _viewModel;
                }
            }
        }

        public QuizPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override bool OnBackButtonPressed()
        {
            // Uses the view model that the Session setter created.
            if (!_viewModel.AreAllQuestionsAnswered())
            {
                ShowExitConfirmationAsync();
                // Returning true cancels the default back navigation while the dialog is open, so
                // leaving the page happens only through ShowExitConfirmationAsync.
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        private async void ShowExitConfirmationAsync()
        {
            // 显示确认对话框
            bool exit = await Application.Current.MainPage.DisplayAlert(
                        "确认退出",
                        "你确定要退出当前页面吗?",
                        "是",
                        "否");

            if (exit)
            {
                // The deletion is awaited, so navigation back starts only after it completes.
                await App.businessService.DeleSession(_viewModel._session.SessionId);
                await Shell.Current.GoToAsync("..");
            }
        }

        private void OnCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (sender is LabeledCheckBox checkBox)
            {
                // 获取BindingContext
                ViewModels.QuizViewModel viewModel = this.BindingContext as ViewModels.QuizViewModel;

                try
                {
                    // 找到对应的选项索引
                    var optionIndex = viewModel.CurrentQuestion.Options.FindIndex(
                        o => o.Content == checkBox.Text[3..]);

                    // 更新ViewModel中的状态
                    viewModel.MultiSelected[optionIndex] = e.Value;

                    // 立即更新UI - 使用MainThread确保在主线程执行
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs whether or not the update succeeded, so bindings to MultiSelected and
                    // CanProceed read the state again in both cases.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        viewModel.OnPropertyChanged(nameof(viewModel.MultiSelected));
                        // 通知可以进入下一题的状态已更新
                        viewModel.OnPropertyChanged(nameof(viewModel.CanProceed));
                    });
                }
            }
        }
        private void OnRadioButtonCheckedChanged(object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
        {
            if (sender is RadioButton radioButton)
            {
                // 检查事件参数是否为选中状态
                if (e.Value)
                {
                    // 获取BindingContext
                    ViewModels.QuizViewModel viewModel = this.BindingContext as ViewModels.QuizViewModel;

                    try
                    {
                        // 找到对应的选项索引
                        var optionIndex = viewModel.CurrentQuestion.Options.FindIndex(
                            o => o.Content == radioButton.Content.ToString()[3..]);

                        // 单选规则: 先清除所有选择
                        if (viewModel.IsSingleChoice)
                        {
                            // 重置所有选项
                            for (int i = 0; i < viewModel.SelectedOption.Length; i++)
                            {
                                // Only the matched index becomes true. For example, optionIndex 2
                                // among four options gives false, false, true, false, and an
                                // unmatched -1 sets every entry to false.
                                viewModel.SelectedOption[i] = (i == optionIndex);
                            }
                        }
                        else
                        {
                            // 多选情况直接设置当前选择
                            viewModel.SelectedOption[optionIndex] = e.Value;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Follows the same pattern as the check box handler: it runs even after a
                        // failed lookup and notifies SelectedOption and CanProceed.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            // 通知属性更新
                            viewModel.OnPropertyChanged(nameof(viewModel.SelectedOption));
                            // 通知可以进入下一题的状态已更新
                            viewModel.OnPropertyChanged(nameof(viewModel.CanProceed));
                        });
                    }
                }
            }
        }
    }
}
