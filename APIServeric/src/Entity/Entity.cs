/*
 * Data shapes shared with the web service, plus the client's global login state.
 * StatisticalEntity's static members hold the token, the service base address and the signed-in
 * account for the whole process. Its instance members carry dashboard counts. BaseRequest
 * describes one call by RestSharp HTTP verb, route, content type and body, while ReturnJson and
 * YPagesEntity wrap status replies and paged lists. The remaining types describe accounts, saved
 * divinations with the request that produced them, cast hexagrams, replies, reading material and
 * logs.
 */
using RestSharp;

namespace Entity
{
    /// <summary>统计和会话状态：静态成员是全局的登录信息，实例成员是首页统计</summary>
    public class StatisticalEntity
    {
        /// <summary>
        /// Static, so every part of the process sees the same token; sign-out sets it back to null.
        /// </summary>
        public static string? Token { get; set; }
        /// <summary>
        /// Empty by default. App hands this value to its REST client when App is constructed, so it
        /// has to be set before then. PrivacyUrl appends the page name with no separator, so the
        /// value needs its trailing slash.
        /// </summary>
        public static string BaseUrl { get; set; } = "";
        /// <summary>
        /// Starts as an empty account rather than null, and sign-out replaces it with a new empty
        /// one.
        /// </summary>
        public static bz_admin User { get; set; } = new bz_admin();
        /// <summary>隐私政策页，在后台服务上</summary>
        public static string PrivacyUrl => BaseUrl + "Privacy.html";

        /// <summary>
        /// Instance members are per-object counts, unrelated to the static login state above.
        /// </summary>
        public int GuaCount { get; set; }
        public int AskCount { get; set; }
        public int UnreadCount { get; set; }
        public int Available { get; set; }
    }

    public class BaseRequest
    {
        public Method Method { get; set; }
        public string Route { get; set; } = "";
        public string ContentType { get; set; } = "application/json";
        public object? Parameter { get; set; }
    }

    public class ReturnJson
    {
        public string? Status { get; set; }
        /// <summary>
        /// Untyped, so callers have to convert it to the shape they expect.
        /// </summary>
        public object? Data { get; set; }
    }

    public class YPagesEntity<T>
    {
        /// <summary>
        /// Page number; the list view models start counting at 1.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int TotalCount { get; set; }
        public List<T> Items { get; set; } = new();
    }

    public class bz_admin
    {
        public int id { get; set; }
        public string? UserName { get; set; }
        public string? Password { get; set; }
        public string? Nickname { get; set; }
        public int Sex { get; set; }
        public int Age { get; set; }
        public string? MobilePhone { get; set; }
        public string? Email { get; set; }
        public string? Address { get; set; }
        /// <summary>
        /// App treats 3 as a guest: the initial App.user and sign-out both use Role 3, and the
        /// message hub is joined only when Role is not 3.
        /// </summary>
        public int Role { get; set; }
        public int Available { get; set; }
        public string? tockenStr { get; set; }
        public string? Os { get; set; }
    }

    /// <summary>
    /// The inputs of one divination request. GuaExample.Req holds one, and ShowPage passes it back
    /// to the service to rebuild the cast hexagram.
    /// </summary>
    public class ReqEntity
    {
        public string? guaId { get; set; }
        public string? languageCode { get; set; }
        public string? rdoSex { get; set; }
        public string? txtName { get; set; }
        public int txtNL { get; set; }
        public string? inpzs { get; set; }
        public int whyarea { get; set; }
        public string? whyareaName { get; set; }
        public int whyarea1 { get; set; }
        public string? whyareaName1 { get; set; }
        public string? Zguanzhu { get; set; }
        public int IsShowConclusion { get; set; }
        public string? shuxiang { get; set; }
    }

    /// <summary>一次保存的摇卦记录</summary>
    public class GuaExample
    {
        /// <summary>
        /// ShowPage loads a record by this id, taken from its ItemId query.
        /// </summary>
        public int id { get; set; }
        public int AdminId { get; set; }
        public string? Title { get; set; }
        public string? Question { get; set; }
        public string? GuaName { get; set; }
        public string? GuaText { get; set; }
        public string? Conclusion { get; set; }
        public int IsShowConclusion { get; set; }
        public int IsAsk { get; set; }
        public int AiIslike { get; set; }
        public string? Remark { get; set; }
        public DateTime AddTime { get; set; }
        /// <summary>
        /// The request this record was cast from; ShowPage sends it to GetGuaView to draw the
        /// hexagram again.
        /// </summary>
        public ReqEntity? Req { get; set; }
    }

    /// <summary>排出的卦：本卦、变卦和六爻</summary>
    public class GuaView
    {
        public string? guaId { get; set; }
        public string? GuaName { get; set; }
        public string? BianGuaName { get; set; }
        public List<string> Yao { get; set; } = new();
        public string? Text { get; set; }
    }

    public class Gua8
    {
        public int id { get; set; }
        public string? Name { get; set; }
        public string? Symbol { get; set; }
    }

    public class Gua64
    {
        public int id { get; set; }
        public string? Name { get; set; }
        public string? Text { get; set; }
    }

    public class ReplyguaEntity
    {
        public int id { get; set; }
        public int Guaid { get; set; }
        public int Who { get; set; }
        public int IsRead { get; set; }
        public string? TheContent { get; set; }
        public DateTime AddTime { get; set; }
    }

    public class DivinationtypeEntity
    {
        public int id { get; set; }
        public string? TypeName { get; set; }
    }

    public class DivinationtypeItemsEntity
    {
        public int id { get; set; }
        public int Pid { get; set; }
        public string? TypeName { get; set; }
    }

    public class AppLogsEntity
    {
        /// <summary>
        /// ApiService writes "event" here and FeedbackPage writes "feedback", so the title tells
        /// the two kinds of entry apart.
        /// </summary>
        public string? Title { get; set; }
        public string? Content { get; set; }
        public DateTime AddTime { get; set; }
    }

    public class TodayStatisticsEntity
    {
        public int GuaCount { get; set; }
        public int UserCount { get; set; }
    }

    public class BookEntity
    {
        public int Id { get; set; }
        public string? Title { get; set; }
        public string? Author { get; set; }
        public string? Description { get; set; }
    }

    public class ChapterEntity
    {
        public int Id { get; set; }
        /// <summary>
        /// Links the chapter to BookEntity.Id; ChaptersPage fetches chapters by book id.
        /// </summary>
        public int BookId { get; set; }
        public string? Title { get; set; }
    }

    public class BookContentEntity
    {
        public int Id { get; set; }
        public string? Content { get; set; }
        public ChapterEntity MyChapter { get; set; } = new();
    }
}
