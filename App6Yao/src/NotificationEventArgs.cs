using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace App6Yao
{
    /// <summary>
    /// 通知消息详情
    /// </summary>
    public class NotificationEventArgs : EventArgs
    {
        /// <summary>
        /// 通知消息标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 通知消息内容
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 消息数据包
        /// </summary>
        public string GuaId { get; set; }
    }
}
