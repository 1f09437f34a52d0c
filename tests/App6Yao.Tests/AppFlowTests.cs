/*
 * Drives the app as a user would, through its real pages and view models hosted by the platform
 * head. Each test signs in or out with SignIn, opens tabs with Head.OpenTab or routes with
 * Head.GoTo, and taps, types or selects on the UI thread inside Run. The outcome is checked by
 * handing a condition and a description to Until. The conditions look at the page's view model,
 * the alerts the head recorded (LastAlert), the popups on the modal stack and the back end as read
 * through App.businessService. A second client from OtherUser posts, asks and sends chat messages,
 * so replies and notices arrive from outside.
 */
using System.Globalization;
using App6Yao;
using App6Yao.Resources.Strings;
using App6Yao.Platform;
using App6Yao.ViewModels;
using App6Yao.Views;
using Entity;
using Entity.ApiResult;
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Views;
using Xunit;
using static TheApp;

/// <summary>
/// xUnit runs the tests of the "app" collection one after another. These tests need that, since all
/// of them work on the same static Head window, App state, preferences and secure storage.
/// </summary>
[Collection("app")]
public class AppFlowTests
{
    [Fact]
    public async Task LoginPopupRefusesAWrongPasswordAndSignsInWithTheRightOne()
    {
        // Starts as the guest. Role 3, checked after the refused password, is also the role the
        // settings test expects once the user has signed out.
        await SignIn(null);
        var tab = await Run(() => Task.FromResult(Head.OpenTab(3)));
        var my = (MyPageModel)tab.BindingContext;
        // Task.Yield posts the rest of this work behind what the command has queued on the UI
        // thread, so the login popup is on the modal stack before Popup<LoginPage>() looks for it.
        Task LogIn(string password) => Run(async () =>
        {
            my.IsloginOutCommand.Execute(null);
            await Task.Yield();
            var login = Popup<LoginPage>();
            login.FindByName<Entry>("entryUserName").Text = "demo";
            login.FindByName<Entry>("entryPassword").Text = password;
            Tap(login, "确定");
        });
        // The my page's button reads 用户登录 for the guest and 设置 once signed in, as checked after
        // the right password.
        Assert.Equal("用户登录", my.IsloginOut);
        await LogIn("wrong");
        await Until(() => LastAlert().Contains("用户名密码不正确"), "the refusal");
        Assert.Equal(3, App.user.Role);

        await LogIn("demo123");
        // A popup is shown as a modal ContentPage whose Content is the popup, so once no such page
        // is on the modal stack, the popup has closed.
        await Until(() => !Head.Shell.Navigation.ModalStack.Any(p => p is ContentPage { Content: LoginPage }), "the popup closed");
        // The my page may be shown over the shell as a modal page or be the shell's current page.
        // Wherever it is, that page and the tab opened earlier must both show the demo account
        // line.
        await Until(() => (Head.Shell.Navigation.ModalStack.LastOrDefault() ?? Head.Shell.CurrentPage) is MyPage shown
            && Shows(shown).StartsWith("账号demo 卦例:") && Shows(tab).StartsWith("账号demo 卦例:"), "the signed-in user on the my page");
        Assert.Equal("设置", my.IsloginOut);
        // The password is kept only in secure storage, which the head backs with its own file, and
        // not among the plain preferences.
        Assert.False(Preferences.Default.ContainsKey("Password"));
        Assert.Equal("demo123", await SecureStorage.Default.GetAsync("Password"));
    }

    [Fact]
    public async Task ReadingsFromTheFormAreStoredAsEnteredAskedWhileCreditsLastListedAndOpened()
    {
        // A fresh user, so the credit and statistics counts below start from a new account.
        var name = await OtherUser.Register();
        await SignIn(null);
        // The guest taps 保存 on an empty form, and the expected answer is the alert asking for a
        // name.
        await Run(async () => { Tap(Head.OpenTab(0), "保存"); await Task.Yield(); });
        await Until(() => LastAlert().Contains("把您大名写上"), "the missing name told");

        // Two readings in a row, 男 left checked; the first with an item, the second with none.
        // The first is tapped once by the guest, which saves nothing, and again once signed in.
        Task Fill(string question, bool withItem) => Run(async () =>
        {
            var form = Head.OpenTab(0);
            Type(form, "称呼", "张三");
            Type(form, "年龄", "30");
            Type(form, "把要占的事写上", question);
            // The form has at least three pickers. Index 2 of the second is chosen on every fill,
            // and index 0 of the third only with an item: that gives whyarea1 1 and whyareaName1
            // 面试 below, against 0 and null without it.
            var pickers = form.GetVisualTreeDescendants().OfType<Picker>().ToList();
            pickers[1].SelectedIndex = 2;
            if (withItem) pickers[2].SelectedIndex = 0;
            Tap(form, "保存");
            await Task.Yield();
        });
        async Task<GuaExample> Save(string question, bool withItem)
        {
            await Fill(question, withItem);
            // A signed-in save computes the reading and shows it on a ShowPage whose ItemId is the
            // stored id. Popping it returns to the form for the next fill.
            await Until(() => Head.Shell.CurrentPage is ShowPage { BindingContext: GuaView }, "the computed reading");
            var id = ((ShowPage)Head.Shell.CurrentPage).ItemId;
            await Run(() => Head.Shell.Navigation.PopAsync());
            return await Run(() => App.businessService.GetGuaExample(id));
        }
        await Fill("今年换工作好吗", true);
        await SignIn(name, "pw123456");
        var first = await Save("今年换工作好吗", true);
        var second = await Save("合同能签成吗", false);
        // Both keep 男 as rdoSex "1". The first is asked (IsAsk 1) and the second is not, and
        // afterwards no credit remains (Available 0).
        Assert.Equal(("1", 1, "面试", 1), (first.Req!.rdoSex, first.Req.whyarea1, first.Req.whyareaName1, first.IsAsk));
        Assert.Equal(("1", 0, null, 0), (second.Req!.rdoSex, second.Req.whyarea1, second.Req.whyareaName1, second.IsAsk));
        Assert.Equal(0, (await Run(() => App.businessService.GetStatistical())).Available);

        var my = await Run(() => Task.FromResult(Head.OpenTab(3)));
        // The my page is expected to count the two readings, one of them asked, with none unread
        // and no credits left.
        await Until(() => Shows(my).Contains("卦例: 2 问卦: 1 未读: 0 可用: 0"), "the statistics now");

        var records = await Run(() => Task.FromResult(Head.OpenTab(1)));
        var list = records.FindByName<CollectionView>("ItemsListView");
        // The newest reading comes first: the second save, not asked, then the first, marked 已问.
        await Until(() => Rows(list).Select(Shows).ToList() is [var a, var b]
            && a.Contains("合同能签成吗") && !a.Contains("已问") && b.Contains("今年换工作好吗") && b.Contains("已问"), "the two readings listed");
        // Selecting the second row opens the first reading's detail, where the user replies as Who
        // 1.
        await Run(async () => { Select(Rows(list)[1]); await Task.Yield(); });
        await Until(() => Head.Shell.CurrentPage is GuDetailPage { ItemId: var id } && id == first.id, "the first reading's detail");
        await Reply(first.id, "谢谢老师", 1);
        await Run(() => Head.Shell.Navigation.PopAsync());

        // Eleven readings: a pull at the top of the list reloads it, it pages on, and a pull goes back.
        var phone = await OtherUser.SignIn(name, "pw123456");
        // Nine more saves from a second client of the same user make eleven readings. With ten
        // rows a page, the second page then holds one.
        for (var i = 0; i < 9; i++) await phone.Post("api/Gua/Save", new { txtName = "李四", txtNL = 40, inpzs = "第" + i + "问", whyarea = 1, rdoSex = "1" });
        // A scroll with a negative delta at offset 0 stands for a pull at the top of the list.
        void Pull() => list.SendScrolled(new ItemsViewScrolledEventArgs { VerticalDelta = -20, VerticalOffset = 0 });
        await Run(async () => { Pull(); await Task.Yield(); });
        await Until(() => Rows(list).Count == 10, "the first page");
        // On the records page, Button_Clicked_1 moves on to the second page.
        await Run(async () => { Click(records, "Button_Clicked_1"); await Task.Yield(); });
        await Until(() => Rows(list).Count == 1, "the second page");
        await Run(async () => { Pull(); await Task.Yield(); });
        await Until(() => Rows(list).Count == 10, "the first page again");
    }

    /// <summary>
    /// A reading with IsShowConclusion 1, so its detail page starts with the conclusion shown.
    /// </summary>
    static ReqEntity Reading(string question) =>
        new() { txtName = "张三", rdoSex = "1", txtNL = 30, inpzs = question, whyarea = 3, whyareaName = "事业", Zguanzhu = "成败", IsShowConclusion = 1 };

    [Fact]
    public async Task ARecordShowsItsConclusionAndTakesRepliesMarkedReadAndLive()
    {
        await SignIn("demo", "demo123");
        var teacher = await OtherUser.SignIn("teacher", "teacher123");
        // The tip for this pair is expected to be the two names joined by a middle dot.
        Assert.Equal("妻财·官鬼", await Run(() => App.businessService.Getqingshen6Tip("妻财", "官鬼")));
        var id = await Run(async () =>
        {
            // SaveGua returns the new reading's id in Status, and UpExamplsAsk then marks that
            // reading as asked.
            var saved = int.Parse((await App.businessService.SaveGua(Reading("合同能签成吗"))).Status!);
            await App.businessService.UpExamplsAsk(saved);
            return saved;
        });
        // The teacher's reply is saved as Who 0 and unread, which raises the user's unread count
        // to 1.
        await teacher.Post("api/Gua/SaveReplygua", new { Guaid = id, Who = 0, IsRead = 0, TheContent = "世爻旺相" });
        Assert.Equal(1, await Run(async () => (await App.businessService.GetStatistical()).UnreadCount));

        var page = await Run(() => Head.GoTo($"GuDetailPage?ItemId={id}"));
        var detail = (GuDetailModel)page.BindingContext;
        // Opening the detail must load the conclusion text, show it and list the one reply. Doing
        // so also marks the reply read, so the unread count drops back to 0.
        await Until(() => detail.StrHtml?.Contains("合同能签成吗") == true && detail.IsWebViewVisible && detail.ReplyguaItems.Count == 1, "the conclusion and the teacher's reply");
        Assert.DoesNotContain("[]", detail.StrHtml); // the conclusion was asked in the device's language
        await Until(async () => (await App.businessService.GetStatistical()).UnreadCount == 0, "the reply marked read");

        // Turning the switch off stores IsShowConclusion 0 and hides the conclusion.
        await Run(async () => { page.GetVisualTreeDescendants().OfType<Switch>().First().IsToggled = false; await Task.Yield(); });
        await Until(async () => (await App.businessService.GetGuaExample(id)).IsShowConclusion == 0 && !detail.IsWebViewVisible, "the conclusion hidden");
        // A pull refresh reloads the reading. The switch must stay off and the stored value stay
        // 0, so the refresh does not turn the conclusion back on.
        await Run(async () => { page.GetVisualTreeDescendants().OfType<RefreshView>().First().IsRefreshing = true; await Task.Yield(); });
        await Until(() => !detail.IsRefreshing, "the pull refreshed");
        Assert.False(detail.IsSwitchToggled);
        Assert.Equal(0, (await Run(() => App.businessService.GetGuaExample(id))).IsShowConclusion);

        // The head's prompt handler dequeues this as the text typed into the reply prompt.
        Head.PromptAnswers.Enqueue("谢谢老师");
        await Run(async () => { Tap(page, "回复"); await Task.Yield(); });
        await Until(() => detail.ReplyguaItems.Any(r => r.TheContent == "谢谢老师" && r.Who == 1), "the user's reply");
        // The teacher's client must receive a message whose second and third fields are the reply
        // text and the reading's id.
        await Until(() => teacher.Received.Any(m => m[1] == "谢谢老师" && m[2] == id.ToString()), "the notice to the teacher");

        // The teacher answers from another phone; the message makes the open page reload its replies.
        await teacher.Post("api/Gua/SaveReplygua", new { Guaid = id, Who = 0, IsRead = 0, TheContent = "应期在秋" });
        // Sent over chat after the reply is saved. The open page must list the reply with no tap.
        await teacher.Send("2", "应期在秋", id);
        await Until(() => detail.ReplyguaItems.Any(r => r.TheContent == "应期在秋"), "the live reply");

        // A message on another reading leaves this page's replies as they are.
        var listedAtOther = new TaskCompletionSource<int>();
        // The handler notes how many replies the page lists when the message for the other reading
        // arrives. A nonzero count shows the list was not cleared. The ten-second wait throws a
        // timeout if that message never comes.
        Action<int> seen = gua => { if (gua == id + 1000) listedAtOther.TrySetResult(detail.ReplyguaItems.Count); };
        App.ChangeReplygua += seen;
        await teacher.Send("2", "另一卦", id + 1000);
        Assert.NotEqual(0, await listedAtOther.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        // Removed so the handler does not outlive this test on the static event.
        App.ChangeReplygua -= seen;
    }

    [Fact]
    public async Task AskedReadingsListPagesAndGrowsWhenAMessageArrives()
    {
        // Opened before a sign-in has set a token, the page shows an empty list at once.
        await SignIn(null);
        // The ten-second bound makes the test fail with a timeout, rather than hang, if opening
        // the page does not complete.
        var early = await Run(() => Head.GoTo("AskGuaListPage")).WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Empty(((AskGuaListModel)early.BindingContext).Items);

        await SignIn("teacher", "teacher123");
        var demo = await OtherUser.SignIn("demo", "demo123");
        // Counts the asked readings already on the back end, using one page of 1000, then asks
        // more until there are at least eleven. With ten a page, 11 leaves 1 row for the second
        // page, and 14 would leave 4.
        var total = await Run(async () => (await App.businessService.GetGuPageAsk(1, 1000)).Items.Count);
        for (; total < 11; total++) await demo.Ask("第" + total + "问");

        var page = await Run(() => Head.GoTo("AskGuaListPage"));
        var list = (AskGuaListModel)page.BindingContext;
        await Until(() => list.Items.Count == 10, "the first page");
        await Run(async () => { Click(page, "Button_Clicked_1"); await Task.Yield(); });
        await Until(() => list.Items.Count == total - 10, "the second page");

        // A new ask and its chat message reload the page the list is on, which grows by one.
        // Button_Clicked then goes back to the first page, led by the newest reading.
        var id = await demo.Ask("新的问卦");
        await demo.Send("1", "有新的问卦", id);
        await Until(() => list.Items.Count == total + 1 - 10, "the list reloaded by the message");
        await Run(async () => { Click(page, "Button_Clicked"); await Task.Yield(); });
        await Until(() => list.Items.Count == 10 && list.Items[0].id == id, "the newest reading first on page one");

        var rows = await Run(() => Task.FromResult(Rows(page.FindByName<CollectionView>("ItemsListView"))));
        Assert.Contains("新的问卦", Shows(rows[0]));
        await Run(async () => { Select(rows[0]); await Task.Yield(); });
        await Until(() => Head.Shell.CurrentPage is GuDetailPage { ItemId: var shown } && shown == id, "the asked reading to answer");
        // The teacher is signed in here, so the reply is saved as Who 0.
        await Reply(id, "用神旺相", 0);
    }

    /// <summary>Answers through 回复 on the reading's page that the app opened: the reply is saved as who wrote it and listed.</summary>
    static async Task Reply(int id, string text, int who)
    {
        // Acts on whatever page the shell shows, so the caller must already have opened the
        // reading's detail.
        var page = await Run(() => Task.FromResult(Head.Shell.CurrentPage));
        Head.PromptAnswers.Enqueue(text);
        await Run(async () => { Tap(page, "回复"); await Task.Yield(); });
        // The page's first CollectionView is taken as the reply list. The reply must show there
        // and also be stored on the back end with the expected Who.
        await Until(() => Rows(page.GetVisualTreeDescendants().OfType<CollectionView>().First()).Select(Shows).Contains(text), "the reply listed");
        Assert.Contains(await Run(() => App.businessService.GetReplygua(id.ToString())), r => r.TheContent == text && r.Who == who);
    }

    [Fact]
    public async Task PayPopupOpensThePaymentLinkAndTellsTheTeacher()
    {
        await SignIn("demo", "demo123");
        var teacher = await OtherUser.SignIn("teacher", "teacher123");
        // The reading is saved but not asked, so tapping 回复 on it brings up the pay popup rather
        // than a prompt.
        var id = await Run(async () => int.Parse((await App.businessService.SaveGua(Reading("能否升职"))).Status!));
        var page = await Run(() => Head.GoTo($"GuDetailPage?ItemId={id}"));
        await Run(async () => { Tap(page, "回复"); await Task.Yield(); });
        await Until(() => Head.Shell.Navigation.ModalStack.Count > 0, "the pay popup");
        var pay = await Run(() => Task.FromResult((PayPageViewModel)Popup<PayPage>().BindingContext));
        // Prices load after the popup opens: 66￥ for a teacher and 6￥ for the AI.
        await Until(() => pay.TeacherPriceText?.StartsWith("66￥") == true && pay.AiPriceText?.StartsWith("6￥") == true, "the prices");
        await Run(async () =>
        {
            pay.IsAiSelected = false;
            pay.IsTeacherSelected = true;
            Tap(Popup<PayPage>(), "支付宝");
            await Task.Yield();
        });
        await Until(() => Head.Shell.Navigation.ModalStack.Count == 0, "the popup closed");
        // The head's launcher records each URI it opens. The last one must be this reading's pay
        // link with the teacher's price, 66.
        Assert.Equal(new Uri($"{BaseUrl}api/Ailpay/PayH5?guaId={id}&TotalAmount=66"), Essentials.Opened.Last());
        // Paying must notify the teacher of a new asked reading under this id.
        await Until(() => teacher.Received.Any(m => m[0] == "2" && m[1] == "有新的问卦" && m[2] == id.ToString()), "the notice to the teacher");
    }

    [Fact]
    public async Task RegisteringRefusesAWrongCaptchaOrPasswordSignsInTheNewUserWhoThenChangesTheAccount()
    {
        await SignIn(null);
        var page = await Run(() => Head.GoTo("UseerModifyPage?UserId=0"));
        var form = (UseerModifyModel)page.BindingContext;
        // The captcha arrives after the page opens, and its image source is a data URI.
        await Until(() => form.CaptchaImage is UriImageSource, "the captcha");
        // The answer a user reads off the captcha picture ("a + b = ?").
        int Sum()
        {
            // The URI's text after the comma is base64 of text holding "a + b". The first match is
            // summed, so "3 + 4" gives 7.
            var picture = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(((UriImageSource)form.CaptchaImage!).Uri.OriginalString.Split(',')[1]));
            var terms = System.Text.RegularExpressions.Regex.Matches(picture, @"(\d+) \+ (\d+)")[0].Groups;
            return int.Parse(terms[1].Value) + int.Parse(terms[2].Value);
        }
        // A new eight-character name on each run, so registration does not meet a name left from
        // an earlier run.
        var name = "u" + Guid.NewGuid().ToString("N")[..8];
        Task Submit(string confirm, int answer) => Run(async () =>
        {
            Type(page, "再输入密码", confirm);
            Type(page, "请输入计算结果", answer.ToString());
            // The submit button is taken as the last button with the text 确定.
            page.GetVisualTreeDescendants().OfType<Button>().Last(b => b.Text == "确定").SendClicked();
            await Task.Yield();
        });
        await Run(async () =>
        {
            // The first Entry on the page is the user name field.
            page.GetVisualTreeDescendants().OfType<Entry>().First().Text = name;
            Type(page, "输入密码", "pw123456");
            await Task.Yield();
        });
        // A wrong answer (the sum plus one) is refused and clears the typed answer. The captcha
        // kept below lets the next step check that a refused password brings a new one.
        await Submit("pw123456", Sum() + 1);
        await Until(() => LastAlert().Contains("验证码不正确") && form.UserAnswer == "", "the refusal and a new captcha");
        var captcha = form.CaptchaImage;
        await Submit("pw12345", Sum());
        await Until(() => LastAlert().Contains("密码 ≠ 确定密码") && form.CaptchaImage != captcha, "the passwords refused and a new captcha");
        // Matching passwords and the right sum register the user and sign them in with role 2.
        await Submit("pw123456", Sum());
        await Until(() => App.user.UserName == name && App.user.Role == 2, "the new user signed in");
        var my = await Run(() => Task.FromResult(Head.OpenTab(3)));
        await Until(() => Shows(my).StartsWith("账号" + name), "the new user on the my page");

        // The same user changes the account from the my page.
        form = await Run(async () =>
        {
            // On the my page, 账号设置 opens the same form for the signed-in user, filled with their
            // name and id.
            Tap(Head.OpenTab(3), "账号设置");
            await Task.Yield();
            return (UseerModifyModel)Head.Shell.CurrentPage.BindingContext;
        });
        Assert.Equal((name, App.user.id), (form.UserName, form.UserId));
        await Until(() => form.CaptchaImage is UriImageSource, "the captcha");
        await Run(async () =>
        {
            (form.Nickname, form.UserAnswer) = ("小王", Sum().ToString());
            form.SaveUserInfCommand.Execute(null);
            await Task.Yield();
        });
        await Until(() => LastAlert().Contains("保存 ✓"), "the details saved");
        await Run(async () =>
        {
            (form.Password, form.ConfirmPassword) = ("new78901", "new78901");
            form.SaveUserPasswordCommand.Execute(null);
            await Task.Yield();
        });
        // The new password must end up in secure storage. Signing in with it then shows the
        // nickname saved before.
        await Until(async () => await SecureStorage.Default.GetAsync("Password") == "new78901", "the new password kept");
        await SignIn(name, "new78901");
        Assert.Equal("小王", App.user.Nickname);
    }

    /// <summary>Signs in and starts a quiz from the study tab.</summary>
    static async Task<Page> StartQuiz()
    {
        await SignIn("demo", "demo123");
        var study = await Run(() => Task.FromResult(Head.OpenTab(2)));
        // Button1 on the study tab starts a quiz, which opens on a QuizPage.
        await Run(async () => { study.FindByName<Button>("Button1").SendClicked(); await Task.Yield(); });
        await Until(() => Head.Shell.CurrentPage is QuizPage { BindingContext: QuizViewModel }, "the quiz");
        return Head.Shell.CurrentPage;
    }

    [Fact]
    public async Task AQuizIsAnsweredGradedListedAndDeleted()
    {
        var page = await StartQuiz();
        var quiz = (QuizViewModel)page.BindingContext;
        // Each answer is keyed by its question text, so the order the questions come in does not
        // matter. The third answer is the wrong one, which gives 2/3 below.
        var answers = new Dictionary<string, string[]> { ["乾卦的卦象是？"] = new[] { "天" }, ["下列哪些是阳卦？"] = new[] { "震", "坎" }, ["生我者为？"] = new[] { "兄弟" } };
        await Run(async () =>
        {
            for (var i = 0; i < quiz.TotalQuestions; i++)
            {
                foreach (var option in answers[quiz.CurrentQuestion.Content!])
                {
                    // Options show as key, dot and text: key A with text 天 would read "A. 天".
                    var text = $"{quiz.CurrentQuestion.Options.First(o => o.Content == option).OptionKey}. {option}";
                    if (quiz.IsSingleChoice) page.GetVisualTreeDescendants().OfType<RadioButton>().First(r => r.Content?.ToString() == text).IsChecked = true;
                    else page.GetVisualTreeDescendants().OfType<LabeledCheckBox>().First(c => c.Text == text).IsChecked = true;
                }
                await Task.Yield();
                // Next is run on every question but the last, so the loop ends on the final
                // question.
                if (i < quiz.TotalQuestions - 1) quiz.NextCommand.Execute(null);
            }
            // Going back one question must show its choices kept: two of its four options checked.
            quiz.PreviousCommand.Execute(null);
            Assert.Equal(new[] { true, false, true, false }, quiz.MultiSelected);
            quiz.NextCommand.Execute(null);
            // Tapped twice. After a short wait, only one result page may be on the navigation
            // stack.
            Tap(page, "提交考试");
            Tap(page, "提交考试");
        });
        await Until(() => Head.Shell.CurrentPage is QuizResultPage { BindingContext: QuizResultModel }, "the result");
        await Task.Delay(300);
        Assert.Single(Head.Shell.Navigation.NavigationStack.OfType<QuizResultPage>());
        var resultPage = Head.Shell.CurrentPage;
        var result = (QuizResultModel)resultPage.BindingContext;
        // Two of three right. The wrong one lists the chosen 兄弟 against the correct 父母.
        Assert.Equal("得分: 2/3", Shows(resultPage));
        Assert.Contains(result.QuestionResults, q => q.SelectedOptionsTxT == "A: 兄弟" && q.CorrectOptionsTxT == "B: 父母");

        // My quizzes list this one and another: this one opens its result, the other is deleted.
        var other = (await Run(() => App.businessService.StartNewQuiz()))!.SessionId;
        var list = (await Run(() => Head.GoTo("QuizMyPage"))).GetVisualTreeDescendants().OfType<CollectionView>().First();
        View? Row(string session) => Rows(list).FirstOrDefault(r => ((QuizSessionEntity)r.BindingContext).SessionId == session);
        // The answered session's row ends with its score, and the other session's row must be
        // there too.
        await Until(() => Row(result.quizResult.SessionId) is { } answered && Shows(answered).EndsWith(" 2/3") && Row(other) != null, "the two quizzes");
        await Run(async () => { Select(Row(result.quizResult.SessionId)!); await Task.Yield(); });
        await Until(() => Head.Shell.CurrentPage is QuizResultPage shown && shown != resultPage && Shows(shown) == "得分: 2/3", "its result");
        await Run(() => Head.Shell.Navigation.PopAsync());
        await Until(() => Row(other) != null, "my quizzes again");
        // 删除 inside the other session's row deletes that session and leaves the answered one.
        await Run(async () => { Tap(Row(other)!, "删除"); await Task.Yield(); });
        await Until(() => Row(other) == null && Row(result.quizResult.SessionId) != null, "the other quiz deleted");
    }

    [Fact]
    public async Task LeavingAnUnfinishedQuizDeletesItAndReturnsToTheStudyTab()
    {
        var session = ((QuizViewModel)(await StartQuiz()).BindingContext)._session.SessionId;
        // The head answers any alert that has an accept button with accept, so the leave
        // confirmation is accepted.
        await Run(async () => { Head.Shell.SendBackButtonPressed(); await Task.Yield(); });
        // The test must end on the study tab with only its root page, and with the unfinished
        // session gone from the back end.
        await Until(() => Head.Shell.CurrentItem.CurrentItem is { Stack.Count: 1 } tab && tab == Head.Shell.Items[0].Items[2], "the study tab");
        Assert.Contains("你确定要退出当前页面吗", LastAlert());
        Assert.DoesNotContain(await Run(() => App.businessService.GetQuizSessions()), s => s.SessionId == session);
    }

    [Fact]
    public async Task TheFirstStartAsksForConsentAndTheNextGoesStraightToTheShell()
    {
        await SignIn(null);
        await Run(async () =>
        {
            var current = Application.Current;
            try
            {
                // A new App with no activation state. The first start shows the consent page, and
                // 同意 replaces it with the shell on the same window.
                var window = (Window)((IApplication)new App()).CreateWindow(null);
                Tap(Assert.IsType<PrivacyPolicyPage>(window.Page), "同意");
                Assert.IsType<AppShell>(window.Page);
                // A second new App finds the consent stored and opens the shell at once.
                Assert.IsType<AppShell>(((Window)((IApplication)new App()).CreateWindow(null)).Page);
            }
            finally
            {
                // Restored so the app the head started is still Application.Current for the tests
                // that follow.
                Application.Current = current;
            }
            await Task.Yield();
        });
    }

    [Fact]
    public async Task MyPageFindsTheNewerVersionDownloadsItTakesFeedbackAndShowsThePrivacyPolicy()
    {
        await SignIn("demo", "demo123");
        var (page, my) = await Run(async () =>
        {
            // A new MyPage shown through the head. InitTasks is awaited so the version check and
            // statistics are loaded before the asserts.
            var page = Head.Appear(new MyPage());
            var model = (MyPageModel)page.BindingContext;
            await model.InitTasks;
            return (page, model);
        });
        // The head reports version 1.0.0, so IsUpapp true means the back end offers a newer one.
        Assert.True(my.IsUpapp);
        Assert.NotNull(my.statisticalEntity);
        // Opens the update popup, taps its 更新 (and then 取消 to cancel), and gives what the popup closed with.
        async Task<object?> Update(bool cancel)
        {
            await Run(async () => { Tap(page, "更新"); await Task.Yield(); });
            await Until(PopupOpen<UpApp>, "the update popup");
            object? closedWith = null;
            await Run(async () =>
            {
                var popup = Popup<UpApp>();
                // The handler is attached before the taps, so the result the popup closes with is
                // caught: false when 取消 closes it, true after a finished download.
                popup.Closed += (_, e) => closedWith = e.Result;
                Tap(popup, "更新");
                if (cancel) Tap(popup, "取消");
                await Task.Yield();
            });
            // Closed is raised only after the popup's modal page has been removed, so the test
            // waits for both.
            await Until(() => closedWith != null && !Head.Shell.Navigation.ModalStack.Any(p => ((ContentPage)p).Content is UpApp), "the update popup closed");
            return closedWith;
        }
        Assert.Equal(false, await Update(cancel: true));
        Assert.Equal(true, await Update(cancel: false));
        // The update package is downloaded into the cache folder, named after the app's package
        // name with the .apk extension, and must not be empty.
        Assert.True(new FileInfo(Path.Combine(FileSystem.CacheDirectory, AppInfo.PackageName + ".apk")).Length > 0);

        object? sent = null;
        await Run(async () => { Tap(page, "反馈"); await Task.Yield(); });
        await Until(PopupOpen<FeedbackPage>, "the feedback popup");
        await Run(async () =>
        {
            var feedback = Popup<FeedbackPage>();
            feedback.Closed += (_, e) => sent = e.Result;
            feedback.FindByName<Editor>("FeedbackEditor").Text = "希望加上农历";
            Tap(feedback, "确定");
            await Task.Yield();
        });
        // The feedback popup closes with true once the text is sent.
        await Until(() => sent is true, "the feedback sent");

        await Run(async () => { Tap(page, "隐私政策"); await Task.Yield(); });
        await Until(PopupOpen<ShowHtmlPage>, "the privacy policy");
        // The privacy text in the popup's label must include this phrase.
        Assert.Contains("不提供给第三方", Popup<ShowHtmlPage>().FindByName<Label>("HtmlLabel").Text);
    }

    [Fact]
    public async Task StudyListsBooksAndMoreBooksOpensChaptersAndReadsOne()
    {
        await SignIn(null);
        var study = await Run(() => Task.FromResult(Head.OpenTab(2)));
        // The study tab lists exactly these two books, in this order.
        await Until(() => Rows(study.GetVisualTreeDescendants().OfType<CollectionView>().First()).Select(Shows).SequenceEqual(new[] { "周易", "增删卜易" }), "the study books");
        await Run(async () => { Select(Rows(study.GetVisualTreeDescendants().OfType<CollectionView>().First())[1]); await Task.Yield(); });
        // The second book has a single chapter.
        await Until(() => Head.Shell.CurrentPage is ChaptersPage c && c.FindByName<CollectionView>("ChaptersView").ItemsSource is IEnumerable<ChapterEntity> list && list.Single().Title == "六亲歌章", "the second book's chapters");
        await Run(() => Head.Shell.Navigation.PopAsync());
        // On the study page, ImageButton_Clicked opens the list of more books.
        await Run(async () => { Click(study, "ImageButton_Clicked"); await Task.Yield(); });
        await Until(() => Head.Shell.CurrentPage is MoreBooksPage, "more books");
        var more = await Run(() => Task.FromResult(Head.Shell.CurrentPage));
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
        // The chapter content is handed on as the HTML it was stored with.
        Assert.Equal("<p>乾：元亨利贞。</p>", ((ReadingViewModel)Head.Shell.CurrentPage.BindingContext).BookContent.Content);
    }

    [Fact]
    public async Task SettingsSavesTheLanguageTheNextStartShowsAndSignsOut()
    {
        await SignIn("demo", "demo123");
        var my = await Run(() => Task.FromResult(Head.OpenTab(3)));
        await Until(() => my.GetVisualTreeDescendants().OfType<Button>().Any(b => b.Text == "设置"), "the signed-in user's 设置");
        var settings = await Run(async () => { Tap(my, "设置"); await Task.Yield(); return Head.Shell.CurrentPage; });
        Assert.IsType<SettingsPage>(settings);
        await Until(() => settings.FindByName<Picker>("PickerLanguage").ItemsSource != null, "the languages");
        // No language is saved before the picker is used.
        Assert.False(Preferences.Default.ContainsKey("languageCode"));
        await Run(async () =>
        {
            var picker = settings.FindByName<Picker>("PickerLanguage");
            picker.SelectedItem = picker.ItemsSource.Cast<SettingsPage.LanguageItem>().First(l => l.Name == "en-US");
            await Task.Yield();
        });
        // Choosing en-US saves it at once under languageCode.
        Assert.Equal("en-US", Preferences.Default.Get("languageCode", ""));
        // The cultures and the current app are saved here, then restored with AppResources.Culture
        // reset, so the language change does not carry into later tests.
        var (culture, ui, current) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, Application.Current);
        try
        {
            // A new App applies the saved language, so the resource for 设置 comes back in English.
            Assert.Equal("Settings", await Run(() => { _ = new App(); return Task.FromResult(AppResources.设置); }));
        }
        finally
        {
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, Application.Current, AppResources.Culture) = (culture, ui, current, null);
        }

        // Signing out: the my page shows the guest, and the message connection stops for good.
        var console = new StringWriter();
        var output = Console.Out;
        // Output is captured through a synchronized writer, since it may come from threads other
        // than the test's.
        Console.SetOut(TextWriter.Synchronized(console));
        try
        {
            // 退出账号 signs out: the user becomes the guest (role 3), the token is cleared and the
            // saved user name is removed.
            await Run(async () => { Tap(settings, "退出账号"); await Task.Delay(100); });
            Assert.Equal(3, App.user.Role);
            Assert.Null(StatisticalEntity.Token);
            Assert.False(Preferences.Default.ContainsKey("UserName"));
            await Until(() => Shows(Head.OpenTab(3)).StartsWith("游客 "), "the guest on the my page");
            // Gives the stopped connection time to print any reconnect attempt, which the last
            // assert rules out.
            await Task.Delay(1500);
            // A message service made while no one is signed in has no connection to start.
            await new APIServeric.SignalRService().StartAsync().WaitAsync(TimeSpan.FromSeconds(5));
        }
        finally
        {
            Console.SetOut(output);
        }
        // The connection's stop must be printed, and no reconnect may follow it.
        Assert.Contains("连接已停止", console.ToString());
        Assert.DoesNotContain("重新连接", console.ToString());
    }
}
