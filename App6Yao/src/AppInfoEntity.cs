/*
 * Holds an app setting that JsonHelper saves to and loads from JSON.
 */
namespace App6Yao
{
    public class AppInfoEntity
    {

        public int Yszc { get; set; } // 用户协议和隐私政策提示框
    }
}
