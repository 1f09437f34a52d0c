/*
 * Sends an app event to the server log as an "event" entry whose content is the event number.
 */
using Entity;

namespace App6Yao.Services
{
    /// <summary>把应用里的事件记到服务器的日志里</summary>
    public class ApiService
    {
        public Task<long> SendEventAsync(int eventType) =>
            App.businessService.Addlogs(new AppLogsEntity { Title = "event", Content = eventType.ToString(), AddTime = DateTime.Now });
    }
}
