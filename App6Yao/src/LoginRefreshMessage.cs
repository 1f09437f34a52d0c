/*
 * Declares an empty message class with no data, so only its type tells one message from another.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace App6Yao
{
    public class LoginRefreshMessage
    {
        public LoginRefreshMessage()
        {
        }
    }
}
