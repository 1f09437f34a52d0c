/*
 * Account form used for both registering and editing. UserId 0 means a new account; any other
 * value edits the signed-in user. The form starts from App.user, and a route query with UserId 0
 * resets it to blank. Saving profile data first checks a numeric captcha answer with the server.
 * It then either registers (name free, passwords matching), stores the credentials and signs in
 * again, or sends an update; a fresh captcha is fetched afterward in either case. Changing the
 * password is a separate command that only needs the two password fields to match.
 */
using App6Yao.Resources.Strings;
using Entity;

namespace App6Yao.ViewModels
{
    /// <summary>注册（UserId 为 0）或修改账号信息和密码</summary>
    public class UseerModifyModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// Id of the captcha now shown. It stays null until LoadCaptcha runs, and saving is refused
        /// while it is null.
        /// </summary>
        string? captchaId;

        public UseerModifyModel()
        {
            SaveUserPasswordCommand = new Command(async () => await SaveUserPassword());
            SaveUserInfCommand = new Command(async () => await SaveUserInf());
            RefreshCaptchaCommand = new Command(async () => await LoadCaptcha());
            YszcCommand = new Command(ShowHtml);
            // Starts from the signed-in or guest user's fields; the captcha is not loaded here.
            Load(App.user);
        }

        public Command SaveUserPasswordCommand { get; }
        public Command SaveUserInfCommand { get; }
        public Command RefreshCaptchaCommand { get; }
        public Command YszcCommand { get; }

        int userId;
        /// <summary>
        /// Also notifies userTitle, because the title depends on whether the id is 0.
        /// </summary>
        public int UserId { get => userId; set { SetProperty(ref userId, value); OnPropertyChanged(nameof(userTitle)); } }
        public string userTitle => UserId == 0 ? AppResources.注册成用户 : AppResources.账号设置;

        string? userName, password, confirmPassword, nickname, mobilePhone, email, address, userAnswer;
        int sex, age;
        ImageSource? captchaImage;
        public string? UserName { get => userName; set => SetProperty(ref userName, value); }
        public string? Password { get => password; set => SetProperty(ref password, value); }
        public string? ConfirmPassword { get => confirmPassword; set => SetProperty(ref confirmPassword, value); }
        public string? Nickname { get => nickname; set => SetProperty(ref nickname, value); }
        public int Sex { get => sex; set => SetProperty(ref sex, value); }
        public int Age { get => age; set => SetProperty(ref age, value); }
        public string? MobilePhone { get => mobilePhone; set => SetProperty(ref mobilePhone, value); }
        public string? Email { get => email; set => SetProperty(ref email, value); }
        public string? Address { get => address; set => SetProperty(ref address, value); }
        public ImageSource? CaptchaImage { get => captchaImage; set => SetProperty(ref captchaImage, value); }
        public string? UserAnswer { get => userAnswer; set => SetProperty(ref userAnswer, value); }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Only an explicit 0 clears the form. Any other id, or a missing key, keeps the
            // App.user data; for example, UserId=5 changes nothing.
            if (query.TryGetValue("UserId", out var id) && int.TryParse(id?.ToString(), out var value) && value == 0)
                Load(new bz_admin());
        }

        /// <summary>
        /// Copies profile fields only; password, confirmation and captcha answer keep their current
        /// values.
        /// </summary>
        void Load(bz_admin user)
        {
            UserId = user.id;
            UserName = user.UserName;
            Nickname = user.Nickname;
            Sex = user.Sex;
            Age = user.Age;
            MobilePhone = user.MobilePhone;
            Email = user.Email;
            Address = user.Address;
        }

        /// <summary>
        /// Image and id are replaced together, so the answer is checked against the captcha on
        /// screen.
        /// </summary>
        public async Task LoadCaptcha()
        {
            (CaptchaImage, captchaId) = await App.businessService.GetCaptchaAsync();
            // Clears the old answer, because it belongs to the previous image.
            UserAnswer = string.Empty;
        }

        Task Tip(string message) => Application.Current!.MainPage!.DisplayAlert(AppResources.TipsText, message, AppResources.OKText);

        async Task<bool> PasswordsAgree()
        {
            // An empty password counts as a mismatch, so a blank password is never accepted.
            if (string.IsNullOrEmpty(Password) || Password != ConfirmPassword)
            {
                await Tip(AppResources.密码 + " ≠ " + AppResources.确定密码);
                return false;
            }
            return true;
        }

        private async Task SaveUserPassword()
        {
            if (!await PasswordsAgree()) return;
            // Sends the id as text; a result above 0 counts as saved.
            var id = await App.businessService.UpPassword(UserId.ToString(), Password!);
            // The stored password changes only when the server accepted the new one, so AutoLogin
            // keeps using the old one otherwise.
            if (id > 0) await SecureStorage.Default.SetAsync("Password", Password!);
            await Tip(id > 0 ? AppResources.保存 + " ✓" : AppResources.保存 + " ✗");
        }

        /// <summary>验证码只能用一次：表单无论收下与否，都换一个新的</summary>
        private async Task SaveUserInf()
        {
            try
            {
                await SaveForm();
            }
            finally
            {
                await LoadCaptcha();
            }
        }

        private async Task SaveForm()
        {
            // A missing captcha, a non-numeric answer or a rejected answer stops before any
            // account call; for example, "12a" fails TryParse.
            if (captchaId == null || !int.TryParse(UserAnswer, out var answer) || !await App.businessService.ValidateCaptchaAsync(captchaId, answer))
            {
                await Tip("验证码不正确");
                return;
            }
            // Built before the branch, so registration and editing send the same fields; Password
            // is sent when editing too.
            var admin = new bz_admin { id = UserId, UserName = UserName, Password = Password, Nickname = Nickname, Sex = Sex, Age = Age, MobilePhone = MobilePhone, Email = Email, Address = Address };
            if (UserId == 0)
            {
                // Checked after the captcha, so a missing name or a password mismatch still uses
                // up the captcha through the finally in SaveUserInf.
                if (string.IsNullOrEmpty(UserName) || !await PasswordsAgree()) return;
                if (await App.businessService.UserIsExist(UserName))
                {
                    await Tip(AppResources.用户名 + " ✗");
                    return;
                }
                // Zero or less means the account was not created, and nothing is stored.
                if (await App.businessService.UserRegister(admin) <= 0) return;
                // The credentials are stored before AutoLogin because AutoLogin reads them from
                // Preferences and SecureStorage.
                Preferences.Default.Set("UserName", UserName);
                await SecureStorage.Default.SetAsync("Password", Password!);
                await App.AutoLogin();
                App.OnNumChanged();
                // If AutoLogin succeeded, UserId becomes the new account's id, so the title and
                // the save path switch to editing.
                Load(App.user);
                await Tip(AppResources.注册成用户 + " ✓");
            }
            else
            {
                // Uses the same positive-result test for success as the password save.
                var saved = await App.businessService.UpAdmin(admin);
                await Tip(saved > 0 ? AppResources.保存 + " ✓" : AppResources.保存 + " ✗");
            }
        }
    }
}
