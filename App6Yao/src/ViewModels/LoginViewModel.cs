/*
 * Login page view model that adds no state or behavior to BaseViewModel.
 */
namespace App6Yao.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        public LoginViewModel()
        {
        }


    }
}
