using Entity;
using Entity.ApiResult;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using APIServeric.api;
using AppEntity;

namespace APIServeric
{
    /// <summary>
    /// 特色业务
    /// </summary>
    public class BusinessService
    {
        /// <summary>
        /// 接口服务
        /// </summary>
        private HttpRestClient client;

        /// <summary>
        /// 传入路由器
        /// </summary>
        /// <param name="client"></param>
        public BusinessService(HttpRestClient client)
        {
            // The client is kept for the object's whole lifetime. Every method except GetBooks and
            // GetChapters sends through it, so whatever token state it holds is what those calls
            // carry.
            this.client = client;
        }

        /// <summary>
        /// 设置API 密钥
        /// </summary>
        public void SetToken()
        {
            // Forwards to the client's own SetToken with no argument, so it acts on the client's
            // current state. GetToken calls this right after assigning client.Token from the login
            // result.
            this.client.SetToken();
        }

        /// <summary>
        /// 获取应用版本
        /// </summary>
        /// <returns></returns>
        public async Task<ReturnJson?> GetVersion()
        {
            // Each GET in this class goes through ExecuteAsyncGet, which takes no parameter
            // dictionary. The request is described only by its method, route and content type.
            BaseRequest request = new BaseRequest();
            request.Method = Method.Get;
            request.Route = "api/Account/GetVersion";
            request.ContentType = "application/json";
            var result = await this.client.ExecuteAsyncGet<ReturnJson?>(request);
            return result;
        }

        /// <summary>
        /// 获取登陆密钥
        /// </summary>
        /// <returns></returns>
        public async Task<bz_admin?> GetToken(string userName, string pass, string os = "国内-安卓")
        {
            // The keys are the form field names the login route reads. Dictionary keys are
            // case-sensitive, so "UserName", "Password" and "Os" must keep this exact spelling.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["UserName"] = userName;
            keyValues["Password"] = pass;
            keyValues["Os"] = os;
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Account/LoginingApp";
            request.ContentType = "application/x-www-form-urlencoded";

            // A null result skips all token handling and is returned unchanged to the caller.
            var result = await this.client.ExecuteAsync<bz_admin?>(request, keyValues);
            if(result != null)
            {
                // The chained assignment writes the same tockenStr into the static
                // StatisticalEntity.Token and into the client instance. GetBooks and GetChapters
                // later read the static copy. Both are overwritten before the emptiness check, so
                // a response whose token is empty still replaces any earlier token in both places.
                StatisticalEntity.Token = this.client.Token = result.tockenStr;
                if (!string.IsNullOrEmpty(StatisticalEntity.Token))
                {
                    // The user is stored only when a non-empty token came back, so
                    // StatisticalEntity.User and the token are set together on this path.
                    StatisticalEntity.User = result;
                    //重新绑定验证
                    SetToken();
                }
                else
                {
                    // A response without a token is returned as null, so callers see it the same
                    // way as a request that produced no user.
                    return null;
                }

            }
            return result;
        }
        /// <summary>
        /// 获取首页状态
        /// </summary>
        /// <returns></returns>
        public async Task<StatisticalEntity> GetStatistical()
        {
            // No ContentType is set here, unlike GetVersion. The request is only the GET method
            // and the route.
            BaseRequest request = new BaseRequest();

            request.Method = Method.Get;
            request.Route = "api/Gua/GetStatistical";

            var result = await this.client.ExecuteAsyncGet<StatisticalEntity>(request);

            return result;
        }
        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<YPagesEntity<GuaExample>> GetGuPageAsk(int pageIndex, int pageSize)
        {
            // Page numbers are sent as decimal strings. For example, pageIndex 2 and pageSize 20
            // become the form fields pageIndex=2 and pageSize=20. Whether the first page is 0 or 1
            // is decided by the server.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["pageIndex"] = pageIndex.ToString();
            keyValues["pageSize"] = pageSize.ToString();
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/GetGuPageAsk";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<YPagesEntity<GuaExample>>(request, keyValues);
            return result;
        }

        /// <summary>
        /// 获取当前用户发布的内容
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<YPagesEntity<GuaExample>> GetItemsAsync(int pageIndex, int pageSize)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["pageIndex"] = pageIndex.ToString();
            keyValues["pageSize"] = pageSize.ToString();
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            // This route is GetGuPage rather than GetGuPageAsk, and no user id goes into the form.
            // The server decides which user's items are returned.
            request.Route = "api/Gua/GetGuPage";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<YPagesEntity<GuaExample>>(request, keyValues);
            return result;
        }

        /// <summary>
        /// 获取历史消息
        /// </summary>
        /// <returns></returns>
        public async Task<List<ReplyguaEntity>> GetReplygua(string guid)
        {
            // The guid is sent as a string field here, while UpReadReplygua takes its guid as an
            // int.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["guid"] = guid;
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/GetReplygua";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<List<ReplyguaEntity>>(request, keyValues);
            return result;
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<ReturnJson?> SaveReplygua(ReplyguaEntity entity)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            // JsonConvert is called without settings, so the JSON property names are the entity's
            // property names as declared. The whole entity travels in Parameter with a JSON
            // content type.
            string str = JsonConvert.SerializeObject(entity);



            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/SaveReplygua";
            request.Parameter = str;
            request.ContentType = "application/json";
            // The overload that takes a dictionary is used, but this dictionary has no entries
            // added.
            var result = await this.client.ExecuteAsync<ReturnJson?>(request, keyValues);
            return result;
        }

        /// <summary>
        /// 保存当前历史到云端
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<ReturnJson?> SaveGua(ReqEntity entity)
        {
            // The request entity is serialized whole and sent through the ExecuteAsync overload
            // that takes no dictionary.
            string str = JsonConvert.SerializeObject(entity);
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/Save";
            request.Parameter = str;
            request.ContentType = "application/json";
            var result = await this.client.ExecuteAsync<ReturnJson?>(request);
            return result;
        }

        /// <summary>
        /// 获取64卦html
        /// </summary>
        /// <returns></returns>
        public async Task<List<Gua64>> GetAll64gua()
        {
            // The list is returned as the client deserializes it, with no filtering or reordering
            // here.
            BaseRequest request = new BaseRequest();
            request.Method = Method.Get;
            request.Route = "api/Gua/GetAll64gua";

            var result = await this.client.ExecuteAsyncGet<List<Gua64>>(request);

            return result;
        }

        /// <summary>
        /// 获取八卦卦象html
        /// </summary>
        /// <returns></returns>
        public async Task<List<Gua8>> GetAll8gua()
        {
            BaseRequest request = new BaseRequest();
            request.Method = Method.Get;
            request.Route = "api/Gua/GetAll8gua";

            var result = await this.client.ExecuteAsyncGet<List<Gua8>>(request);
            return result;
        }
        /// <summary>
        /// 获取占卜分类
        /// </summary>
        /// <returns></returns>
        public async Task<List<DivinationtypeEntity>> GetDivinationtypeAll()
        {
            BaseRequest request = new BaseRequest();
            request.Method = Method.Get;
            request.Route = "api/Gua/GetDivinationtypeAll";

            var result = await this.client.ExecuteAsyncGet<List<DivinationtypeEntity>>(request);
            return result;
        }

        /// <summary>
        /// 获取分类卦象信息
        /// </summary>
        /// <returns></returns>
        public async Task<List<DivinationtypeItemsEntity>> GetDivinationtypeItems(int id)
        {

            // The numeric id is sent as a decimal string form field, for example 7 becomes id=7.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["id"] = id.ToString();
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/GetDivinationtypeItems";
            request.ContentType = "application/x-www-form-urlencoded";

            return await this.client.ExecuteAsync<List<DivinationtypeItemsEntity>>(request, keyValues);
        }

        /// <summary>
        /// 检测当前设备是否接受消息
        /// </summary>
        /// <returns></returns>
        public async Task<long> UpAvailable()
        {
            // GET with a long result. How the number maps to availability is defined by the
            // server.
            BaseRequest request = new BaseRequest();
            request.Method = Method.Get;
            request.Route = "api/Account/UpAvailable";
            request.ContentType = "application/json";
            return await this.client.ExecuteAsyncGet<long>(request);
        }
        /// <summary>
        /// 修改消息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<ReturnJson?> UpdataReplygua(ReplyguaEntity entity)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            // Same shape as SaveReplygua with a different route: the full entity is serialized to
            // JSON and sent in Parameter.
            string str = JsonConvert.SerializeObject(entity);


            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/UpdataReplygua";
            request.Parameter = str;
            request.ContentType = "application/json";
            return await this.client.ExecuteAsync<ReturnJson?>(request, keyValues);
        }


        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<ReturnJson?> DeleteReplygua(ReplyguaEntity entity)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            // The whole entity is serialized, not just its key, so the server receives every
            // property of the message being deleted.
            string str = JsonConvert.SerializeObject(entity);


            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/DeleteReplygua";
            request.Parameter = str;
            request.ContentType = "application/json";
            return await this.client.ExecuteAsync<ReturnJson?>(request, keyValues);
        }


        /// <summary>
        /// 修改管理员消息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<long> UpAdminAll(bz_admin entity)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            // The full bz_admin object is serialized to JSON. The long result is returned as the
            // server sends it.
            string str = JsonConvert.SerializeObject(entity);


            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Account/UpAdminAll";
            request.Parameter = str;
            request.ContentType = "application/json";
            return await this.client.ExecuteAsync<long>(request, keyValues);
        }

        /// <summary>
        /// 修改消息阅读状态 0没看 1看过
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public async Task<int> UpReadReplygua(int guid, int who, int read)
        {
            // All three ints are converted to decimal strings without any range check, so a read
            // value other than 0 or 1 reaches the server unchanged.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["guid"] = guid.ToString();
            keyValues["who"] = who.ToString();
            keyValues["read"] = read.ToString();
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/UpReadReplygua";
            request.ContentType = "application/x-www-form-urlencoded";

            return await this.client.ExecuteAsync<int>(request, keyValues);
        }
        /// <summary>
        /// 获取卦象
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<GuaView> GetGuaView(ReqEntity entity)
        {
            // The request entity is serialized into Parameter and posted to the YaoGua route, and
            // the result is deserialized as a GuaView.
            string str = JsonConvert.SerializeObject(entity);
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Parameter = str;
            request.Route = "api/Gua/YaoGua";
            request.ContentType = "application/json";
            var result = await this.client.ExecuteAsync<GuaView>(request);
            return result;

        }

        /// <summary>
        /// 根据流水得到卦象对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<GuaExample> GetGuaExample(int id)
        {
            // This route reads the key "id", while UpExamplsAsk, ExampDelete and UpExampRemark
            // send the same kind of record number under "eid".
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            keyValues["id"] = id.ToString();
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/GetGua";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<GuaExample>(request, keyValues);
            return result;
        }


        /// <summary>
        /// 标记当前问题不回答，并删除历史
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<int> UpExamplsAsk(int id)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            // The record number is sent under the form key "eid".
            keyValues["eid"] = id.ToString();
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/UpExamplsAsk";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<int>(request, keyValues);
            return result;
        }

        /// <summary>
        /// 删除当前历史
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<int> ExampDelete(int id)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            // Only the record number under "eid" is sent; the route alone tells the server to
            // delete.
            keyValues["eid"] = id.ToString();
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/ExampDelete";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<int>(request, keyValues);
            return result;
        }

        /// <summary>
        /// 标记问题
        /// </summary>
        /// <param name="id"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public async Task<int> UpExampRemark(int id,string remark)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            keyValues["eid"] = id.ToString();
            // The remark text is sent exactly as passed, with no trimming or length check.
            keyValues["remark"] = remark;
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/UpExampRemark";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<int>(request, keyValues);
            return result;
        }


        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<YPagesEntity<GuaExample>> GetItemsAsyncAsk(int pageIndex, int pageSize)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["pageIndex"] = pageIndex.ToString();
            keyValues["pageSize"] = pageSize.ToString();
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            // This uses the same route as GetGuPageAsk, so both methods return the same pages
            // for the same arguments.
            request.Route = "api/Gua/GetGuPageAsk";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<YPagesEntity<GuaExample>>(request, keyValues);
            return result;
        }


        /// <summary>
        /// 解卦
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<ReturnJson?> GuaConclusion(ReqEntity entity)
        {   

            // The request entity goes as JSON in Parameter. The returned ReturnJson is passed
            // straight to the caller without being read here.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            string str = JsonConvert.SerializeObject(entity);
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Parameter = str;
            request.Route = "api/Gua/GuaConclusion";
            request.ContentType = "application/json";
            var result = await this.client.ExecuteAsync<ReturnJson?>(request, keyValues);
            return result;
        }


        /// <summary>
        /// 保存解卦词条
        /// </summary>
        /// <param name="eid"></param>
        /// <param name="strConclusion"></param>
        /// <returns></returns>
        public async Task<int> UpConclusion(int eid, string strConclusion)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["eid"] = eid.ToString();
            // The conclusion text is sent as a form field, so the form encoding carries it rather
            // than a JSON body.
            keyValues["strConclusion"] = strConclusion;
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/UpConclusion";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<int>(request, keyValues);
            return result;
        }
        /// <summary>
        /// 分享当前解卦词条
        /// </summary>
        /// <param name="eid"></param>
        /// <param name="isShow"></param>
        /// <returns></returns>
        public async Task<int> UpConclusionShow(int eid, int isShow)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["eid"] = eid.ToString();
            // isShow is sent as a decimal string without validation; the meaning of each value is
            // left to the server.
            keyValues["isShow"] = isShow.ToString();
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/UpConclusionShow";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<int>(request, keyValues);
            return result;
        }

        /// <summary>
        /// 标记赞同 1 无感 2 反对
        /// </summary>
        /// <param name="eid"></param>
        /// <param name="islike"></param>
        /// <returns></returns>
        public async Task<int> UpAiIslike(int eid, int islike)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["eid"] = eid.ToString();
            // islike is not checked against the values listed in the summary before it is sent.
            keyValues["islike"] = islike.ToString();
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/UpAiIslike";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<int>(request, keyValues);
            return result;
        }



        /// <summary>
        /// 获取管理员用户
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<YPagesEntity<bz_admin>> GetAdminList(int pageIndex, int pageSize,string username = "")
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["pageIndex"] = pageIndex.ToString();
            keyValues["pageSize"] = pageSize.ToString();
            // The default empty username is still sent as a field with an empty value rather than
            // left out.
            keyValues["username"] = username;
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Account/GetAdminPage";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<YPagesEntity<bz_admin>>(request, keyValues);
            return result;
        }
        /// <summary>
        /// 获取在线管理员信息
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<YPagesEntity<bz_admin>> GetAdminOnlineList(int pageIndex, int pageSize,List<int> userIds)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["pageIndex"] = pageIndex.ToString();
            keyValues["pageSize"] = pageSize.ToString();
            // string.Join turns the ids into one comma-separated field. For example, [3, 7, 12]
            // becomes "3,7,12" and an empty list becomes an empty value. A null list makes
            // string.Join throw ArgumentNullException before any request is built.
            keyValues["userIds"] = string.Join(",", userIds);
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Account/GetAdminOnlinePage";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<YPagesEntity<bz_admin>>(request, keyValues);
            return result;
        }

        /// <summary>
        /// 获取辅助解卦
        /// </summary>
        /// <param name="qing"></param>
        /// <param name="shen"></param>
        /// <returns></returns>
        public async Task<string> Getqingshen6Tip(string qing,string shen)
        {


            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            // Both values are sent as given. The result is deserialized as a plain string.
            keyValues["qing"] = qing;
            keyValues["shen"] =shen;
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Gua/Getqingshen6Tip";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<string>(request, keyValues);
            return result;
        }

        /// <summary>
        /// 添加管理员
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public async Task<int> AddAdmin(string UserName, string Password)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            // The credentials are sent as form fields exactly as given, with no hashing or
            // trimming in this method.
            keyValues["UserName"] = UserName;
            keyValues["Password"] =Password;
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Account/AddAdmin";
            request.ContentType = "application/x-www-form-urlencoded";

            var result = await this.client.ExecuteAsync<int>(request, keyValues);
            return result;
        }
        /// <summary>
        /// 用户注册
        /// </summary>
        /// <returns></returns>
        public async Task<long> UserRegister(bz_admin admin)
        {
            // The whole bz_admin object becomes the JSON body, and the server's long result is
            // returned unchanged.
            string str = JsonConvert.SerializeObject(admin);
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Account/UserRegister";
            request.ContentType = "application/json";
            request.Parameter = str;

            return await this.client.ExecuteAsync<long>(request);
        }

        /// <summary>
        /// 更新实体
        /// </summary>
        /// <param name="admin"></param>
        /// <returns></returns>
        public async Task<long> UpAdmin(bz_admin admin)
        {
            // Uses the route UpAdmin and the overload without a dictionary, unlike UpAdminAll,
            // which posts the same kind of object to a different route.
            string str = JsonConvert.SerializeObject(admin);
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Account/UpAdmin";
            request.ContentType = "application/json";
            request.Parameter = str;

            return await this.client.ExecuteAsync<long>(request);
        }

        /// <summary>
        /// 检查用户账户是否可用
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>

        public async Task<bool> UserIsExist(string UserName)
        {

            // The bool comes straight from the server; this method does not invert or interpret
            // it.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues["UserName"] = UserName;

            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Account/IsExist";
            request.ContentType = "application/x-www-form-urlencoded";
            return await this.client.ExecuteAsync<bool>(request, keyValues);
        }

        /// <summary>
        /// 修改当前密码
        /// </summary>
        /// <param name="id"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public async Task<long> UpPassword(string id, string Password)
        {

            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            // The id is a string here and is sent as given together with the new password.
            keyValues["id"] = id;
            keyValues["Password"] = Password;
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Account/UpPassword";
            request.ContentType = "application/x-www-form-urlencoded";

            return await this.client.ExecuteAsync<long>(request, keyValues);
        }

        /// <summary>
        /// 添加日志
        /// </summary>
        /// <returns></returns>
        public async Task<long> Addlogs(AppLogsEntity appLogs)
        {
            // The log entity is serialized whole and posted as JSON. The long result is returned
            // as the server sends it.
            string str = JsonConvert.SerializeObject(appLogs);

            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Logs/Addlogs";
            request.ContentType = "application/json";
            request.Parameter = str;

            return await this.client.ExecuteAsync<long>(request);
        }




        /// <summary>
        /// 创建新会话
        /// </summary>
        /// <returns></returns>
        public async Task<QuizSessionDto?> StartNewQuiz()
        {
            // The method takes no arguments, so only the route and the client's own state identify
            // the request.
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Quiz/StartNewQuiz";
            request.ContentType = "application/json";
            request.Parameter = "";

            return await this.client.ExecuteAsync<QuizSessionDto>(request);
        }
        /// <summary>
        /// 保存回答并返回对错
        /// </summary>
        /// <param name="quizSubmission"></param>
        /// <returns></returns>
        public async Task<QuizResultDto?> SubmitQuiz(QuizSubmissionDto quizSubmission)
        {
            // The whole submission DTO is serialized into Parameter. The QuizResultDto returned
            // holds the server's judgement of the answers.
            string str = JsonConvert.SerializeObject(quizSubmission);
           
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Quiz/SubmitQuiz";
            request.ContentType = "application/json";
            request.Parameter = str;

            return await this.client.ExecuteAsync<QuizResultDto>(request);
        }
        /// <summary>
        /// 获取所有会话
        /// </summary>
        /// <returns></returns>
        public async Task<List<QuizSessionEntity>> GetQuizSessions()
        {
          
            // This read-only fetch is sent as a POST with an empty Parameter, like the other quiz
            // and book routes that take their key in the path.
            string str = "";
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Quiz/GetSession";
            request.ContentType = "application/json";
            request.Parameter = str;

            return await this.client.ExecuteAsync<List<QuizSessionEntity>>(request);
        }

        /// <summary>
        /// 获取当前会话的回答结果
        /// </summary>
        /// <returns></returns>
        public async Task<QuizResultDto?> GetAnswer(string SessionId)
        {

            string str = "";
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            // The session id is appended to the path as is, with no escaping. For example, "abc"
            // gives api/Quiz/GetAnswer/abc, and a null id gives the route ending in a slash.
            request.Route = "api/Quiz/GetAnswer/"+ SessionId;
            request.ContentType = "application/json";
            request.Parameter = str;

            return await this.client.ExecuteAsync<QuizResultDto>(request);
        }


        /// <summary>
        /// 获取典籍
        /// </summary>
        /// <returns></returns>
        public async Task<List<BookEntity>> GetBooks(int? takeCount=null)
        {
            // The header is read from StatisticalEntity.Token when the call starts. Calling this
            // before GetToken succeeds sends "Bearer " followed by whatever token is stored at
            // that moment.
            string bearerToken = $"Bearer {StatisticalEntity.Token}";

            // Result stays null unless GetAsync returns a value, and it is returned as is.
            List <BookEntity>? result=null;
            try
            {
                // A new RestClient is created for each call and disposed when the try block ends
                // through the using declaration. Nothing configured on the injected HttpRestClient
                // applies to this request.
                using var client = new RestClient(new RestClientOptions(StatisticalEntity.BaseUrl));
                // A null takeCount interpolates as nothing, giving api/Book/GetBooks/, while 5
                // gives api/Book/GetBooks/5.
                var request = new RestRequest($"api/Book/GetBooks/{takeCount}", Method.Get)
                    .AddHeader("Authorization", bearerToken);

                // GetAsync deserializes the response body into the list type named here.
                result = await client.GetAsync<List<BookEntity>>(request);
                
                
            }
            catch (Exception ex)
            {
                // The bare throw rethrows the original exception with its stack trace, so unlike
                // the captcha methods this method passes failures on to the caller after logging
                // the message to the console.
                Console.WriteLine($"Error fetching books: {ex.Message}");
                throw;
            }
            return result;
        }


        /// <summary>
        /// 获取章节信息
        /// </summary>
        /// <returns></returns>
        public async Task<List<ChapterEntity>> GetChapters(int bookId)
        {
            // The token is read once when the call starts, so a login that finishes while this
            // call is running does not affect its header.
            string bearerToken = $"Bearer {StatisticalEntity.Token}";

            List<ChapterEntity>? result = null;
            try
            {
                // Like GetBooks, it uses a per-call RestClient on StatisticalEntity.BaseUrl rather
                // than the injected client.
                using var client = new RestClient(new RestClientOptions(StatisticalEntity.BaseUrl));
                var request = new RestRequest($"api/Book/GetChapters/{bookId}", Method.Get)
                    .AddHeader("Authorization", bearerToken);

                // The book id is part of the path, for example 12 gives api/Book/GetChapters/12.
                result = await client.GetAsync<List<ChapterEntity>>(request);


            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so callers must handle failures
                // themselves.
                Console.WriteLine($"Error fetching books: {ex.Message}");
                throw;
            }
            return result;
        }

        /// <summary>
        /// 获取阅读内容
        /// </summary>
        /// <returns></returns>
        public async Task<BookContentEntity?> GetBookContent(int ChapterId)
        {

      

            string str = "";
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            // The int chapter id is appended to the path, for example 42 gives
            // api/Book/GetBookContent/42. Unlike the other book methods, this request goes through
            // the injected client.
            request.Route = "api/Book/GetBookContent/"+ ChapterId;
            request.ContentType = "application/json";
            request.Parameter = str;

            return await this.client.ExecuteAsync<BookContentEntity>(request);
        }



        /// <summary>
        /// Posts to the delete-session route with the session id appended to the path as is, and
        /// returns the server's int result.
        /// </summary>
        public async Task<int> DeleSession(string sessionId)
        {
            string str = "";
            BaseRequest request = new BaseRequest();
            request.Method = Method.Post;
            request.Route = "api/Quiz/DeleSession/"+ sessionId;
            request.ContentType = "application/json";
            request.Parameter = str;

            return await this.client.ExecuteAsync<int>(request);
        }

        /// <summary>
        /// Any failure, whether in the request, in reading a null response or in building the Uri
        /// from imageData, is caught and yields (null, null). Callers therefore test the tuple's
        /// items for null instead of catching exceptions.
        /// </summary>
        public async Task<(ImageSource? CaptchaImage, string? CaptchaId)> GetCaptchaAsync()
        {
            try
            {
                BaseRequest request = new BaseRequest();
                request.Method = Method.Get;
                request.Route = "api/Captcha/GenerateNewCaptcha";
                request.ContentType = "application/json";

                // If this returns null, reading CaptchaId throws a NullReferenceException, which
                // the catch below turns into (null, null).
                var result = await this.client.ExecuteAsyncGet<CaptchaResponse?>(request);

                // 验证器识别码
                var captchaId = result.CaptchaId;

                // 加载图像数据
                var captchaImage = ImageSource.FromUri(new Uri(result.imageData));

                return (captchaImage, captchaId);
            }
            catch (Exception)
            {
                return (null, null);
            }
        }

        /// <summary>
        /// Returns false in three cases that callers cannot tell apart: an exception, a null
        /// response, or a response whose IsValid is false.
        /// </summary>
        public async Task<bool> ValidateCaptchaAsync(string captchaId, int userAnswer)
        {
            try
            {
                // The answer is wrapped in a ValidateRequest, so the JSON body carries the
                // properties CaptchaId and UserAnswer.
                var request = new ValidateRequest
                {
                    CaptchaId = captchaId,
                    UserAnswer = userAnswer
                };

                var requestJson = JsonConvert.SerializeObject(request);
                BaseRequest request2 = new BaseRequest();
                request2.Method = Method.Post;
                request2.Route = "api/Captcha/validate" ;
                request2.ContentType = "application/json";
                request2.Parameter = requestJson;

                var result= await this.client.ExecuteAsync<ValidateResponse?>(request2);;
                // The null-conditional read with ?? false maps a missing response to false instead
                // of throwing.
                return result?.IsValid ?? false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取今日卦象统计
        /// </summary>
        /// <returns></returns>
        public async Task<TodayStatisticsEntity?> GetTodayStatistics()
        {
            // Any exception during the GET is caught and turned into null, which looks the same to
            // the caller as a null result from the client.
            try
            {
                BaseRequest request = new BaseRequest();
                request.Method = Method.Get;
                request.Route = "api/Gua/GetTodayStatistics";
                request.ContentType = "application/json";

                return await this.client.ExecuteAsyncGet<TodayStatisticsEntity?>(request);
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}
