/*
 * Sends REST requests to one base address through a RestSharp client and turns a 200 reply into a
 * caller-chosen type with Newtonsoft.Json. All instances share one static client. SetToken
 * rebuilds it with the bearer header and a ten-minute timeout. Each Execute method builds a
 * request from a BaseRequest, optionally adds credentials or extra parameters, and sends it
 * through that shared client.
 */
using RestSharp;
using System;
using System.Net;
using System.Threading.Tasks;
using Entity;
using System.Collections.Generic;

namespace APIServeric
{
    public class HttpRestClient
    {
        private readonly string apiUrl;
        /// <summary>
        /// Static, so it is shared by every instance; the last constructor or SetToken call decides
        /// which client all requests use.
        /// </summary>
        protected static RestClient? client;
        public string? Token;

        public HttpRestClient(string apiUrl)
        {
            this.apiUrl = apiUrl;
            // Replaces the shared client with one that has no default headers, so a token set
            // earlier by any instance is dropped until SetToken runs again.
            client = new RestClient();
        }

        /// <summary>
        /// 设置Token
        /// </summary>
        public void SetToken()
        {
            // StatisticalEntity.Token is read once, at call time, so this must run after that
            // token is set, and again whenever it changes.
            RestClientOptions restClient = new RestClientOptions(apiUrl)
            {
                Timeout = TimeSpan.FromMinutes(10)
            };

            string Token = "Bearer " + StatisticalEntity.Token;

            client = new RestClient(restClient);

            client.AddDefaultHeader("Authorization", Token);
        }

        /// <summary>
        /// 异步请求
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="baseRequest"></param>
        /// <returns></returns>
        public async Task<T?> ExecuteAsync<T>(BaseRequest baseRequest)
        {
            // The address is plain string concatenation, so the separating slash must come from
            // apiUrl or from Route.
            RestRequest request = new RestRequest(new Uri(apiUrl + baseRequest.Route), baseRequest.Method);

            request.AddHeader("Content-Type", baseRequest.ContentType);

            if (baseRequest.Parameter != null)
            {
                request.AddBody(baseRequest.Parameter);
            }

            var result = await client!.ExecuteAsync(request);

            // Only status 200 counts as success; 201, 204, error codes or a failed send give
            // default(T), which is null for reference types.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                T obj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(result.Content!)!;
                return obj;
            }
            return default(T);
        }

        public async Task<T?> ExecuteAsyncGet<T>(BaseRequest baseRequest)
        {
            // Unlike ExecuteAsync, no Content-Type header is set here.
            RestRequest request = new RestRequest(new Uri(apiUrl + baseRequest.Route), baseRequest.Method);

            if (baseRequest.Parameter != null)
            {
                request.AddBody(baseRequest.Parameter);
            }

            var result = await client!.ExecuteAsync(request);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                T obj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(result.Content!)!;
                return obj;
            }
            return default(T);
        }

        /// <summary>
        /// The caller chooses through T what the reply is deserialized into.
        /// </summary>
        public async Task<T?> LoginingApp<T>(BaseRequest baseRequest,string userName,string password)
        {
            RestRequest request = new RestRequest(new Uri(apiUrl + baseRequest.Route), baseRequest.Method);

            request.AddHeader("Content-Type", baseRequest.ContentType);

            if (baseRequest.Parameter != null)
            {
                request.AddBody(baseRequest.Parameter);
            }

            // The credentials go in as named request parameters beside any body.
            request.AddParameter("UserName", userName);
            request.AddParameter("Password", password);

            var result = await client!.ExecuteAsync(request);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                T? obj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(result.Content!)!;
                return obj;
            }
            return default;
        }

        /// <summary>
        /// 携带自定义参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="baseRequest"></param>
        /// <returns></returns>
        public async Task<T?> ExecuteAsync<T>(BaseRequest baseRequest,Dictionary<string,string> dic)
        {
            RestRequest request = new RestRequest(new Uri(apiUrl + baseRequest.Route), baseRequest.Method);

            request.AddHeader("Content-Type", baseRequest.ContentType);

            if (baseRequest.Parameter != null)
            {
                request.AddBody(baseRequest.Parameter);
            }

            // Each pair becomes a request parameter; an empty dictionary gives the same request as
            // the overload without it.
            foreach (KeyValuePair<string,string> item in dic)
            {
                request.AddParameter(item.Key, item.Value);
            }

            var result = await client!.ExecuteAsync(request);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                T obj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(result.Content!)!;
                return obj;
            }
            return default(T);
        }
    }
}
