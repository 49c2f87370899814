/*
 * Wraps HttpClient in static POST, PUT, GET and DELETE helpers. Each comes in two forms: a
 * callback form that returns at once, and a blocking form that returns the converted reply. Init
 * stores process-wide defaults in static fields that later calls read: base url, status and
 * exception handlers, retry count and pause, and default headers. Calls made before Init see no
 * base url, no handlers and no retries. Each public method builds a client, headers, url and body,
 * then hands them to a per-verb job. GetResultType picks how the reply body becomes TResult, and
 * the Handel methods turn a success, a failing status or an exception into a callback, a retry or
 * a default value. Only the callback jobs retry, up to AutoRepeatCount times with a sleep between
 * attempts, and they never retry 401 or 502.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Framework.Extensions
{
    /// <summary>
    /// httpClient 扩展
    /// </summary>
    public static class HttpClientExtensions
    {
        #region Init 服务器配置
        /// <summary>
        /// Default prefix that BuildUrl puts before relative urls when a call passes no baseUrl. It
        /// stays null until Init runs, and joining null to a string leaves the relative url as it
        /// was.
        /// </summary>
        private static string BaseUrl;
        /// <summary>
        /// Pause before each retry, in milliseconds, passed to Thread.Sleep. It blocks whichever
        /// thread runs the failed job's continuation, and zero or less skips the pause. Init
        /// overwrites the starting value of 1000.
        /// </summary>
        private static int AutoRepeatCountInterval = 1000;//调用接口重试的间隔时间（毫秒）
        /// <summary>
        /// Process-wide fallback for failing HTTP statuses. It receives the status code and the
        /// response body as text, and is used only when a call passes no httpExceptionAction of its
        /// own.
        /// </summary>
        private static Action<HttpStatusCode, string> HttpExceptionAction;
        /// <summary>
        /// Process-wide fallback for exceptions. The catch blocks of the public wrappers use only
        /// this field and ignore the per-call exceptionAction. The Handel methods fall back to it
        /// only when no per-call handler was given.
        /// </summary>
        private static Action<Exception> ExceptionAction;
        /// <summary>
        /// How many extra attempts a callback job may make after its first send. It is 0 until Init
        /// runs, so nothing is retried before then. Example: a value of 2 allows at most three
        /// sends of one request.
        /// </summary>
        private static int AutoRepeatCount;//报错重试次数
        /// <summary>
        /// Headers that BuildHeader adds to every client after the per-call headers, skipping keys
        /// the call already set. Null means there are no default headers.
        /// </summary>
        private static Dictionary<string, string> HttpHeader = null;

        /// <summary>
        /// 服务器配置
        /// </summary>
        /// <param name="baseUrl">当前服务器地址</param>
        /// <param name="httpExceptionAction">http 系列错误根据Code进行处理</param>
        /// <param name="exceptionAction">以上两个参数也可以在此方法传入,但一定要传入，因为内部做了错误处理</param>
        /// <param name="autoRepeatCount">设为0,500错误不会自动重试 大于0时自动重试次数</param>
        public static void Init(string baseUrl, Action<HttpStatusCode, string> httpExceptionAction, Action<Exception> exceptionAction, int autoRepeatCount = 0, int autoRepeatCountInterval = 1000, Dictionary<string, string> httpHeader = null)
        {
            // Init only assigns and checks nothing, and it may be called again. Later requests
            // then use the new values, and running retry chains read AutoRepeatCount and
            // AutoRepeatCountInterval afresh on each attempt.
            BaseUrl = baseUrl;
            HttpExceptionAction = httpExceptionAction;
            ExceptionAction = exceptionAction;
            AutoRepeatCount = autoRepeatCount;
            AutoRepeatCountInterval = autoRepeatCountInterval;
            // The dictionary is kept by reference, so later changes the caller makes to it show up
            // in the headers of later requests.
            HttpHeader = httpHeader;
        }
        #endregion

        #region POST

        #region post异步
        #region Json对象
        /// <summary>
        /// 执行POST请求,异步执行
        /// </summary>
        /// <typeparam name="TEntity">参数类型</typeparam>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="action">回调函数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void PostJsonAsync<TEntity, TResult>(string url, TEntity entity, Action<TResult> action, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                // The client is not disposed here. PostAsyncJob keeps using it after this method
                // returns, including for every retry, and a disposed client would make the pending
                // send and its retries fail.
                var client = new HttpClient();
                // Headers go on DefaultRequestHeaders, so they stay with this client for the first
                // send and for every retry. Add throws for a name that belongs on content, such as
                // Content-Type, which sends control to the catch below before any request goes
                // out.
                BuildHeader(client, header);
                // The body is the string returned by entity.ToJson(), encoded as UTF-8 and
                // labelled application/json.
                var httpContent = new StringContent(entity.ToJson(), Encoding.UTF8, "application/json");
                // PostAsyncJob is async void and runs up to its first await, so the send has
                // started when this method returns. The result reaches the caller only through
                // action, and the retry count starts at 0.
                PostAsyncJob(client, BuildUrl(url, baseUrl), httpContent, action, GetResultType(typeof(TResult)), 0,
                    httpExceptionAction, exceptionAction, header);//开始进行POST请求
            }
            catch (Exception ex)
            {
                // Only failures raised before the job's first await arrive here, such as a header
                // Add or content construction throwing. If Init set no handler, the error is
                // dropped and action is never called.
                ExceptionAction?.Invoke(ex);
            }
        }

        #endregion
        #region String

        /// <summary>
        /// 执行POST请求,异步执行
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="action">回调函数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        /// <param name="contentType">数据提交方式 text/plain 或者 application/json</param>
        public static void PostStringAsync<TResult>(string url, string entity, Action<TResult> action, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null, string contentType = "application/json")
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);
                // The string is sent as it is in UTF-8, and contentType only labels it. A null
                // entity makes StringContent throw ArgumentNullException, which the catch below
                // hands to the Init handler.
                var httpContent = new StringContent(entity, Encoding.UTF8, contentType);
                PostAsyncJob(client, BuildUrl(url, baseUrl), httpContent, action, GetResultType(typeof(TResult)),
                    0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                // As in the other wrappers, the per-call exceptionAction passed to this method
                // plays no part here; only the Init handler sees this error.
                ExceptionAction?.Invoke(ex);
            }
        }
        #endregion

        #region FormUrl
        /// <summary>
        /// 执行POST请求,异步执行
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="action">回调函数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,最好在服务器前端处理,因为只能有一次回调.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void PostFormUrlAsync<TResult>(string url, Dictionary<string, string> entity, Action<TResult> action, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);
                // FormUrlEncodedContent joins the pairs as key=value with & and labels the body
                // application/x-www-form-urlencoded. Example: {a:"1", b:"x y"} gives a=1&b=x+y. A
                // null dictionary throws here, before any send.
                var httpContent = new FormUrlEncodedContent(entity);
                PostAsyncJob(client, BuildUrl(url, baseUrl), httpContent, action, GetResultType(typeof(TResult)),
                    0, httpExceptionAction, exceptionAction, header);//开始进行POST请求
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
            }
        }
        #endregion

        #region Stream
        /// <summary>
        /// POST请求使用流,异步执行post请求
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="action">回调函数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,最好在服务器前端处理,因为只能有一次回调.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void PostStreamAsync<TResult>(string url, Stream entity, Action<TResult> action, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);

                // StreamContent reads the stream from its current position when the request is
                // sent, not here, so the caller must keep the stream open and at that position
                // until the job has sent it.
                var httpContent = new StreamContent(entity);
                PostAsyncJob(client, BuildUrl(url, baseUrl), httpContent, action, GetResultType(typeof(TResult)),
                    0, httpExceptionAction, exceptionAction, header);//开始进行POST请求
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
            }
        }
        #endregion

        #region Byte[]

        /// <summary>
        /// POST请求使用字节数组,异步执行post请求
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="action">回调函数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void PostByteAsync<TResult>(string url, byte[] entity, Action<TResult> action, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);

                // ByteArrayContent sets no Content-Type for the body, so the only headers sent
                // with it are those added by BuildHeader.
                var httpContent = new ByteArrayContent(entity);
                PostAsyncJob(client, BuildUrl(url, baseUrl), httpContent, action, GetResultType(typeof(TResult)),
                    0, httpExceptionAction, exceptionAction, header);//开始进行POST请求
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
            }
        }
        #endregion

        /// <summary>
        /// 异步执行POST请求.异常错误或者请求错误会导致函数不能执行
        /// </summary>
        /// <typeparam name="TResult">返回值类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="httpContent">传入给服务器的数据</param>
        /// <param name="action">回调函数</param>
        /// <param name="client">HttpClient对象</param>
        /// <param name="resultType">返回值类型</param>
        /// <param name="errorCount">错误次数</param>
        /// <param name="httpExceptionAction">http请求错误时的委托,如果传入null,则调用默认配置文件中设置的,否则优先使用传入的</param>
        /// <param name="exceptionAction">报错异常时触发的委托 如果传入null则调用配置文件中的,否则优先调用传入的</param>
        /// <param name="header">http头属性</param>
        private static async void PostAsyncJob<TResult>(
            HttpClient client,
            string url,
            HttpContent httpContent,
            Action<TResult> action,
            ResultType resultType,
            int errorCount = 0,
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // Callers do not wait on this async void method. Exceptions inside it never reach the
            // public wrapper's catch; they are reported only through HandelExceptionAsync.
            try
            {
                //发送请求完成
                var response = await client.PostAsync(url, httpContent);
                // IsSuccessStatusCode is true for 200 through 299; any other status goes to the
                // else branch.
                if (response.IsSuccessStatusCode)
                {
                    //成功,那么执行action回调,完成请求
                    // The reply has arrived, so a failure in conversion or in action is reported, not
                    // sent again.
                    errorCount = AutoRepeatCount;
                    // HandelSuccessAsync reads the body in the form chosen by GetResultType and
                    // calls action. Awaiting it here keeps exceptions from conversion or from the
                    // callback inside this try block.
                    await HandelSuccessAsync(resultType, response, action);
                }
                else
                {
                    // The lambda captures this attempt's errorCount. HandelEnsureSuccessAsync uses
                    // that count to decide whether to call the lambda or report the status; for
                    // 401 and 502 it reports at once.
                    HandelEnsureSuccessAsync(response, errorCount, httpExceptionAction, () =>
                    {
                        // Retries pass on the call's own handlers and header.
                        PostAsyncJob(client, url, httpContent, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                    });
                }
            }
            catch (Exception ex)
            {
                // Example with AutoRepeatCount 2: if the connection is refused on attempts 0, 1
                // and 2, three sends are made. The exception from the last attempt then goes to
                // exceptionAction, or to the Init handler if none was passed.
                HandelExceptionAsync(errorCount, ex, httpExceptionAction, exceptionAction, () =>
                {
                    // Each retry is a fresh async void call that is not awaited. This catch
                    // finishes before the next attempt's outcome is known, and the chain ends once
                    // errorCount reaches AutoRepeatCount.
                    PostAsyncJob(client, url, httpContent, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                });
            }
        }
        #endregion

        #region post同步
        #region Json对象

        /// <summary>
        /// 执行POST请求,同步返回结果
        /// </summary>
        /// <typeparam name="TEntity">参数类型</typeparam>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult PostJson<TEntity, TResult>(this string url, TEntity entity, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            // Declared as an extension on string, so it can be called as
            // "api/item".PostJson<TEntity, TResult>(entity). It is the only public helper here
            // declared that way.
            try
            {
                // The client lives only for this call. PostJob blocks until the send and the body
                // read are done, so disposing the client after it returns does not cut the request
                // short.
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);
                    var httpContent = new StringContent(entity.ToJson(), Encoding.UTF8, "application/json");
                    // The blocking path never retries. PostJob makes one send and turns a failing
                    // status or an exception into a handler call plus default(TResult).
                    return PostJob<TResult>(client, BuildUrl(url, baseUrl), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);//开始进行POST请求
                }
            }
            catch (Exception ex)
            {
                // Reached only for failures outside PostJob, which catches its own, such as header
                // or content construction throwing.
                ExceptionAction?.Invoke(ex);
                // default(TResult) is null for classes and zero or false for value types, so a
                // null or zero result may mean the call failed.
                return default(TResult);
            }
        }

        #endregion
        #region String
        /// <summary>
        /// 执行POST请求,使用String数据
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        /// <param name="contentType">数据提交方式 text/plain 或者 application/json</param>
        public static TResult PostString<TResult>(string url, string entity, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null, string contentType = "application/json")
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);
                    // The body is the raw string; contentType only labels it and defaults to
                    // application/json, so pass text/plain to send it as plain text.
                    var httpContent = new StringContent(entity, Encoding.UTF8, contentType);
                    return PostJob<TResult>(client, BuildUrl(url, baseUrl), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                // The caller gets the default value after the Init exception handler, if any, has
                // run.
                return default(TResult);
            }
        }
        #endregion

        #region Form Url
        /// <summary>
        /// 执行POST请求,同步返回结果,使用FormUrl
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult PostFormUrl<TResult>(string url, Dictionary<string, string> entity, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);
                    // The body is form-encoded as in PostFormUrlAsync. Because the input is a
                    // Dictionary, each field name appears at most once.
                    var httpContent = new FormUrlEncodedContent(entity);
                    return PostJob<TResult>(client, BuildUrl(url, baseUrl), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);//开始进行POST请求
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                // A null dictionary reaches this catch from the FormUrlEncodedContent constructor
                // without any request being sent.
                return default(TResult);
            }
        }
        #endregion

        #region Stream
        /// <summary>
        /// POST请求使用流,同步返回结果
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult PostStream<TResult>(string url, Stream entity, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);

                    // The stream is read from its current position during the blocking send inside
                    // PostJob.
                    var httpContent = new StreamContent(entity);
                    return PostJob<TResult>(client, BuildUrl(url, baseUrl), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }
        #endregion

        #region Byte[]

        /// <summary>
        /// POST请求使用字节数组,同步返回请求结果
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult PostByte<TResult>(string url, byte[] entity, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);

                    // A null array makes ByteArrayContent throw ArgumentNullException before any
                    // send, so the catch below returns default(TResult).
                    var httpContent = new ByteArrayContent(entity);
                    return PostJob<TResult>(client, BuildUrl(url, baseUrl), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }
        #endregion

        /// <summary>
        /// 发起单独的POST请求,同步返回请求结果,请求失败或者报错,函数会执行不下去
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="client">Client对象</param>
        /// <param name="url">完整的Url</param>
        /// <param name="httpContent">传入给服务器的数据</param>
        /// <param name="resultType">返回类型</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误,如果传入null则调用配置文件中设置过的委托,否则优先使用传入的</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理,如果传入null则调用配置文件中设置过的委托,否则优先使用传入的</param>
        /// <param name="header">http头属性</param>
        private static TResult PostJob<TResult>(HttpClient client, string url, HttpContent httpContent, ResultType resultType, Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            // PostAsync(...).Result blocks the calling thread. A failed send then surfaces as an
            // AggregateException with the real cause in InnerException, and that wrapper is what
            // the handlers receive.
            try
            {
                //开始请求
                var response = client.PostAsync(url, httpContent).Result;//开始请求
                if (response.IsSuccessStatusCode)
                {
                    // Conversion errors inside HandelSuccess throw out of this try into the catch
                    // below, so they are reported rather than returned.
                    return HandelSuccess<TResult>(resultType, response);
                }
                // For any status outside 200 through 299, the handler gets the status and the
                // body, and the caller gets default(TResult).
                return HandelEnsureSuccess<TResult>(response, httpExceptionAction);
            }
            catch (Exception ex)
            {
                // failedAction is null, so HandelException only reports the exception and never
                // sends again.
                return HandelException<TResult>(ex, httpExceptionAction, exceptionAction, null);
            }
        }
        #endregion
        #endregion

        #region POST FILE <需要文件字典,文件路径集合+单位;点击事件提交多个or文件夹搜索提交>
        /// <summary>
        /// 执行POST File请求,异步执行post请求
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="files">文件路径集合</param>
        /// <param name="action">回调函数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,最好在服务器前端处理,因为只能有一次回调.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        /// <param name="contentType">数据提交方式 text/plain 或者 application/json</param>
        public static void PostFileAsync<TResult>(string url, Dictionary<string, string> entity, List<string> files, Action<TResult> action, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null, string contentType = "text/json")
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);

                //post数据采用form-data格式组织
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(contentType));
                // The Accept header added just above carries contentType (default text/json) and
                // states the reply format wanted. The request body itself is multipart/form-data,
                // with a boundary generated by MultipartFormDataContent.
                var content = new MultipartFormDataContent();
                // A null entity throws NullReferenceException at entity.Keys, and a null files
                // list throws at the loop below. Both go to the catch with no request sent.
                foreach (var key in entity.Keys)
                {
                    // Each value is sent as raw UTF-8 bytes with no Content-Type on its part.
                    // Example: {"title":"a b"} gives one part named title holding the three bytes
                    // of that text.
                    var dataContent = new ByteArrayContent(Encoding.UTF8.GetBytes(entity[key]));
                    // Each field is a form-data part named by its key.
                    dataContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        Name = key
                    };
                    content.Add(dataContent);
                }
                // Each path is read fully into memory before the send starts. A missing or
                // unreadable file throws here, and the whole request is abandoned in the catch.
                foreach (var file in files)
                {
                    var fileContent = new ByteArrayContent(File.ReadAllBytes(file));
                    // File parts are form-data parts named "file", with their file name.
                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        Name = "file",
                        FileName = Path.GetFileName(file)
                    };
                    // Every file part has the same name, file, so the server receives them all
                    // under that one field. Only the last segment of each path is sent, so
                    // C:\data\a.txt goes out as a.txt.
                    content.Add(fileContent);
                }

                // The multipart content goes to the same PostAsyncJob as the other POST helpers,
                // so each retry sends the same parts again.
                PostAsyncJob(client, BuildUrl(url, baseUrl), content, action, GetResultType(typeof(TResult)), 0,
                    httpExceptionAction, exceptionAction, header);//开始进行POST请求

            }
            catch (Exception ex)
            {
                // File read errors and null inputs from the loops above end here, and only the
                // Init handler hears of them.
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 执行POST File请求,同步返回结果
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="files">文件路径集合</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,最好在服务器前端处理,因为只能有一次回调.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        /// <param name="contentType">数据提交方式 text/plain 或者 application/json</param>
        public static TResult PostFile<TResult>(string url, Dictionary<string, string> entity, List<string> files, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null, string contentType = "text/json")
        {
            try
            {
                // Headers, Accept and parts are built the same way as in PostFileAsync. Only the
                // send differs: it blocks in PostJob and returns the converted reply.
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);
                    //post数据采用form-data格式组织
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(contentType));
                    var content = new MultipartFormDataContent();
                    foreach (var key in entity.Keys)
                    {
                        var dataContent = new ByteArrayContent(Encoding.UTF8.GetBytes(entity[key]));
                        dataContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = key
                        };
                        content.Add(dataContent);
                    }
                    foreach (var file in files)
                    {
                        // File.ReadAllBytes keeps each whole file in memory until the request
                        // completes, so memory use grows with the total size of all files.
                        var fileContent = new ByteArrayContent(File.ReadAllBytes(file));
                        fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "file",
                            FileName = Path.GetFileName(file)
                        };
                        content.Add(fileContent);
                    }

                    // A failing status or send exception returns default(TResult) from PostJob.
                    // File reads above fail earlier and reach the catch below instead.
                    return PostJob<TResult>(client, BuildUrl(url, baseUrl), content, GetResultType(typeof(TResult))
                        , httpExceptionAction, exceptionAction, header);//开始进行POST请求
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                // Same default value as a failed send, so a caller cannot tell from the return
                // alone whether a file was missing or the server refused the request.
                return default(TResult);
            }

        }
        #endregion

        #region Get
        #region 异步
        /// <summary>
        /// 异步发送Get请求
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="action">回调函数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void GetAsync<TResult>(string url, Action<TResult> action, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);
                // No body is sent, so the url and the headers are the only inputs. The job starts
                // with errorCount 0 and retries in the same way as the POST job.
                GetAsyncJob(client, BuildUrl(url, baseUrl), action, GetResultType(typeof(TResult)), 0,
                    httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步Get请求
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="param">Get请求参数列表.不允许为null</param>
        /// <param name="action">回调函数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,最好在服务器前端处理,因为只能有一次回调.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void GetAsync<TResult>(string url, List<KeyValuePair<string, string>> param, Action<TResult> action, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);
                // The query list is added by a separate BuildUrl extension on the already combined
                // url. The two-argument BuildUrl runs first, so a relative url gets its base
                // before the parameters are appended.
                GetAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), action, GetResultType(typeof(TResult)), 0,
                    httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                // An exception while building the url or headers lands here, and no request is
                // made.
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步执行GET请求
        /// </summary>
        /// <typeparam name="TResult">返回值类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="action">回调函数</param>
        /// <param name="client">HttpClient对象</param>
        /// <param name="resultType">返回值类型</param>
        /// <param name="errorCount">错误次数</param>
        /// <param name="httpExceptionAction">http请求错误时的委托,如果传入null,则调用默认配置文件中设置的,否则优先使用传入的</param>
        /// <param name="exceptionAction">报错异常时触发的委托 如果传入null则调用配置文件中的,否则优先调用传入的</param>
        /// <param name="header">http头属性</param>
        private static async void GetAsyncJob<TResult>(HttpClient client, string url, Action<TResult> action,
            ResultType resultType, int errorCount = 0, Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            // Same flow as PostAsyncJob with GetAsync in place of PostAsync. Since there is no
            // body, a retry needs only the client and the url again.
            try
            {
                //发送请求完成
                var response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    //成功,那么执行action回调,完成请求
                    // The reply has arrived, so a failure in conversion or in action is reported, not
                    // sent again.
                    errorCount = AutoRepeatCount;
                    await HandelSuccessAsync(resultType, response, action);
                }
                else
                {
                    // 401 and 502 go straight to a handler. Other failing statuses sleep for
                    // AutoRepeatCountInterval and call GetAsyncJob again until AutoRepeatCount is
                    // used up.
                    HandelEnsureSuccessAsync(response, errorCount, httpExceptionAction, () =>
                    {
                        GetAsyncJob(client, url, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                    });
                }
            }
            catch (Exception ex)
            {
                // Example with AutoRepeatCount 1 and a name lookup failure: attempt 0 fails,
                // sleeps and retries, then attempt 1 fails. Since 1 > 1 is false, the exception
                // goes to exceptionAction or the Init handler.
                HandelExceptionAsync(errorCount, ex, httpExceptionAction, exceptionAction, () =>
                {
                    GetAsyncJob(client, url, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                });
            }
        }
        #endregion

        #region 同步
        /// <summary>
        /// 同步发送get请求并返回结果
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult Get<TResult>(string url, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);
                    // GetJob makes one blocking request; this path never retries, whatever
                    // AutoRepeatCount is.
                    return GetJob<TResult>(client, BuildUrl(url, baseUrl), GetResultType(typeof(TResult)), 0,
                        httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                // Only failures from building the url or headers reach this catch; GetJob handles
                // send errors itself.
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步发送Get请求
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="param">Get请求参数列表.不允许为null</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,最好在服务器前端处理,因为只能有一次回调.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult Get<TResult>(string url, List<KeyValuePair<string, string>> param, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);
                    // The url is fully built before the client sends anything, so an exception
                    // while building it reaches the catch below with no request made.
                    return GetJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), GetResultType(typeof(TResult)),
                        0, httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 发起单独的GET请求,同步返回请求结果,请求失败或者报错,函数会执行不下去
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="client">Client对象</param>
        /// <param name="url">完整的Url</param>
        /// <param name="resultType">返回类型</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误,如果传入null则调用配置文件中设置过的委托,否则优先使用传入的</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理,如果传入null则调用配置文件中设置过的委托,否则优先使用传入的</param>
        /// <param name="header">http头属性</param>
        private static TResult GetJob<TResult>(HttpClient client, string url, ResultType resultType, int errorCount = 0,
            Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                // GetAsync(url).Result blocks until the reply headers arrive or the send fails. A
                // timeout from HttpClient.Timeout, 100 seconds by default, also surfaces here as
                // an exception.
                var response = client.GetAsync(url).Result;
                if (response.IsSuccessStatusCode)
                {
                    return HandelSuccess<TResult>(resultType, response);
                }
                // A failing status is reported through the handler with the body as text, and the
                // call returns the default value.
                return HandelEnsureSuccess<TResult>(response, httpExceptionAction);
            }
            catch (Exception ex)
            {
                // Send failures and conversion failures alike end here as a single report, and the
                // return value is default(TResult).
                return HandelException<TResult>(ex, httpExceptionAction, exceptionAction, null);
            }
        }
        #endregion
        #endregion

        #region Delete
        #region 异步
        /// <summary>
        /// 异步发送Delete请求
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="action">回调函数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void DeleteAsync<TResult>(string url, Action<TResult> action, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);
                // A DELETE has no body, but the reply body is still converted to TResult and
                // passed to action.
                DeleteAsyncJob(client, BuildUrl(url, baseUrl), action, GetResultType(typeof(TResult)),
                    0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步Delete请求
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="param">Get请求参数列表.不允许为null</param>
        /// <param name="action">回调函数</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,最好在服务器前端处理,因为只能有一次回调.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void DeleteAsync<TResult>(string url, List<KeyValuePair<string, string>> param, Action<TResult> action, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);

                // The parameter list goes into the query string, since a DELETE here carries no
                // body.
                DeleteAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), action, GetResultType(typeof(TResult)),
                    0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// Mirrors GetAsyncJob with DeleteAsync. A retry sends the DELETE again, so a server that
        /// carried out the first attempt but answered with a failing status receives the delete a
        /// second time.
        /// </summary>
        private static async void DeleteAsyncJob<TResult>(
            HttpClient client,
            string url,
            Action<TResult> action,
            ResultType resultType,
            int errorCount = 0,
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                //发送请求完成
                var response = await client.DeleteAsync(url);
                // Only a 2xx reply leads to action being called; on every other outcome action is
                // never called.
                if (response.IsSuccessStatusCode)
                {
                    //成功,那么执行action回调,完成请求
                    // The reply has arrived, so a failure in conversion or in action is reported, not
                    // sent again.
                    errorCount = AutoRepeatCount;
                    await HandelSuccessAsync(resultType, response, action);
                }
                else
                {
                    // As in the other jobs, 401 and 502 are reported at once, and other statuses
                    // retry while errorCount is below AutoRepeatCount.
                    HandelEnsureSuccessAsync(response, errorCount, httpExceptionAction, () =>
                    {
                        DeleteAsyncJob(client, url, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                    });
                }
            }
            catch (Exception ex)
            {
                // An exception from a send is retried. An exception raised after a 2xx reply
                // arrives here with errorCount already at AutoRepeatCount.
                HandelExceptionAsync(errorCount, ex, httpExceptionAction, exceptionAction, () =>
                {
                    DeleteAsyncJob(client, url, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                });
            }
        }
        #endregion
        #region 同步
        /// <summary>
        /// 同步发送Delete请求
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult Delete<TResult>(string url, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);

                    // DeleteJob blocks for one request and returns the converted reply or
                    // default(TResult).
                    return DeleteJob<TResult>(client, BuildUrl(url, baseUrl), GetResultType(typeof(TResult)), 0,
                        httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步发送Delete请求
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="param">Get请求参数列表.不允许为null</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult Delete<TResult>(string url, List<KeyValuePair<string, string>> param, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);
                    // Same as the overload above, except that the query list is appended to the
                    // combined url before the send.
                    return DeleteJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), GetResultType(typeof(TResult)),
                        0, httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 发起单独的DELETE请求,同步返回请求结果,请求失败或者报错,函数会执行不下去
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="client">Client对象</param>
        /// <param name="url">完整的Url</param>
        /// <param name="resultType">返回类型</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误,如果传入null则调用配置文件中设置过的委托,否则优先使用传入的</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理,如果传入null则调用配置文件中设置过的委托,否则优先使用传入的</param>
        /// <param name="header">http头属性</param>
        private static TResult DeleteJob<TResult>(HttpClient client, string url, ResultType resultType, int errorCount = 0,
            Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                // DeleteAsync(url).Result blocks, and a failed send surfaces as an
                // AggregateException passed on to the handler.
                var response = client.DeleteAsync(url).Result;
                if (response.IsSuccessStatusCode)
                {
                    return HandelSuccess<TResult>(resultType, response);
                }
                return HandelEnsureSuccess<TResult>(response, httpExceptionAction);
            }
            catch (Exception ex)
            {
                // No retry is made on this path, because failedAction is null.
                return HandelException<TResult>(ex, httpExceptionAction, exceptionAction, null);
            }
        }
        #endregion
        #endregion

        #region Put

        #region 异步

        #region json对象
        /// <summary>
        /// 异步发送Put请求,参数Json序列化
        /// </summary>
        /// <typeparam name="TEntity">参数类型</typeparam>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="action">回调函数</param>
        /// <param name="param">Put请求参数列表</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void PutJsonAsync<TEntity, TResult>(string url, TEntity entity, Action<TResult> action, List<KeyValuePair<string, string>> param = null, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);
                var httpContent = new StringContent(entity.ToJson(), Encoding.UTF8, "application/json");
                // Unlike the POST helpers, the PUT helpers also append a query list. param
                // defaults to null and is passed to the BuildUrl extension as given.
                PutAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, action, GetResultType(typeof(TResult)), 0,
                    httpExceptionAction, exceptionAction, header);//开始进行PUT请求
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
            }
        }
        #endregion
        #region Text
        /// <summary>
        /// 异步发送Put请求,参数Text序列化
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="action">回调函数</param>
        /// <param name="param">Put请求参数列表</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void PutStringAsync<TResult>(string url, string entity, Action<TResult> action, List<KeyValuePair<string, string>> param = null, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null, string contentType = "application/json")
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);
                // The body is the raw string labelled with contentType, while param, when given,
                // goes into the query string instead of the body.
                var httpContent = new StringContent(entity, Encoding.UTF8, contentType);
                PutAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, action, GetResultType(typeof(TResult)), 0,
                    httpExceptionAction, exceptionAction, header);//开始进行PUT请求
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
            }
        }
        #endregion
        #region Form-url-Encode
        /// <summary>
        /// 异步发送Put请求,参数Form-url-Encode序列化
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="action">回调函数</param>
        /// <param name="param">Put请求参数列表</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void PutFormUrlAsync<TResult>(string url, Dictionary<string, string> entity
            , Action<TResult> action, List<KeyValuePair<string, string>> param = null, string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);
                // Form fields travel in the body and param travels in the query string, so the
                // same key may appear in both places.
                var httpContent = new FormUrlEncodedContent(entity);
                PutAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, action, GetResultType(typeof(TResult)), 0,
                    httpExceptionAction, exceptionAction, header);//开始进行PUT请求
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
            }
        }
        #endregion
        #region Stream
        /// <summary>
        /// 异步发送Put请求,参数Stream序列化
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="action">回调函数</param>
        /// <param name="param">Put请求参数列表</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void PutStreamAsync<TResult>(string url, Stream entity, Action<TResult> action, List<KeyValuePair<string, string>> param = null, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);

                // The stream is read from its current position when PutAsyncJob sends the request,
                // after this method has returned.
                var httpContent = new StreamContent(entity);
                PutAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);//开始进行PUT请求
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
            }
        }
        #endregion
        #region Byte[]
        /// <summary>
        /// 异步发送Put请求,参数Byte[]序列化
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="action">回调函数</param>
        /// <param name="param">Put请求参数列表</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static void PutByteAsync<TResult>(string url, byte[] entity, Action<TResult> action, List<KeyValuePair<string, string>> param = null, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                var client = new HttpClient();
                BuildHeader(client, header);

                // The body carries no Content-Type, and the query list is added to the url as in
                // the other PUT helpers.
                var httpContent = new ByteArrayContent(entity);
                PutAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);//开始进行PUT请求
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
            }
        }
        #endregion
        #region job
        /// <summary>
        /// 异步执行PUT请求
        /// </summary>
        /// <typeparam name="TResult">返回值类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="httpContent">传入给服务器的数据</param>
        /// <param name="action">回调函数</param>
        /// <param name="client">HttpClient对象</param>
        /// <param name="resultType">返回值类型</param>
        /// <param name="errorCount">错误次数</param>
        /// <param name="httpExceptionAction">http请求错误时的委托,如果传入null,则调用默认配置文件中设置的,否则优先使用传入的</param>
        /// <param name="exceptionAction">报错异常时触发的委托 如果传入null则调用配置文件中的,否则优先调用传入的</param>
        /// <param name="header">http头属性</param>
        private static async void PutAsyncJob<TResult>(
            HttpClient client,
            string url,
            HttpContent httpContent,
            Action<TResult> action,
            ResultType resultType,
            int errorCount = 0,
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // Same flow as PostAsyncJob with PutAsync. The HttpContent built by the wrapper is
            // passed unchanged to each retry.
            try
            {
                //发送请求完成
                var response = await client.PutAsync(url, httpContent);
                // A 2xx reply ends the retry chain: errorCount is set to AutoRepeatCount, and
                // action runs at most once.
                if (response.IsSuccessStatusCode)
                {
                    //成功,那么执行action回调,完成请求
                    // The reply has arrived, so a failure in conversion or in action is reported, not
                    // sent again.
                    errorCount = AutoRepeatCount;
                    await HandelSuccessAsync(resultType, response, action);
                }
                else
                {
                    // A failing status other than 401 or 502 sleeps and then calls PutAsyncJob
                    // again with errorCount + 1 while attempts remain.
                    HandelEnsureSuccessAsync(response, errorCount, httpExceptionAction, () =>
                    {
                        PutAsyncJob(client, url, httpContent, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                    });
                }
            }
            catch (Exception ex)
            {
                // Exceptions follow the same count as failing statuses, so a chain may mix status
                // retries and exception retries up to AutoRepeatCount in total.
                HandelExceptionAsync(errorCount, ex, httpExceptionAction, exceptionAction, () =>
                {
                    PutAsyncJob(client, url, httpContent, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                });
            }
        }
        #endregion
        #endregion

        #region 同步
        #region json对象
        /// <summary>
        /// 同步发送Put请求并返回结果,参数Json序列化
        /// </summary>
        /// <typeparam name="TEntity">参数类型</typeparam>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="param">Put请求参数列表</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult PutJson<TEntity, TResult>(string url, TEntity entity, List<KeyValuePair<string, string>> param = null, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);
                    var httpContent = new StringContent(entity.ToJson(), Encoding.UTF8, "application/json");
                    // PutJob makes one blocking PUT. The JSON body and the query list are both
                    // built before the send starts.
                    return PutJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);//开始进行PUT请求
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }
        #endregion
        #region String
        /// <summary>
        /// 同步发送Put请求并返回结果,参数Text序列化
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="param">Put请求参数列表</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult PutString<TResult>(string url, string entity, List<KeyValuePair<string, string>> param = null, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null, string contentType = "application/json")
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);
                    var httpContent = new StringContent(entity, Encoding.UTF8, contentType);
                    // contentType labels the raw string body and defaults to application/json.
                    return PutJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }
        #endregion
        #region Form-url-Encode
        /// <summary>
        /// 同步发送Put请求并返回结果,参数Form-url-Encode序列化
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="param">Put请求参数列表</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult PutFormUrl<TResult>(string url, Dictionary<string, string> entity
            , List<KeyValuePair<string, string>> param = null, string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);
                    var httpContent = new FormUrlEncodedContent(entity);
                    // The form body and the query string are built separately, so a key may appear
                    // in both places.
                    return PutJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }
        #endregion
        #region Stream
        /// <summary>
        /// 同步发送Put请求并返回结果,参数Stream序列化
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="param">Put请求参数列表</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult PutStream<TResult>(string url, Stream entity, List<KeyValuePair<string, string>> param = null, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);
                    var httpContent = new StreamContent(entity);
                    // The stream is read from its current position during the blocking send.
                    return PutJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }
        #endregion
        #region Byte[]
        /// <summary>
        /// 同步发送Put请求并返回结果,参数Byte[]序列化
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="url">接口地址</param>
        /// <param name="entity">参数</param>
        /// <param name="param">Put请求参数列表</param>
        /// <param name="baseUrl">基础地址,如果配置文件中设置过默认服务器,这里可以不用设置.因为会使用默认服务器</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理</param>
        /// <param name="header">http头属性</param>
        public static TResult PutByte<TResult>(string url, byte[] entity, List<KeyValuePair<string, string>> param = null, string baseUrl = "", Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    BuildHeader(client, header);
                    var httpContent = new ByteArrayContent(entity);
                    // A null array throws ArgumentNullException here and returns default(TResult)
                    // through the catch below.
                    return PutJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }
        #endregion
        /// <summary>
        /// 发起单独的PUT请求,同步返回请求结果,请求失败或者报错,函数会执行不下去
        /// </summary>
        /// <typeparam name="TResult">返回类型</typeparam>
        /// <param name="client">Client对象</param>
        /// <param name="url">完整的Url</param>
        /// <param name="httpContent">传入给服务器的数据</param>
        /// <param name="resultType">返回类型</param>
        /// <param name="httpExceptionAction">http出错处理委托,例如500,401错误,如果传入null则调用配置文件中设置过的委托,否则优先使用传入的</param>
        /// <param name="exceptionAction">报错处理委托,所有http错误.http返回类型 解析错误统一处理,如果传入null则调用配置文件中设置过的委托,否则优先使用传入的</param>
        /// <param name="header">http头属性</param>
        private static TResult PutJob<TResult>(HttpClient client, string url, HttpContent httpContent, ResultType resultType,
            Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Dictionary<string, string> header = null)
        {
            // PutAsync(...).Result blocks; send failures surface as AggregateException, with the
            // cause in InnerException.
            try
            {
                //开始请求
                var response = client.PutAsync(url, httpContent).Result;//开始请求
                if (response.IsSuccessStatusCode)
                {
                    // The reply is converted according to resultType. A conversion exception is
                    // caught below and turned into a report plus default(TResult).
                    return HandelSuccess<TResult>(resultType, response);
                }
                // Every failing status, 401 and 502 included, is reported once, and the default
                // value is returned.
                return HandelEnsureSuccess<TResult>(response, httpExceptionAction);
            }
            catch (Exception ex)
            {
                // failedAction is null, so the exception is reported and not retried.
                return HandelException<TResult>(ex, httpExceptionAction, exceptionAction, null);
            }
        }
        #endregion
        #endregion



        #region 其他通用函数

        private static string BuildUrl(string url, string baseUrl)
        {
            // An absolute url is already whole and is used as it is.
            if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
                return url;
            // An empty per-call baseUrl, the default, falls back to the Init value. A null BaseUrl
            // then leaves the url as it was.
            if (string.IsNullOrEmpty(baseUrl))
                return BaseUrl + url;
            else
                return baseUrl + url;
        }

        private static void BuildHeader(HttpClient client, Dictionary<string, string> header)
        {
            // Per-call headers are added first, so the Init defaults below can check for them and
            // leave them in place.
            if (header != null)
            {
                foreach (var item in header)
                {
                    client.DefaultRequestHeaders.Add(item.Key, item.Value);
                }
            }
            if (HttpHeader != null)
            {
                foreach (var item in HttpHeader)
                {
                    // An Init header is skipped when the call already set a header with exactly
                    // the same key string. Example: Init {Token: a} with per-call {Token: b} sends
                    // only b.
                    if (client.DefaultRequestHeaders.Where(s => s.Key == item.Key).Count() == 0)
                        client.DefaultRequestHeaders.Add(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// 获取返回值类型
        /// </summary>
        /// <returns></returns>
        private static ResultType GetResultType(this Type t)
        {
            // string is checked first because it is a class. Without this check it would fall
            // through to Class and be parsed with FromJson instead of passed back as the raw body.
            if (t == typeof(string))
            {
                return ResultType.Other;
            }
            else
            {
                var typeInfo = t.GetTypeInfo();
                // Value types such as int, bool or DateTime fail IsClass and become Other, so they
                // are converted from the body text with Convert.ChangeType.
                if (typeInfo.IsClass)
                {
                    // Only the name of the direct base type is tested. MemoryStream, whose base is
                    // Stream, becomes Stream, and any array type, whose base is Array, such as
                    // byte[], becomes Byte. Every other class becomes Class.
                    if (typeInfo.BaseType.Name == "Stream")
                    {
                        return ResultType.Stream;
                    }
                    else if (typeInfo.BaseType.Name.Trim() == "Array")
                        return ResultType.Byte;
                    else
                        return ResultType.Class;
                }
                else
                {
                    return ResultType.Other;
                }
            }
        }
        /// <summary>
        /// GetResultType picks one of these for each call, and the success handlers use it to
        /// choose how the body is read and converted.
        /// </summary>
        private enum ResultType
        {
            /// <summary>
            /// Body obtained with ReadAsStreamAsync and given to the callback unread.
            /// </summary>
            Stream,
            /// <summary>
            /// Body read fully into a byte array.
            /// </summary>
            Byte,
            /// <summary>
            /// Body read as text and turned into TResult with FromJson.
            /// </summary>
            Class,
            /// <summary>
            /// Body read as text and converted with Convert.ChangeType; used for string and for
            /// value types.
            /// </summary>
            Other
        }

        #region 异步和同步下的出现http错误,和异常时,异步到同步时的错误处理机制
        /// <summary>
        /// 异步传入同步回调方法,进行http请求成功处理
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="resultType"></param>
        /// <param name="response"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        private static async Task HandelSuccessAsync<TResult>(ResultType resultType, HttpResponseMessage response, System.Action<TResult> action)
        {
            // Each case reads the body only when action is non-null. With a null callback the
            // reply is never read or converted, so no conversion error can occur.
            switch (resultType)
            {
                case ResultType.Class:
                    if (action != null)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        // Any exception from FromJson or from action propagates to the job's
                        // catch, where it is reported rather than retried.
                        action(content.FromJson<TResult>());
                    }
                    break;
                case ResultType.Other:
                    if (action != null)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        // Convert.ChangeType from a string works for string and IConvertible
                        // targets. Example: "true" to bool. Text that cannot be parsed throws, and
                        // that goes to HandelExceptionAsync and its retry count.
                        action((TResult)Convert.ChangeType(content, typeof(TResult)));
                    }
                    break;
                case ResultType.Byte:
                    if (action != null)
                    {
                        var content = await response.Content.ReadAsByteArrayAsync();
                        // When TResult is byte[], the array already has the target type and
                        // Convert.ChangeType passes it through. Other array types such as int[]
                        // cannot be converted from byte[] and throw InvalidCastException.
                        action((TResult)Convert.ChangeType(content, typeof(TResult)));
                    }
                    break;
                case ResultType.Stream:
                    if (action != null)
                    {
                        var stream = await response.Content.ReadAsStreamAsync();
                        // Convert.ChangeType passes the stream through only when its runtime type
                        // is exactly TResult; otherwise it throws InvalidCastException, which the
                        // job's catch reports.
                        action((TResult)Convert.ChangeType(stream, typeof(TResult)));
                    }
                    break;
            }
        }
        /// <summary>
        /// 异步传入同步回调方法,进行http请求失败处理
        /// </summary>
        /// <param name="response"></param>
        /// <param name="errorCount"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="failedAction"></param>
        private static void HandelEnsureSuccessAsync(HttpResponseMessage response, int errorCount,
            Action<HttpStatusCode, string> httpExceptionAction = null, Action failedAction = null)
        {
            // 401 and 502 are reported at once and never retried, whatever errorCount is. If both
            // handlers are null the failure is dropped, and action is never called.
            if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.BadGateway)
            {
                if (httpExceptionAction != null)
                {
                    // The body is read with .Result, blocking the continuation thread until it
                    // arrives, and the handler receives it as text.
                    httpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
                else if (HttpExceptionAction != null)
                {
                    HttpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
            }
            else
            {
                // Example with AutoRepeatCount 3: a 500 on attempts 0, 1 and 2 each triggers a
                // retry. The 500 on attempt 3 fails the test 3 > 3 and is reported, after four
                // sends in all.
                if (AutoRepeatCount > errorCount)
                {
                    // This only changes the local copy. The next attempt's count comes from the
                    // errorCount + 1 in the caller's retry lambda.
                    errorCount++;
                    // Thread.Sleep blocks the thread running this continuation for the whole pause
                    // before failedAction starts the next attempt.
                    if (AutoRepeatCountInterval > 0) System.Threading.Thread.Sleep(AutoRepeatCountInterval);
                    // failedAction re-runs the same job with the same client, url and content. The
                    // job chooses whether to retry; this method only spaces out and counts the
                    // attempts.
                    failedAction?.Invoke();
                }
                else
                {
                    // With no attempts left, the per-call handler takes precedence over the Init
                    // handler, and only one of the two is called.
                    if (httpExceptionAction != null)
                    {
                        httpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                    }
                    else if (HttpExceptionAction != null)
                    {
                        HttpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                    }
                }
            }
        }
        /// <summary>
        /// 异步传入同步回调方法,进行错误处理
        /// </summary>
        /// <param name="errorCount"></param>
        /// <param name="ex"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        /// <param name="failedAction"></param>
        private static void HandelExceptionAsync(int errorCount, Exception ex, Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null, Action failedAction = null)
        {
            // Exceptions (network errors, parse errors inside HandelSuccessAsync, exceptions thrown
            // by the callback) follow the same retry count as failing statuses. The jobs set the
            // count to AutoRepeatCount once a reply has arrived, so only a failed send is retried.
            if (AutoRepeatCount > errorCount)
            {
                errorCount++;
                // The pause comes before failedAction. With the default 1000 ms and
                // AutoRepeatCount 2, a lasting network failure is reported no sooner than two
                // seconds after the first failure.
                if (AutoRepeatCountInterval > 0) System.Threading.Thread.Sleep(AutoRepeatCountInterval);
                failedAction?.Invoke();
            }
            else
            {
                // The exception passed on is the one from the last attempt; exceptions from
                // earlier attempts are not kept.
                if (exceptionAction != null)
                {
                    exceptionAction(ex);
                }
                else if (ExceptionAction != null)
                {
                    ExceptionAction(ex);
                }
            }
        }
        /// <summary>
        /// 同步请求的情况下,http请求成功处理
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="resultType"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        private static TResult HandelSuccess<TResult>(ResultType resultType, HttpResponseMessage response)
        {
            // This mirrors HandelSuccessAsync but blocks on .Result. Parse or conversion errors
            // propagate to the Job method's catch.
            switch (resultType)
            {
                case ResultType.Class:
                    var classContent = response.Content.ReadAsStringAsync().Result;
                    // With Class chosen, the whole body is read as text before FromJson runs, so a
                    // large reply is held in memory as a single string.
                    return classContent.FromJson<TResult>();
                case ResultType.Other:
                    var otherContent = response.Content.ReadAsStringAsync().Result;
                    // Example: TResult int with body "42" gives 42. Body "4.2" throws
                    // FormatException, which the Job's catch reports before returning
                    // default(TResult).
                    return (TResult)Convert.ChangeType(otherContent, typeof(TResult));
                case ResultType.Byte:
                    var byteContent = response.Content.ReadAsByteArrayAsync().Result;
                    // When TResult is byte[], the array is returned unchanged.
                    return (TResult)Convert.ChangeType(byteContent, typeof(TResult));
                case ResultType.Stream:
                    var streamContent = response.Content.ReadAsStreamAsync().Result;
                    // The stream is returned to the caller unread.
                    return (TResult)Convert.ChangeType(streamContent, typeof(TResult));
                default:
                    // C# needs every path to return or throw, and the switch covers only the four
                    // named values.
                    throw new Exception("不支持的返回类型");
            }
        }
        /// <summary>
        /// 同步请求的情况下,http请求失败处理
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="response"></param>
        /// <param name="httpExceptionAction"></param>
        /// <returns></returns>
        private static TResult HandelEnsureSuccess<TResult>(HttpResponseMessage response,
            Action<HttpStatusCode, string> httpExceptionAction = null)
        {
            // Both branches act alike here. With no retry on the blocking path, 401 and 502 need
            // nothing beyond being reported like any other status.
            if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.BadGateway)
            {
                if (httpExceptionAction != null)
                {
                    httpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
                else if (HttpExceptionAction != null)
                {
                    HttpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
            }
            else
            {
                if (httpExceptionAction != null)
                {
                    httpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
                else if (HttpExceptionAction != null)
                {
                    HttpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
            }
            // Returned after the handler has run, so the caller sees any side effects of the
            // handler before it gets the default value.
            return default(TResult);
        }
        /// <summary>
        /// 同步请求的情况下,异常错误处理
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="ex"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        /// <param name="failedAction"></param>
        /// <returns></returns>
        private static TResult HandelException<TResult>(Exception ex, Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null, Action failedAction = null)
        {
            // The call's own exceptionAction wins over the static ExceptionAction from Init.
            if (exceptionAction != null)
            {
                // httpExceptionAction and failedAction play no part here, so an exception on the
                // blocking path is reported once and never retried.
                exceptionAction(ex);
            }
            else if (ExceptionAction != null)
            {
                ExceptionAction(ex);
            }
            // Without a handler, the default value is the only sign of failure, and it looks the
            // same as a reply that held null or zero.
            return default(TResult);
        }
        #endregion
        #endregion
    }
}
