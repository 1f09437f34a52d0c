using Microsoft.AspNetCore.SignalR.Client;
using Entity;
using System;
using System.Net.Http;
using System.Net.Security;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
namespace APIServeric
{
    /// <summary>
    /// When no user is logged in (id &lt;= 0), the constructor returns before _connection is built;
    /// StartAsync then returns at once, and every other member that touches it will throw.
    /// </summary>
    public class SignalRService
    {
        public readonly HubConnection _connection;
        private bool _isConnected;
        private bool _stopped;
        // 定义委托
        public delegate void RequestLoginHandler();
        // 定义事件
        public event RequestLoginHandler? RequestLogin;
        public SignalRService()
        {
            //SignalR修改为配置连接
            if (StatisticalEntity.User.id <= 0) return;
            _connection = new HubConnectionBuilder().WithUrl(StatisticalEntity.BaseUrl + "chat", opt =>
            {
                // The token is read at each negotiate, so a token refreshed in StatisticalEntity
                // is used on the next connect.
                opt.AccessTokenProvider = () => Task.FromResult(StatisticalEntity.Token);
                opt.HttpMessageHandlerFactory = (message) =>
                {
                    if (message is HttpClientHandler clientHandler)
                    {
                        // 始终验证服务器证书
                        clientHandler.ServerCertificateCustomValidationCallback +=
                            (sender, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
                    }
                    return message;
                };

            }).WithAutomaticReconnect().Build();
            // Fires only after automatic reconnect has given up or the connection has stopped, so
            // this loop takes over from there. A StopAsync call also lands here, and starts no
            // reconnecting.
            _connection.Closed += async (error) =>
            {
                Console.WriteLine("连接已关闭：" + error?.Message);
                _isConnected = false;
                if (_stopped) return;
                await AttemptReconnect();
            };
            _connection.Reconnecting += (error) =>
            {
                Console.WriteLine("正在重新连接：" + error?.Message);
                _isConnected = false;
                return Task.CompletedTask;
            };
            _connection.Reconnected += (connectionId) =>
            {
                Console.WriteLine("重新连接成功：" + connectionId);
                _isConnected = true;
                return Task.CompletedTask;
            };
        }

        public async Task StartAsync()
        {
            if (_connection == null) return;
            _stopped = false;
            try
            {
                await _connection.StartAsync();
                _isConnected = true;
                Console.WriteLine("连接已启动。");
            }
            catch (Exception ex)
            {
                Console.WriteLine("启动连接时出错：" + ex.Message);
                // Does not return until a start succeeds, since AttemptReconnect loops without
                // limit.
                await AttemptReconnect(); // 出现异常时尝试重置
            }
        }

        public async Task StopAsync()
        {
            _stopped = true;
            try
            {
                await _connection.StopAsync();
                _isConnected = false;
                Console.WriteLine("连接已停止。");
            }
            catch (Exception ex)
            {
                Console.WriteLine("停止连接时出错：" + ex.Message);
            }
        }

        /// <summary>
        /// Retries until StartAsync succeeds or StopAsync is called, waiting 0 to 4 whole seconds
        /// between attempts; for example, Next returning 3 gives a wait of 3000 ms.
        /// </summary>
        private async Task AttemptReconnect()
        {
            while (!_isConnected && !_stopped)
            {
                try
                {
                    await _connection.StartAsync();
                    _isConnected = true;
                    Console.WriteLine("重新连接成功。");
                }
                catch (Exception ex)
                {
                    Console.WriteLine("重新连接失败：" + ex.Message);
                    // 等待随机时间后重试
                    await Task.Delay(new Random().Next(0, 5) * 1000);
                }
            }
        }

        /// <summary>
        /// Starting is only valid from the Disconnected state. The null check can only be true when
        /// the constructor returned early, and in that case StartAsync returns at once.
        /// </summary>
        public async Task ReStartConnection()
        {
            if (_connection == null)
            {
                await StartAsync();
            }
            else if (_connection.State == HubConnectionState.Disconnected)
            {
                await StartAsync();
            }
        }
        public void On<T1, T2, T3>(string methodName, Action<T1, T2, T3> handler)
        {
            _connection.On(methodName, handler);
        }


        /// <summary>
        /// Errors are written to the console and not rethrown, so callers never learn that a send
        /// failed.
        /// </summary>
        public async Task SendAsync(string methodName, params object[] args)
        {
            try
            {
                await _connection.SendCoreAsync(methodName, args);
            }
            catch (Exception ex)
            {
                Console.WriteLine("发送消息时出错：" + ex.Message);
            }
        }

        public async Task InvokeAsync(string methodName, params object[] args)
        {
            try
            {
                await _connection.InvokeCoreAsync(methodName, args);
            }
            catch (Exception ex)
            {
                Console.WriteLine("调用方法时出错：" + ex.Message);
            }
        }

        /// <summary>
        /// Raises RequestLogin every time it is polled while disconnected, not once per disconnect.
        /// </summary>
        public bool IsConnected()
        {
            if (!_isConnected)
            {
                RequestLogin?.Invoke();
            }
            return _isConnected;
        }
    }
}
