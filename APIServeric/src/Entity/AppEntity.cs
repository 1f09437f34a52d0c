/*
 * Two data shapes: a published app version with two price strings, and a reply that carries only a
 * status.
 */
namespace AppEntity
{
    /// <summary>服务器上发布的应用版本和价格</summary>
    public class AppVersion
    {
        public string? VersionDetail { get; set; }
        public string? Price1 { get; set; }
        public string? Price3 { get; set; }
    }

    public class Result
    {
        public string? Status { get; set; }
    }
}
