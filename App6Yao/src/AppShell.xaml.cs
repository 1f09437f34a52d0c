/*
 * Builds the app's Shell and registers string routes so that pages can be opened by name through
 * Shell navigation.
 */
using App6Yao.Resources.Strings;
using App6Yao.Views;

namespace App6Yao
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            // Loads the Shell layout from the XAML before any routes are added.
            InitializeComponent();
            // Each route name maps to a page type, and navigation must use the exact string
            // registered here.
            Routing.RegisterRoute("ShowPage", typeof(ShowPage));
            Routing.RegisterRoute("StudyPage", typeof(StudyPage));
            Routing.RegisterRoute("LoginPage", typeof(LoginPage));
            Routing.RegisterRoute("GuDetailPage", typeof(GuDetailPage));
            Routing.RegisterRoute("AskGuaListPage", typeof(AskGuaListPage));
            // The route name and the page type share this spelling, so callers must use it exactly
            // as written.
            Routing.RegisterRoute("UseerModifyPage", typeof(UseerModifyPage));
            Routing.RegisterRoute("YaoGuaRecord", typeof(YaoGuaRecord));
            Routing.RegisterRoute("SettingsPage", typeof(SettingsPage));
            
            // Like the routes above, these pages are pushed onto the navigation stack and are not
            // Shell tabs or flyout items.
            Routing.RegisterRoute("QuizPage", typeof(QuizPage));
            Routing.RegisterRoute("ChaptersPage", typeof(ChaptersPage));
            Routing.RegisterRoute("ReadingPage", typeof(ReadingPage));
            Routing.RegisterRoute("QuizResultPage", typeof(QuizResultPage));
            Routing.RegisterRoute("MoreBooksPage", typeof(MoreBooksPage));
            Routing.RegisterRoute("QuizMyPage", typeof(QuizMyPage));


        }
    }
}
