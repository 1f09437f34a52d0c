using System.Globalization;
using App6Yao;
using App6Yao.Resources.Strings;
using App6Yao.Platform;
using App6Yao.ViewModels;
using App6Yao.Views;
using Entity;
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Views;
using Xunit;
using static TheApp;

[Collection("app")]
public class AppFlowTests
{
    [Fact]
    public async Task LoginPopupRefusesAWrongPasswordAndSignsInWithTheRightOne()
    {
        await SignIn(null);
        var my = await Run(() => Task.FromResult((MyPageModel)Head.OpenTab(3).BindingContext));
        Task LogIn(string password) => Run(async () =>
        {
            my.IsloginOutCommand.Execute(null);
            await Task.Yield();
            var login = Popup<LoginPage>();
            login.FindByName<Entry>("entryUserName").Text = "demo";
            login.FindByName<Entry>("entryPassword").Text = password;
            Tap(login, "OKText");
        });
        Assert.Equal("用户登录", my.IsloginOut);
        await LogIn("wrong");
        await Until(() => LastAlert().Contains("用户名密码不正确"), "the refusal");
        Assert.Equal(3, App.user.Role);

        await LogIn("demo123");
        await Until(() => App.user.UserName == "demo" && my.UserName.EndsWith("demo"), "the signed-in user on the my page");
        Assert.Equal("设置", my.IsloginOut);
        await Until(() => my.statisticalEntity != null, "the user's statistics");
    }

    [Fact]
    public async Task SavingAReadingChecksTheFormThenListsItAndShowsTheReading()
    {
        await SignIn("demo", "demo123");
        var credits = await Run(async () => (await App.businessService.GetStatistical()).Available);
        var (form, records) = await Run(() => Task.FromResult(((SaveGuaModel)Head.OpenTab(0).BindingContext, (YaoGuaRecordModel)Head.OpenTab(1).BindingContext)));
        await Until(() => !records.IsBusy, "the records list");
        var before = records.Items.Count;
        await Run(async () =>
        {
            form.SaveNetCommand.Execute(null);
            await Task.Delay(50);
        });
        Assert.Contains("把您大名写上", LastAlert());

        await Run(async () =>
        {
            form.RequestEntity.txtName = "张三";
            form.RequestEntity.txtNL = 30;
            form.RequestEntity.inpzs = "今年换工作好吗";
            form.SelectedFirstLevelItem = form.FirstLevelItems[2];
            form.SelectedSecondLevelItem = form.SecondLevelItems[0];
            form.SaveNetCommand.Execute(null);
            await Task.Yield();
        });
        await Until(() => Head.Shell.CurrentPage is ShowPage { BindingContext: GuaView }, "the computed reading");
        await Until(() => records.Items.Count == before + 1, "the new record in the list");
        Assert.Equal("今年换工作好吗", records.Items[0].Req!.inpzs);
        Assert.Equal(Math.Max(0, credits - 1), await Run(async () => (await App.businessService.GetStatistical()).Available));
    }

    static ReqEntity Reading(string question) =>
        new() { txtName = "张三", rdoSex = "1", txtNL = 30, inpzs = question, whyarea = 3, whyareaName = "事业", Zguanzhu = "成败", IsShowConclusion = 1 };

    [Fact]
    public async Task ARecordShowsItsConclusionAndTakesRepliesMarkedReadAndLive()
    {
        await SignIn("demo", "demo123");
        var teacher = await OtherUser.SignIn("teacher", "teacher123");
        var id = await Run(async () =>
        {
            var saved = int.Parse((await App.businessService.SaveGua(Reading("合同能签成吗"))).Status!);
            await App.businessService.UpExamplsAsk(saved);
            return saved;
        });
        await teacher.Post("api/Gua/SaveReplygua", new { Guaid = id, Who = 0, IsRead = 0, TheContent = "世爻旺相" });
        Assert.Equal(1, await Run(async () => (await App.businessService.GetStatistical()).UnreadCount));

        var page = await Run(() => Head.GoTo($"GuDetailPage?ItemId={id}"));
        var detail = (GuDetailModel)page.BindingContext;
        await Until(() => detail.StrHtml?.Contains("合同能签成吗") == true && detail.IsWebViewVisible && detail.ReplyguaItems.Count == 1, "the conclusion and the teacher's reply");
        await Until(async () => (await App.businessService.GetStatistical()).UnreadCount == 0, "the reply marked read");

        await Run(async () => { detail.IsSwitchToggled = false; await Task.Yield(); });
        await Until(async () => (await App.businessService.GetGuaExample(id)).IsShowConclusion == 0 && !detail.IsWebViewVisible, "the conclusion hidden");

        Head.PromptAnswers.Enqueue("谢谢老师");
        await Run(async () => { Tap(page, "回复"); await Task.Yield(); });
        await Until(() => detail.ReplyguaItems.Any(r => r.TheContent == "谢谢老师" && r.Who == 1), "the user's reply");
        await Until(() => teacher.Received.Any(m => m[1] == "谢谢老师" && m[2] == id.ToString()), "the notice to the teacher");

        // The teacher answers from another phone; the message makes the open page reload its replies.
        await teacher.Post("api/Gua/SaveReplygua", new { Guaid = id, Who = 0, IsRead = 0, TheContent = "应期在秋" });
        await teacher.Send("2", "应期在秋", id);
        await Until(() => detail.ReplyguaItems.Any(r => r.TheContent == "应期在秋"), "the live reply");
    }

    [Fact]
    public async Task AskedReadingsListPagesAndGrowsWhenAMessageArrives()
    {
        await SignIn("teacher", "teacher123");
        var demo = await OtherUser.SignIn("demo", "demo123");
        var total = await Run(async () => (await App.businessService.GetIGetGuPageAsk(1, 1000)).Items.Count);
        for (; total < 11; total++) await demo.Ask("第" + total + "问");

        var page = await Run(() => Head.GoTo("AskGuaListPage"));
        var list = (AskGuaListModel)page.BindingContext;
        await Until(() => list.Items.Count == 10, "the first page");
        await Run(async () => { Click(page, "Button_Clicked_1"); await Task.Yield(); });
        await Until(() => list.Items.Count == total - 10, "the second page");

        var id = await demo.Ask("新的问卦");
        await demo.Send("1", "有新的问卦", id);
        await Until(() => list.Items.Count == total + 1 - 10, "the list reloaded by the message");
        await Run(async () => { Click(page, "Button_Clicked"); await Task.Yield(); });
        await Until(() => list.Items.Count == 10 && list.Items[0].id == id, "the newest reading first on page one");
    }

    [Fact]
    public async Task PayPopupOpensThePaymentLinkAndTellsTheTeacher()
    {
        await SignIn("demo", "demo123");
        var teacher = await OtherUser.SignIn("teacher", "teacher123");
        var id = await Run(async () => int.Parse((await App.businessService.SaveGua(Reading("能否升职"))).Status!));
        var page = await Run(() => Head.GoTo($"GuDetailPage?ItemId={id}"));
        await Run(async () => { Tap(page, "回复"); await Task.Yield(); });
        await Until(() => Head.Shell.Navigation.ModalStack.Count > 0, "the pay popup");
        var pay = await Run(() => Task.FromResult((PayPageViewModel)Popup<PayPage>().BindingContext));
        await Until(() => pay.TeacherPriceText?.StartsWith("66￥") == true && pay.AiPriceText?.StartsWith("6￥") == true, "the prices");
        await Run(async () =>
        {
            pay.IsAiSelected = false;
            pay.IsTeacherSelected = true;
            Tap(Popup<PayPage>(), "支付宝");
            await Task.Yield();
        });
        await Until(() => Head.Shell.Navigation.ModalStack.Count == 0, "the popup closed");
        Assert.Equal(new Uri($"{BaseUrl}api/Ailpay/PayH5?guaId={id}&TotalAmount=66"), Essentials.Opened.Last());
        await Until(() => teacher.Received.Any(m => m[0] == "2" && m[1] == "有新的问卦" && m[2] == id.ToString()), "the notice to the teacher");
    }

    [Fact]
    public async Task RegisteringRefusesAWrongCaptchaSignsInTheNewUserWhoThenChangesTheAccount()
    {
        await SignIn(null);
        var form = await Run(async () => (UseerModifyModel)(await Head.GoTo("UseerModifyPage?UserId=0")).BindingContext);
        await Until(() => form.CaptchaImage is UriImageSource, "the captcha");
        // The answer a user reads off the captcha picture ("a + b = ?").
        int Sum()
        {
            var picture = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(((UriImageSource)form.CaptchaImage!).Uri.OriginalString.Split(',')[1]));
            var terms = System.Text.RegularExpressions.Regex.Matches(picture, @"(\d+) \+ (\d+)")[0].Groups;
            return int.Parse(terms[1].Value) + int.Parse(terms[2].Value);
        }
        var name = "u" + Guid.NewGuid().ToString("N")[..8];
        await Run(async () =>
        {
            (form.UserName, form.Password, form.ConfirmPassword) = (name, "pw123456", "pw123456");
            form.UserAnswer = (Sum() + 1).ToString();
            form.SaveUseriInfCommand.Execute(null);
            await Task.Yield();
        });
        await Until(() => LastAlert().Contains("验证码不正确") && form.UserAnswer == "", "the refusal and a new captcha");
        await Run(async () =>
        {
            form.UserAnswer = Sum().ToString();
            form.SaveUseriInfCommand.Execute(null);
            await Task.Yield();
        });
        await Until(() => App.user.UserName == name && App.user.Role == 2, "the new user signed in");

        // The same user changes the account from the my page.
        form = await Run(async () =>
        {
            ((MyPageModel)Head.OpenTab(3).BindingContext).UseerModifyCommand.Execute(null);
            await Task.Yield();
            return (UseerModifyModel)Head.Appear(Head.Shell.CurrentPage).BindingContext;
        });
        Assert.Equal((name, App.user.id), (form.UserName, form.UserId));
        await Until(() => form.CaptchaImage is UriImageSource, "the captcha");
        await Run(async () =>
        {
            (form.Nickname, form.UserAnswer) = ("小王", Sum().ToString());
            form.SaveUseriInfCommand.Execute(null);
            await Task.Yield();
        });
        await Until(() => LastAlert().Contains("保存 ✓"), "the details saved");
        await Run(async () =>
        {
            (form.Password, form.ConfirmPassword) = ("new78901", "new78901");
            form.SaveUserPasswordCommand.Execute(null);
            await Task.Yield();
        });
        await Until(() => Preferences.Default.Get("Password", "") == "new78901", "the new password kept");
        await SignIn(name, "new78901");
        Assert.Equal("小王", App.user.Nickname);
    }

    [Fact]
    public async Task AQuizIsAnsweredGradedListedAndDeleted()
    {
        await SignIn("demo", "demo123");
        var study = await Run(() => Task.FromResult(Head.OpenTab(2)));
        await Run(async () => { study.FindByName<Button>("Button1").SendClicked(); await Task.Yield(); });
        await Until(() => Head.Shell.CurrentPage is QuizPage { BindingContext: QuizViewModel }, "the quiz");
        var page = Head.Shell.CurrentPage;
        var quiz = (QuizViewModel)page.BindingContext;
        var answers = new Dictionary<string, string[]> { ["乾卦的卦象是？"] = new[] { "天" }, ["下列哪些是阳卦？"] = new[] { "震", "坎" }, ["生我者为？"] = new[] { "兄弟" } };
        await Run(async () =>
        {
            for (var i = 0; i < quiz.TotalQuestions; i++)
            {
                foreach (var option in answers[quiz.CurrentQuestion.Content!])
                {
                    var text = $"{quiz.CurrentQuestion.Options.First(o => o.Content == option).OptionKey}. {option}";
                    if (quiz.IsSingleChoice) page.GetVisualTreeDescendants().OfType<RadioButton>().First(r => r.Content?.ToString() == text).IsChecked = true;
                    else page.GetVisualTreeDescendants().OfType<LabeledCheckBox>().First(c => c.Text == text).IsChecked = true;
                }
                await Task.Yield();
                if (i < quiz.TotalQuestions - 1) quiz.NextCommand.Execute(null);
            }
            quiz.PreviousCommand.Execute(null);
            Assert.Equal(new[] { true, false, true, false }, quiz.MultiSelected);
            quiz.NextCommand.Execute(null);
            quiz.SubmitQuizCommand.Execute(null);
        });
        await Until(() => Head.Shell.CurrentPage is QuizResultPage { BindingContext: QuizResultModel }, "the result");
        var result = (QuizResultModel)Head.Shell.CurrentPage.BindingContext;
        Assert.Equal(2, result.quizResult.CorrectCount);
        Assert.Contains(result.QuestionResults, q => q.SelectedOptionsTxT == "A: 兄弟" && q.CorrectOptionsTxT == "B: 父母");

        var mine = await Run(async () => (QuizMyModel)(await Head.GoTo("QuizMyPage")).BindingContext);
        await Until(() => mine.QuizSessions.Any(s => s.SessionId == result.quizResult.SessionId), "the quiz in my list");
        var count = mine.QuizSessions.Count;
        await Run(async () => { mine.DeleteCommand.Execute(mine.QuizSessions.First(s => s.SessionId == result.quizResult.SessionId)); await Task.Yield(); });
        await Until(() => mine.QuizSessions.Count == count - 1, "the quiz deleted");
    }

    [Fact]
    public async Task MyPageFindsTheNewerVersionDownloadsItTakesFeedbackAndShowsThePrivacyPolicy()
    {
        await SignIn("demo", "demo123");
        var my = await Run(async () =>
        {
            var model = (MyPageModel)Head.Appear(new MyPage()).BindingContext;
            await model.InitTasks;
            return model;
        });
        Assert.True(my.IsUpapp);
        Assert.NotNull(my.statisticalEntity);
        await Run(async () => { my.GoUpAppCommand.Execute(null); await Task.Delay(200); Tap(Popup<UpApp>(), "更新"); });
        await Until(() => !Head.Shell.Navigation.ModalStack.Any(p => ((ContentPage)p).Content is UpApp), "the update popup closed");
        Assert.True(new FileInfo(Path.Combine(FileSystem.CacheDirectory, AppInfo.PackageName + ".apk")).Length > 0);

        var sent = await Run(async () =>
        {
            var feedback = new FeedbackPage();
            var closed = Head.Shell.ShowPopupAsync(feedback);
            await Task.Yield();
            feedback.FindByName<Editor>("FeedbackEditor").Text = "希望加上农历";
            Tap(feedback, "OKText");
            return await closed;
        });
        Assert.Equal(true, sent);

        await Run(async () => { my.YszcCommand.Execute(null); await Task.Yield(); });
        Assert.Contains("不提供给第三方", Popup<ShowHtmlPage>().FindByName<Label>("HtmlLabel").Text);
    }

    [Fact]
    public async Task StudyListsBooksAndMoreBooksOpensChaptersAndReadsOne()
    {
        await SignIn(null);
        var study = await Run(() => Task.FromResult(Head.OpenTab(2)));
        await Until(() => ((StudyModel)study.BindingContext).Books.Count == 2, "the study books");
        await Run(async () => { Click(study, "ImageButton_Clicked"); await Task.Yield(); });
        await Until(() => Head.Shell.CurrentPage is MoreBooksPage, "more books");
        var more = await Run(() => Task.FromResult(Head.Appear(Head.Shell.CurrentPage)));
        await Until(() => ((MoreBooksModel)more.BindingContext).Books.Count == 2, "all books");
        await Run(async () => { more.GetVisualTreeDescendants().OfType<CollectionView>().First().SelectedItem = ((MoreBooksModel)more.BindingContext).Books[0]; await Task.Yield(); });
        await Until(() => Head.Shell.CurrentPage is ChaptersPage c && c.FindByName<CollectionView>("ChaptersView").ItemsSource is IEnumerable<ChapterEntity> { } list && list.Count() == 2, "the chapters of the first book");
        await Run(async () =>
        {
            var chapters = Head.Shell.CurrentPage.FindByName<CollectionView>("ChaptersView");
            chapters.SelectedItem = ((IEnumerable<ChapterEntity>)chapters.ItemsSource).First();
            await Task.Yield();
        });
        await Until(() => Head.Shell.CurrentPage is ReadingPage { BindingContext: ReadingViewModel { Title: "乾卦" } }, "the chapter");
        Assert.Equal("<p>乾：元亨利贞。</p>", ((ReadingViewModel)Head.Shell.CurrentPage.BindingContext).BookContent.Content);
    }

    [Fact]
    public async Task SettingsSavesTheLanguageTheNextStartShowsAndSignsOut()
    {
        await SignIn("demo", "demo123");
        var settings = await Run(async () =>
        {
            ((MyPageModel)Head.OpenTab(3).BindingContext).GotoSetCommand.Execute(null);
            await Task.Yield();
            return Head.Appear(Head.Shell.CurrentPage);
        });
        Assert.IsType<SettingsPage>(settings);
        await Until(() => settings.FindByName<Picker>("PickerLanguage").ItemsSource != null, "the languages");
        await Run(async () =>
        {
            var picker = settings.FindByName<Picker>("PickerLanguage");
            picker.SelectedItem = picker.ItemsSource.Cast<SettingsPage.LanguageItem>().First(l => l.Name == "en-US");
            await Task.Yield();
        });
        Assert.Equal("en-US", Preferences.Default.Get("languageCode", ""));
        var (culture, ui, current) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, Application.Current);
        try
        {
            Assert.Equal("Settings", await Run(() => { _ = new App(); return Task.FromResult(AppResources.设置); }));
        }
        finally
        {
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, Application.Current, AppResources.Culture) = (culture, ui, current, null);
        }

        await Run(async () => { ((SettingsModel)settings.BindingContext).IsloginOutCommand.Execute(null); await Task.Delay(100); });
        Assert.Equal(3, App.user.Role);
        Assert.Null(StatisticalEntity.Token);
        Assert.False(Preferences.Default.ContainsKey("UserName"));
    }
}
