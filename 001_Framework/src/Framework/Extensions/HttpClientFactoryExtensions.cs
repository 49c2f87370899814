/*
 * Wraps IHttpClientFactory in extension methods that send GET, POST, PUT and DELETE requests. Each
 * verb comes in a blocking form that returns the converted reply and a fire-and-forget form that
 * hands the reply to a callback. Every public method creates a client, adds headers, builds the
 * body and the target URL, then passes them to one private job method per verb and mode. The jobs
 * convert the reply according to a result kind derived from TResult, and send failures to per-call
 * handlers or, failing those, to global ones. Init sets the static base URL, default headers,
 * handlers and retry settings, and only the callback forms retry.
 */
using Framework.Models;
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
    public static class HttpClientFactoryExtensions
    {
        /// <summary>
        /// Only the exception handlers take part here; httpExceptionAction and failedAction are not
        /// used. The per-call handler wins over the global one, and the result is always
        /// default(TResult).
        /// </summary>
        private static TResult HandelException<TResult>(Exception ex, Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Action failedAction = null)
        {
            //按照优先级顺序执行
            if (exceptionAction != null)
            {
                exceptionAction(ex);
            }
            else if (ExceptionAction != null)
            {
                ExceptionAction(ex);
            }

            // Callers can't tell a failure from a real reply that converts to the same value; for
            // example, an int result of 0 may mean either.
            return default(TResult);
        }

        /// <summary>
        /// 获取返回类型
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        private static ResultType GetResultType(this Type t)
        {
            // String is a class, so it has to be tested first; otherwise it would fall into the
            // Class branch and be parsed as JSON instead of passed through as raw text.
            if (t == typeof(string)) return ResultType.Other;

            // Only the immediate base type's name is compared. MemoryStream (base Stream) maps to
            // Stream, byte[] and any other array such as int[] (base Array) map to Byte, and other
            // classes map to Class.
            var info = t.GetTypeInfo();
            if (info.IsClass)
            {
                // A class derived from a Stream subclass has that subclass as its base name, for
                // example MemoryStream, so it does not match here and maps to Class.
                if (info.BaseType.Name == "Stream")
                {
                    return ResultType.Stream;
                }
                else if (info.BaseType.Name.Trim() == "Array") return ResultType.Byte;
                else return ResultType.Class;
            }
            else
            {
                // Value types, enums and interfaces land here; their value is later made from the
                // body text by Convert.ChangeType, so a body of "42" becomes int 42 and "true"
                // becomes bool true.
                return ResultType.Other;
            }
        }

        #region AsyncPost

        /// <summary>
        /// 异步Json_Http_Post方法
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void PostJsonAsync<TEntity, TResult>(
            this IHttpClientFactory factory,
            string url,
            TEntity entity,
            Action<TResult> action,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // The try covers only the synchronous setup: client creation, headers, JSON
            // serialisation and URL building. Failures there go to the global ExceptionAction
            // alone, never to exceptionAction, and action is not called. The job returns at its
            // first await, so request failures are handled inside the job rather than here.
            try
            {
                // Each call takes a fresh client from the factory. It is not wrapped in using
                // because the job keeps sending with it, including any retries, after this method
                // has returned.
                var client = factory.CreateClient();
                // Headers go on the client's DefaultRequestHeaders, so they apply to this request
                // and to every retry sent through the same client.
                BuildHeader(client, header);
                // The entity is serialised once. The same UTF-8 application/json text is reused by
                // every retry.
                StringContent httpContent = new StringContent(entity.ToJson(), Encoding.UTF8, "application/json");
                // The attempt count starts at 0. With AutoRepeatCount set to 2, a request that
                // keeps failing with a status such as 500 is sent three times before it is
                // reported.
                PostAsyncJob(client, BuildUrl(url, baseUrl), httpContent, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步String_Http_Post方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="action"></param>
        /// <param name="header"></param>
        /// <param name="baseUrl"></param>
        /// <param name="contentType"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void PostStringAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            string entity,
            Action<TResult> action,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null,
            string contentType = "application/json")
        {
            // The caller supplies ready-made text and its media type. A malformed contentType
            // makes StringContent throw here, before any request goes out, and only the global
            // handler hears of it.
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // A null entity makes StringContent throw ArgumentNullException, which ends in the
                // catch below without sending anything.
                StringContent httpContent = new StringContent(entity, Encoding.UTF8, contentType);
                // Conversion of the reply is chosen by TResult alone, not by the contentType sent.
                PostAsyncJob(client, BuildUrl(url, baseUrl), httpContent, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步FormUrl_Http_Post方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void PostFormUrlAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            Dictionary<string, string> entity,
            Action<TResult> action,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // Setup failures, such as a null entity dictionary, are reported to the global
            // ExceptionAction only.
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // Pairs are encoded as name=value joined by &, with spaces as +. For example,
                // {a:"1", b:"x y"} becomes a=1&b=x+y, sent as application/x-www-form-urlencoded.
                FormUrlEncodedContent httpContent = new FormUrlEncodedContent(entity);
                PostAsyncJob(client, BuildUrl(url, baseUrl), httpContent, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步Stream_Http_Post方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void PostStreamAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            Stream entity,
            Action<TResult> action,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // The request goes out after this method returns, so the caller's stream must stay
            // readable until action or a failure handler has run.
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // StreamContent reads the caller's stream from its current position when the
                // request is actually sent.
                StreamContent httpContent = new StreamContent(entity);
                PostAsyncJob(client, BuildUrl(url, baseUrl), httpContent, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步Byte_Http_Post方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void PostByteAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            Byte[] entity,
            Action<TResult> action,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // No media type is set on the byte body here.
                ByteArrayContent httpContent = new ByteArrayContent(entity);
                // The job runs on without being awaited, so this method returns before the request
                // completes.
                PostAsyncJob(client, BuildUrl(url, baseUrl), httpContent, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步Http_Post方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="client"></param>
        /// <param name="url"></param>
        /// <param name="httpContent"></param>
        /// <param name="resultType"></param>
        /// <param name="action"></param>
        /// <param name="errorCount"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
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
            // Because this is async void, callers can't await it or see when it completes.
            // Outcomes arrive only through action, httpExceptionAction or exceptionAction, which
            // may run on a different thread from the original caller.
            try
            {
                // A transport failure or a timeout throws here and goes to the catch, where it may
                // be retried. A reply with any status code returns normally.
                HttpResponseMessage response = await client.PostAsync(url, httpContent);
                // Success means a status code from 200 through 299. Every other status, including
                // redirects the handler did not follow, takes the failure branch.
                if (response.IsSuccessStatusCode)
                {
                    // The reply has arrived, so a failure in conversion or in action is reported, not
                    // sent again.
                    errorCount = AutoRepeatCount;
                    // The conversion is awaited so that its exceptions, and any thrown by action,
                    // are raised inside this try rather than lost.
                    await HandelSuccessAsync(resultType, response, action);
                }
                else
                {
                    // The lambda captures this attempt's errorCount, so a resend starts at
                    // errorCount + 1. HandelEnsureSuccessAsync runs the lambda only for statuses
                    // other than 401 and 502, and only while the count is still below
                    // AutoRepeatCount.
                    HandelEnsureSuccessAsync(response, errorCount, httpExceptionAction, () =>
                    {
                        // The resend reuses the same client, URL and content object, and it is
                        // itself async void, so this attempt ends without waiting for it.
                        PostAsyncJob(client, url, httpContent, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                    });
                }
            }
            catch (Exception ex)
            {
                // Exceptions from conversion or from the caller's action also arrive here; they
                // are reported without a retry, since the count was set to AutoRepeatCount.
                HandelExceptionAsync(errorCount, ex, httpExceptionAction, exceptionAction, () =>
                {
                    // Any exception type is retried while the count allows, for example a refused
                    // connection or a timeout. Each resend gets errorCount + 1, just as on the
                    // status path.
                    PostAsyncJob(client, url, httpContent, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                });
            }
        }

        #endregion

        #region SyncPost
        /// <summary>
        /// 同步Json_Http_Post方法
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="header"></param>
        /// <param name="baseUrl"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult PostJson<TEntity, TResult>(
            this IHttpClientFactory factory,
            string url,
            TEntity entity,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // Anything escaping PostJob or the setup is reported only to the global
            // ExceptionAction and turned into default(TResult). Failures of the request itself are
            // already caught inside PostJob.
            try
            {
                // The client is disposed when PostJob returns, which is after the reply has been
                // read and converted.
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    StringContent httpContent = new StringContent(entity.ToJson(), Encoding.UTF8, "application/json");
                    // Exactly one request is sent on this path, whatever AutoRepeatCount is.
                    return PostJob<TResult>(client, BuildUrl(url, baseUrl), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                // A failed call looks the same to the caller as a reply that converts to the
                // default value.
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步String_Http_Post方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="header"></param>
        /// <param name="baseUrl"></param>
        /// <param name="contentType"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult PostString<TResult>(
            this IHttpClientFactory factory,
            string url,
            string entity,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null,
            string contentType = "application/json")
        {
            // Same flow as PostJson, except that the body text and its media type come from the
            // caller unchanged.
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    // A null entity or a malformed contentType throws here and ends in the catch
                    // below as default(TResult).
                    StringContent httpContent = new StringContent(entity, Encoding.UTF8, contentType);
                    return PostJob<TResult>(client, BuildUrl(url, baseUrl), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步FormUrl_Http_Post方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult PostFormUrl<TResult>(
            this IHttpClientFactory factory,
            string url,
            Dictionary<string, string> entity,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // Form fields are URL-encoded into the body; a null dictionary throws before any
            // request is made.
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    // For example, {id:"7", q:"a b"} is sent as id=7&q=a+b.
                    FormUrlEncodedContent httpContent = new FormUrlEncodedContent(entity);
                    return PostJob<TResult>(client, BuildUrl(url, baseUrl), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步Stream_Http_Post方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult PostStream<TResult>(
            this IHttpClientFactory factory,
            string url,
            Stream entity,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // The caller's stream is read to its end during the blocking call below, starting from
            // its current position.
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    // The StreamContent is never disposed in this method, so the caller's stream
                    // is not closed through it here.
                    StreamContent httpContent = new StreamContent(entity);
                    return PostJob<TResult>(client, BuildUrl(url, baseUrl), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步Byte_Http_Post方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult PostByte<TResult>(
            this IHttpClientFactory factory,
            string url,
            Byte[] entity,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // The byte array becomes the body as is, with no media type set.
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    ByteArrayContent httpContent = new ByteArrayContent(entity);
                    return PostJob<TResult>(client, BuildUrl(url, baseUrl), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步Http_Post方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="client"></param>
        /// <param name="url"></param>
        /// <param name="httpContent"></param>
        /// <param name="resultType"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        private static TResult PostJob<TResult>(
            HttpClient client,
            string url,
            HttpContent httpContent,
            ResultType resultType,
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // The calling thread blocks on .Result until the reply arrives. Failures from the task
            // come wrapped in AggregateException, so that is the type exceptionAction receives
            // for, say, a refused connection.
            try
            {
                HttpResponseMessage response = client.PostAsync(url, httpContent).Result;
                if (response.IsSuccessStatusCode)
                {
                    // Conversion runs inside the try, so a body that can't be converted ends as
                    // default(TResult) through HandelException rather than propagating.
                    return HandelSuccess<TResult>(resultType, response);
                }
                else
                {
                    // Every status outside 200–299 goes to httpExceptionAction or the global
                    // HttpExceptionAction and yields default(TResult); exceptionAction is not
                    // called for it.
                    return HandelEnsureSuccess<TResult>(response, httpExceptionAction);
                }
            }
            catch (Exception ex)
            {
                // The per-call exceptionAction sees this exception first, else the global
                // ExceptionAction. The caller gets default(TResult), for example null for classes
                // and 0 for int.
                return HandelException<TResult>(ex, httpExceptionAction, exceptionAction);
            }
        }

        #endregion

        #region FilePost

        /// <summary>
        /// 异步PostFile方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="files"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="contentType"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void PostFileAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            Dictionary<string, string> entity,
            List<string> files,
            Action<TResult> action,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null,
            string contentType = "text/json")
        {
            // Text fields and files are gathered into one multipart/form-data body before the
            // request starts. Every file is read fully into memory here, so a missing or
            // unreadable file throws before sending and is reported only to the global
            // ExceptionAction.
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // contentType sets the Accept header, the reply format asked for, not the body's
                // type; the multipart content supplies its own Content-Type with a boundary. A
                // value that isn't a valid media type makes the constructor throw.
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(contentType));

                // The multipart content generates its own boundary string that separates the
                // parts.
                MultipartFormDataContent content = new MultipartFormDataContent();

                //文本参数加入请求
                foreach (var key in entity.Keys)
                {
                    // Each field becomes a part with Content-Disposition form-data and name set to
                    // the key, holding the UTF-8 bytes of the value. For example, {"id":"7"}
                    // yields a part named id containing "7". A null dictionary or a null value
                    // throws.
                    ByteArrayContent dataContent = new ByteArrayContent(Encoding.UTF8.GetBytes(entity[key]))
                    {
                        Headers =
                        {
                            ContentDisposition=new ContentDispositionHeaderValue("form-data")
                            {
                                Name=key
                            }
                        }
                    };
                    content.Add(dataContent);
                }

                //文件参数加入请求
                foreach (var file in files)
                {
                    // Every file part uses the same field name "file" and differs only in
                    // FileName. For paths dir/a.txt and dir/b.png the server sees two "file" parts
                    // named a.txt and b.png. No Content-Type is set on these parts.
                    ByteArrayContent fileContent = new ByteArrayContent(System.IO.File.ReadAllBytes(file))
                    {
                        Headers =
                        {
                            ContentDisposition=new ContentDispositionHeaderValue("form-data")
                            {
                                Name="file",
                                FileName=Path.GetFileName(file)
                            }
                        }
                    };
                    content.Add(fileContent);
                }

                // The whole multipart body is reused unchanged if the job retries.
                PostAsyncJob(client, BuildUrl(url, baseUrl), content, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 同步PostFile方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="files"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="contentType"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult PostFile<TResult>(
            this IHttpClientFactory factory,
            string url,
            Dictionary<string, string> entity,
            List<string> files,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null,
            string contentType = "text/json")
        {
            // Builds the same multipart body as PostFileAsync, but sends once and blocks for the
            // result. The client is disposed only after the reply has been converted.
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    // The Accept value is added to this client's default headers next to those
                    // from BuildHeader.
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(contentType));

                    MultipartFormDataContent content = new MultipartFormDataContent();

                    //文本参数加入请求
                    foreach (var key in entity.Keys)
                    {
                        ByteArrayContent dataContent = new ByteArrayContent(Encoding.UTF8.GetBytes(entity[key]))
                        {
                            Headers =
                            {
                                ContentDisposition=new ContentDispositionHeaderValue("form-data")
                                {
                                    Name=key
                                }
                            }
                        };
                        content.Add(dataContent);
                    }

                    //文件参数加入请求
                    foreach (var file in files)
                    {
                        // Files are read in list order; the first one that can't be read stops the
                        // call with default(TResult) and sends nothing.
                        ByteArrayContent fileContent = new ByteArrayContent(System.IO.File.ReadAllBytes(file))
                        {
                            Headers =
                            {
                                ContentDisposition=new ContentDispositionHeaderValue("form-data")
                                {
                                    Name="file",
                                    FileName=Path.GetFileName(file)
                                }
                            }
                        };
                        content.Add(fileContent);
                    }

                    // One attempt, with no retry.
                    return PostJob<TResult>(client, BuildUrl(url, baseUrl), content, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        #endregion

        #region AsyncGet

        /// <summary>
        /// 异步Http_Get方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void GetAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            Action<TResult> action,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // GET has no body, so the URL and the headers carry the whole request.
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // Only setup failures are caught here; everything after the job's first await is
                // handled inside GetAsyncJob.
                GetAsyncJob(client, BuildUrl(url, baseUrl), action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步Http_Get方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="param"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void GetAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            List<KeyValuePair<string, string>> param,
            Action<TResult> action,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // The query pairs are applied by a string BuildUrl extension to the already joined
            // base URL and path, so param is added to the combined string.
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // The base URL is joined before the query pairs are added, so a base URL that
                // itself contains a query still comes first.
                GetAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步Http_Get方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="client"></param>
        /// <param name="url"></param>
        /// <param name="action"></param>
        /// <param name="resultType"></param>
        /// <param name="errorCount"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        private static async void GetAsyncJob<TResult>(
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
                // By default GetAsync buffers the whole body before returning, so a Stream result
                // is read from memory.
                HttpResponseMessage response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    // The reply has arrived, so a failure in conversion or in action is reported, not
                    // sent again.
                    errorCount = AutoRepeatCount;
                    // Once a reply has arrived, errorCount has already been set to the retry
                    // limit, so an exception from conversion or from action reaches
                    // exceptionAction rather than causing another GET.
                    await HandelSuccessAsync(resultType, response, action);
                }
                else
                {
                    // 401 and 502 go straight to a status handler. Other failure statuses are
                    // resent while errorCount is below AutoRepeatCount, after the configured
                    // sleep.
                    HandelEnsureSuccessAsync(response, errorCount, httpExceptionAction, () =>
                    {
                        // Each resend is a fresh async void call with the same client and URL, so
                        // the earlier attempt finishes immediately.
                        GetAsyncJob(client, url, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                    });
                }
            }
            catch (Exception ex)
            {
                // A transport failure with no reply counts against the same limit as failure
                // statuses.
                HandelExceptionAsync(errorCount, ex, httpExceptionAction, exceptionAction, () =>
                {
                    GetAsyncJob(client, url, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                });
            }
        }

        #endregion

        #region SyncGet

        /// <summary>
        /// 同步Http_Get方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult Get<TResult>(
            this IHttpClientFactory factory,
            string url,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // Any exception not handled inside GetJob becomes default(TResult) after the global
            // ExceptionAction has seen it.
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    // GetJob sends exactly one request and ignores the retry settings.
                    return GetJob<TResult>(client, BuildUrl(url, baseUrl), GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步Http_Get方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="param"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult Get<TResult>(
            this IHttpClientFactory factory,
            string url,
            List<KeyValuePair<string, string>> param,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    // The query pairs are added after the base URL and path are joined, as in the
                    // callback form.
                    return GetJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步Http_Get方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="client"></param>
        /// <param name="url"></param>
        /// <param name="resultType"></param>
        /// <param name="errorCount"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        private static TResult GetJob<TResult>(
            HttpClient client,
            string url,
            ResultType resultType,
            int errorCount = 0,
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                // The calling thread blocks here until the whole reply has been received.
                HttpResponseMessage response = client.GetAsync(url).Result;
                if (response.IsSuccessStatusCode)
                {
                    // The reply is converted while the client from the using block in the caller
                    // is still alive.
                    return HandelSuccess<TResult>(resultType, response);
                }
                else
                {
                    // A failure status is reported to a handler and turned into default(TResult);
                    // it never reaches exceptionAction.
                    return HandelEnsureSuccess<TResult>(response, httpExceptionAction);
                }
            }
            catch (Exception ex)
            {
                // The exception here is usually an AggregateException from .Result, wrapping the
                // real cause.
                return HandelException<TResult>(ex, httpExceptionAction, exceptionAction);
            }
        }

        #endregion

        #region AsyncDelete

        /// <summary>
        /// 异步Http_Delete方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void DeleteAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            Action<TResult> action,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // Only setup failures reach this catch, and only the global handler sees them.
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // The job starts the request and this method returns before the reply arrives.
                DeleteAsyncJob(client, BuildUrl(url, baseUrl), action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步Http_Delete方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="param"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void DeleteAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            List<KeyValuePair<string, string>> param,
            Action<TResult> action,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // Query pairs are added after the base URL and path are joined.
                DeleteAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步Http_Delete方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="client"></param>
        /// <param name="url"></param>
        /// <param name="action"></param>
        /// <param name="resultType"></param>
        /// <param name="errorCount"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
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
            // Same retry scheme as the GET and POST jobs: errorCount starts at 0 and grows by one
            // per resend, up to AutoRepeatCount.
            try
            {
                // A refused connection or a timeout throws here; a reply with any status returns
                // normally.
                HttpResponseMessage response = await client.DeleteAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    // The reply has arrived, so a failure in conversion or in action is reported, not
                    // sent again.
                    errorCount = AutoRepeatCount;
                    // Awaited so that conversion errors and exceptions from action stay within
                    // this try.
                    await HandelSuccessAsync(resultType, response, action);
                }
                else
                {
                    // The lambda resends the DELETE with errorCount + 1 if
                    // HandelEnsureSuccessAsync allows another attempt.
                    HandelEnsureSuccessAsync(response, errorCount, httpExceptionAction, () =>
                    {
                        DeleteAsyncJob(client, url, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                    });
                }
            }
            catch (Exception ex)
            {
                // With AutoRepeatCount 1, a first transport failure is resent once, and a second
                // failure is passed to exceptionAction or the global ExceptionAction.
                HandelExceptionAsync(errorCount, ex, httpExceptionAction, exceptionAction, () =>
                {
                    DeleteAsyncJob(client, url, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                });
            }
        }

        #endregion

        #region SyncDelete

        /// <summary>
        /// 同步Http_Delete方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult Delete<TResult>(
            this IHttpClientFactory factory,
            string url,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // A blocking DELETE that returns the converted reply, or default(TResult) after a
            // failure has been reported.
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    // One attempt only; a failure status comes back as default(TResult) after a
                    // handler has run.
                    return DeleteJob<TResult>(client, BuildUrl(url, baseUrl), GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步Http_Delete方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="param"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult Delete<TResult>(
            this IHttpClientFactory factory,
            string url,
            List<KeyValuePair<string, string>> param,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    // The query pairs go onto the URL after the base URL is joined.
                    return DeleteJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步Http_Delete方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="client"></param>
        /// <param name="url"></param>
        /// <param name="resultType"></param>
        /// <param name="errorCount"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        private static TResult DeleteJob<TResult>(
            HttpClient client,
            string url,
            ResultType resultType,
            int errorCount = 0,
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                // Blocks until the DELETE reply arrives; transport errors surface wrapped in
                // AggregateException.
                HttpResponseMessage response = client.DeleteAsync(url).Result;
                if (response.IsSuccessStatusCode)
                {
                    return HandelSuccess<TResult>(resultType, response);
                }
                else
                {
                    // Every failure status, whether 401, 502 or any other, is handled the same way
                    // here.
                    return HandelEnsureSuccess<TResult>(response, httpExceptionAction);
                }
            }
            catch (Exception ex)
            {
                // The per-call exceptionAction is preferred to the global one, and the result is
                // default(TResult).
                return HandelException<TResult>(ex, httpExceptionAction, exceptionAction);
            }
        }

        #endregion

        #region AsyncPut

        /// <summary>
        /// 异步Json_Http_Put方法
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="param"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void PutJsonAsync<TEntity, TResult>(
            this IHttpClientFactory factory,
            string url,
            TEntity entity,
            Action<TResult> action,
            List<KeyValuePair<string, string>> param = null,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // Unlike the POST forms, every PUT form also takes query pairs, which are added after
            // the base URL and path have been joined.
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // The JSON text is built once and resent unchanged on any retry.
                StringContent httpContent = new StringContent(entity.ToJson(), Encoding.UTF8, "application/json");
                PutAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步String_Http_Put方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="param"></param>
        /// <param name="action"></param>
        /// <param name="header"></param>
        /// <param name="baseUrl"></param>
        /// <param name="contentType"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void PutStringAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            string entity,
            Action<TResult> action,
            List<KeyValuePair<string, string>> param = null,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null,
            string contentType = "application/json")
        {
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // A null entity or an invalid contentType throws here and goes to the global
                // ExceptionAction only.
                StringContent httpContent = new StringContent(entity, Encoding.UTF8, contentType);
                PutAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步FormUrl_Http_Put方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="param"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void PutFormUrlAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            Dictionary<string, string> entity,
            Action<TResult> action,
            List<KeyValuePair<string, string>> param = null,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // A null dictionary throws ArgumentNullException here, before any request is sent.
                FormUrlEncodedContent httpContent = new FormUrlEncodedContent(entity);
                PutAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步Stream_Http_Put方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="param"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void PutStreamAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            Stream entity,
            Action<TResult> action,
            List<KeyValuePair<string, string>> param = null,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                // The stream is read when the request is actually sent, after this method has
                // returned, so it must stay readable until then.
                StreamContent httpContent = new StreamContent(entity);
                PutAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步Byte_Http_Put方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="param"></param>
        /// <param name="action"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static void PutByteAsync<TResult>(
            this IHttpClientFactory factory,
            string url,
            Byte[] entity,
            Action<TResult> action,
            List<KeyValuePair<string, string>> param = null,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                var client = factory.CreateClient();
                BuildHeader(client, header);
                ByteArrayContent httpContent = new ByteArrayContent(entity);
                PutAsyncJob(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, action, GetResultType(typeof(TResult)), 0, httpExceptionAction, exceptionAction, header);
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
            }
        }

        /// <summary>
        /// 异步Http_Put方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="client"></param>
        /// <param name="url"></param>
        /// <param name="httpContent"></param>
        /// <param name="action"></param>
        /// <param name="resultType"></param>
        /// <param name="errorCount"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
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
            try
            {
                // Same flow as the other callback jobs: a reply with any status comes back here,
                // and only transport failures throw.
                HttpResponseMessage response = await client.PutAsync(url, httpContent);
                if (response.IsSuccessStatusCode)
                {
                    // The reply has arrived, so a failure in conversion or in action is reported, not
                    // sent again.
                    errorCount = AutoRepeatCount;
                    // errorCount was raised to the limit just before this, so a failed conversion
                    // is reported, not resent.
                    await HandelSuccessAsync(resultType, response, action);
                }
                else
                {
                    // 401 and 502 are never resent; any other failure status is resent while
                    // errorCount is below AutoRepeatCount.
                    HandelEnsureSuccessAsync(response, errorCount, httpExceptionAction, () =>
                    {
                        // The same content object is sent again on every attempt.
                        PutAsyncJob(client, url, httpContent, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                    });
                }
            }
            catch (Exception ex)
            {
                // With the default AutoRepeatCount of 0, the first exception is reported straight
                // away.
                HandelExceptionAsync(errorCount, ex, httpExceptionAction, exceptionAction, () =>
                {
                    PutAsyncJob(client, url, httpContent, action, resultType, errorCount + 1, httpExceptionAction, exceptionAction, header);
                });
            }
        }

        #endregion

        #region SyncPut

        /// <summary>
        /// 同步Json_Http_Put方法
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="param"></param>
        /// <param name="header"></param>
        /// <param name="baseUrl"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult PutJson<TEntity, TResult>(
            this IHttpClientFactory factory,
            string url,
            TEntity entity,
            List<KeyValuePair<string, string>> param = null,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            // A blocking PUT that sends JSON and returns the converted reply, or default(TResult)
            // on failure.
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    StringContent httpContent = new StringContent(entity.ToJson(), Encoding.UTF8, "application/json");
                    // One request is sent; AutoRepeatCount has no effect on this path.
                    return PutJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步String_Http_Put方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="param"></param>
        /// <param name="header"></param>
        /// <param name="baseUrl"></param>
        /// <param name="contentType"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult PutString<TResult>(
            this IHttpClientFactory factory,
            string url,
            string entity,
            List<KeyValuePair<string, string>> param = null,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null,
            string contentType = "application/json")
        {
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    StringContent httpContent = new StringContent(entity, Encoding.UTF8, contentType);
                    // The caller's contentType labels the body only; conversion of the reply still
                    // depends on TResult alone.
                    return PutJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步FormUrl_Http_Put方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="param"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult PutFormUrl<TResult>(
            this IHttpClientFactory factory,
            string url,
            Dictionary<string, string> entity,
            List<KeyValuePair<string, string>> param = null,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    FormUrlEncodedContent httpContent = new FormUrlEncodedContent(entity);
                    // The body holds the URL-encoded form; the query pairs go on the URL.
                    return PutJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步Stream_Http_Put方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="param"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult PutStream<TResult>(
            this IHttpClientFactory factory,
            string url,
            Stream entity,
            List<KeyValuePair<string, string>> param = null,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    StreamContent httpContent = new StreamContent(entity);
                    // The stream is consumed during this blocking call.
                    return PutJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步Byte_Http_Put方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="factory"></param>
        /// <param name="url"></param>
        /// <param name="entity"></param>
        /// <param name="param"></param>
        /// <param name="baseUrl"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        public static TResult PutByte<TResult>(
            this IHttpClientFactory factory,
            string url,
            Byte[] entity,
            List<KeyValuePair<string, string>> param = null,
            string baseUrl = "",
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                using (var client = factory.CreateClient())
                {
                    BuildHeader(client, header);
                    ByteArrayContent httpContent = new ByteArrayContent(entity);
                    // The byte array is sent as is, with no media type.
                    return PutJob<TResult>(client, BuildUrl(url, baseUrl).BuildUrl(param), httpContent, GetResultType(typeof(TResult)), httpExceptionAction, exceptionAction, header);
                }
            }
            catch (Exception ex)
            {
                //全局异常处理
                ExceptionAction?.Invoke(ex);
                return default(TResult);
            }
        }

        /// <summary>
        /// 同步Http_Put方法
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="client"></param>
        /// <param name="url"></param>
        /// <param name="httpContent"></param>
        /// <param name="resultType"></param>
        /// <param name="header"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        private static TResult PutJob<TResult>(
            HttpClient client,
            string url,
            HttpContent httpContent,
            ResultType resultType,
            Action<HttpStatusCode, string> httpExceptionAction = null,
            Action<Exception> exceptionAction = null,
            Dictionary<string, string> header = null)
        {
            try
            {
                // Blocks until the PUT reply arrives.
                HttpResponseMessage response = client.PutAsync(url, httpContent).Result;
                if (response.IsSuccessStatusCode)
                {
                    return HandelSuccess<TResult>(resultType, response);
                }
                else
                {
                    // Failure statuses are reported once and give default(TResult); there is no
                    // resend here.
                    return HandelEnsureSuccess<TResult>(response, httpExceptionAction);
                }
            }
            catch (Exception ex)
            {
                // The caller's exceptionAction is preferred over the global ExceptionAction.
                return HandelException<TResult>(ex, httpExceptionAction, exceptionAction);
            }
        }

        #endregion

        #region 扩展方法

        /// <summary>
        /// 签名
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="entity"></param>
        private static void Sign<TEntity>(ApiModelBase<TEntity> entity)
        {
            if (!string.IsNullOrEmpty(SignKey) && string.IsNullOrEmpty(entity.Sign))
                entity.Sign = entity.MakeSign();
        }

        /// <summary>
        /// 生成签名
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        private static string MakeSign<T>(this ApiModelBase<T> data)
        {
            return $"{data.Ticket}{data.Version}{data.Token}{SignKey}".ToMD5();
        }

        /// <summary>
        /// 构建Url
        /// </summary>
        /// <param name="url"></param>
        /// <param name="baseUrl"></param>
        /// <returns></returns>
        private static string BuildUrl(string url, string baseUrl)
        {
            // The two parts are joined by plain concatenation with no separator handling: "A/" and
            // "b" give "A/b", while "A" and "b" give "Ab". A null or empty baseUrl selects the
            // static BaseUrl; if Init never ran, BaseUrl is null and the result is url alone.
            if (string.IsNullOrEmpty(baseUrl))
                return BaseUrl + url;
            else
                return baseUrl + url;
        }

        /// <summary>
        /// 构建头部
        /// </summary>
        /// <param name="header"></param>
        private static void BuildHeader(HttpClient client, Dictionary<string, string> header)
        {
            // Per-call headers are added first, so they win over the globals added below.
            // DefaultRequestHeaders.Add checks the name, and a content header such as Content-Type
            // makes it throw InvalidOperationException, which the public method's catch reports.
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
                    // A global header is added only when no header with the same key is present
                    // yet. For example, per-call {X:1} with global {X:2, Y:3} sends X:1 and Y:3.
                    if (client.DefaultRequestHeaders.Where(s => s.Key == item.Key).Count() == 0)
                        client.DefaultRequestHeaders.Add(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// 封装-处理请求成功返回
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="response"></param>
        /// <returns></returns>
        private static async Task HandelSuccessAsync<TResult>(ResultType resultType, HttpResponseMessage response, Action<TResult> action)
        {
            // A null action skips the whole invocation, including evaluation of its argument, so
            // the body is neither read nor converted. Every ResultType value has a case; any other
            // value would do nothing.
            switch (resultType)
            {
                // Class results are parsed from the body text by FromJson. A parse failure
                // propagates to the job's catch and is reported there.
                case ResultType.Class: action?.Invoke((await response.Content.ReadAsStringAsync()).FromJson<TResult>()); break;
                // Covers string and value types. Body "42" with TResult int gives 42, while "abc"
                // throws FormatException; because the count is already at the limit, that
                // exception is reported rather than retried.
                case ResultType.Other: action?.Invoke((TResult)Convert.ChangeType(await response.Content.ReadAsStringAsync(), typeof(TResult))); break;
                // The whole body is read as bytes before the conversion to TResult.
                case ResultType.Byte: action?.Invoke((TResult)Convert.ChangeType(await response.Content.ReadAsByteArrayAsync(), typeof(TResult))); break;
                // The body stream is handed over as read; no copy is made here.
                case ResultType.Stream: action?.Invoke((TResult)Convert.ChangeType(await response.Content.ReadAsStreamAsync(), typeof(TResult))); break;
            }
        }

        /// <summary>
        /// 封装-处理请求错误返回
        /// </summary>
        /// <param name="response"></param>
        private static void HandelEnsureSuccessAsync(HttpResponseMessage response, int errorCount, Action<HttpStatusCode, string> httpExceptionAction = null, Action failedAction = null)
        {
            //授权异常或服务网关异常
            if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.BadGateway)
            {
                //按照优先级顺序执行
                if (httpExceptionAction != null)
                {
                    // The reply body is read synchronously with .Result so it can be passed to the
                    // handler as text.
                    httpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
                else if (HttpExceptionAction != null)
                {
                    HttpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
            }
            else
            {
                // With AutoRepeatCount 2, errorCount 0 and 1 pass this test and resend, and 2
                // fails it and reports. A persistent 500 is therefore sent three times and
                // reported once. With the default of 0, nothing is retried.
                if (AutoRepeatCount > errorCount)
                {
                    // This increment only changes the local parameter copy. The next attempt's
                    // count comes from the errorCount + 1 written in the caller's retry lambda.
                    errorCount++;

                    //重试间隔
                    if (AutoRepeatCountInterval > 0)
                        System.Threading.Thread.Sleep(AutoRepeatCountInterval);

                    // failedAction is the job's lambda and starts the next attempt with errorCount
                    // + 1. It runs after Thread.Sleep, which blocks the thread running this
                    // continuation for AutoRepeatCountInterval milliseconds (1000 by default).
                    failedAction?.Invoke();
                }
                else //异常
                {
                    //按照优先级顺序执行
                    if (httpExceptionAction != null)
                    {
                        // If neither handler is set, nothing reports the failure and action is
                        // never called, so the caller sees no outcome at all.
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
        /// 封装-处理请求异常返回
        /// </summary>
        /// <param name="ex"></param>
        private static void HandelExceptionAsync(int errorCount, Exception ex, Action<HttpStatusCode, string> httpExceptionAction = null, Action<Exception> exceptionAction = null, Action failedAction = null)
        {
            // This follows the same count rule as for HTTP status failures. An exception from
            // handling the success result (a failed conversion, or one thrown by the caller's
            // action) comes with the count at AutoRepeatCount, so it is reported, not retried.
            if (AutoRepeatCount > errorCount)
            {
                // This changes only the local copy; the next attempt's count comes from the
                // lambda.
                errorCount++;

                //重试间隔
                if (AutoRepeatCountInterval > 0)
                    System.Threading.Thread.Sleep(AutoRepeatCountInterval);

                // The resend starts only after the optional sleep, so attempts are spaced at least
                // AutoRepeatCountInterval milliseconds apart.
                failedAction?.Invoke();
            }
            else
            {
                //按照优先级顺序执行
                if (exceptionAction != null)
                {
                    // Exceptions caught around an await arrive unwrapped, for example
                    // HttpRequestException for a refused connection or TaskCanceledException for a
                    // timeout.
                    exceptionAction(ex);
                }
                else if (ExceptionAction != null)
                {
                    ExceptionAction(ex);
                }
            }
        }

        /// <summary>
        /// 封装-处理请求成功返回
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="response"></param>
        /// <returns></returns>
        private static TResult HandelSuccess<TResult>(ResultType resultType, HttpResponseMessage response)
        {
            // Same dispatch as HandelSuccessAsync, but each read blocks with .Result and the
            // converted value is returned instead of passed to a callback.
            switch (resultType)
            {
                // A body that isn't valid JSON for TResult throws, and the calling job turns that
                // into default(TResult).
                case ResultType.Class: return response.Content.ReadAsStringAsync().Result.FromJson<TResult>();
                // For example, body "3.5" with TResult double gives 3.5, while with TResult int it
                // throws FormatException and the call yields 0.
                case ResultType.Other: return (TResult)Convert.ChangeType(response.Content.ReadAsStringAsync().Result, typeof(TResult));
                case ResultType.Byte: return (TResult)Convert.ChangeType(response.Content.ReadAsByteArrayAsync().Result, typeof(TResult));
                case ResultType.Stream: return (TResult)Convert.ChangeType(response.Content.ReadAsStreamAsync().Result, typeof(TResult));
                // Reached only for a value outside the four cases; the exception would be caught
                // by the calling job and end as default(TResult).
                default: throw new Exception("不支持的返回类型");
            }
        }

        /// <summary>
        /// 封装-处理请求错误返回
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="response"></param>
        /// <returns></returns>
        private static TResult HandelEnsureSuccess<TResult>(HttpResponseMessage response, Action<HttpStatusCode, string> httpExceptionAction = null)
        {
            //授权异常或服务网关异常
            if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.BadGateway)
            {
                //按优先级执行
                if (httpExceptionAction != null)
                {
                    // 401 and 502 get the same treatment as other failure statuses on this path.
                    httpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
                else if (HttpExceptionAction != null)
                {
                    HttpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
            }
            else
            {
                // Every failure status reaches a handler here, and none is resent, unlike the
                // callback forms.
                if (httpExceptionAction != null)
                {
                    httpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
                else if (HttpExceptionAction != null)
                {
                    HttpExceptionAction(response.StatusCode, response.Content.ReadAsStringAsync().Result);
                }
            }

            // The same return for every status, reached whether or not a handler ran.
            return default(TResult);
        }

        #endregion

        /// <summary>
        /// 返回类型
        /// </summary>
        private enum ResultType { Stream, Byte, Class, Other }

        /// <summary>
        /// 请求基本URL
        /// </summary>
        static string BaseUrl;

        /// <summary>
        /// 简单签名密钥
        /// </summary>
        static string SignKey;
        /// <summary>
        /// 异常处理动作-优先级1
        /// </summary>
        static Action<HttpStatusCode, string> HttpExceptionAction = null;
        /// <summary>
        /// 异常处理动作-优先级2
        /// </summary>
        static Action<Exception> ExceptionAction = null;
        /// <summary>
        /// 自动重复请求动作
        /// </summary>
        static int AutoRepeatCount = 0;
        /// <summary>
        /// 自动重复请求动作间隔
        /// </summary>
        static int AutoRepeatCountInterval = 1000;  //间隔时间单位毫秒,默认1000

        /// <summary>
        /// Global default headers from Init. BuildHeader adds them only for names a call did not
        /// set itself; null means none.
        /// </summary>
        static Dictionary<string, string> HttpHeader = null;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="baseUrl"></param>
        /// <param name="signKey"></param>
        /// <param name="httpExceptionAction"></param>
        /// <param name="exceptionAction"></param>
        /// <param name="autoRepeatCount"></param>
        /// <param name="autoRepeatCountInterval"></param>
        /// <param name="httpHeader"></param>
        public static void Init(string baseUrl, string signKey, Action<HttpStatusCode, string> httpExceptionAction
        , Action<Exception> exceptionAction, int autoRepeatCount = 0, int autoRepeatCountInterval = 1000, Dictionary<string, string> httpHeader = null)
        {
            // Init replaces every setting at once. A null handler clears that global, and a null
            // httpHeader removes the global headers.
            BaseUrl = baseUrl;
            SignKey = signKey;
            // The global status handler, used whenever a call passes no httpExceptionAction of its
            // own.
            HttpExceptionAction = httpExceptionAction;
            // The global exception handler. It is also the only one that sees failures during
            // setup in the public methods.
            ExceptionAction = exceptionAction;
            // Callback jobs read this value each time a failure occurs, so a later Init changes
            // retries already in flight. A value of 0 or less disables resends.
            AutoRepeatCount = autoRepeatCount;
            // Milliseconds passed to Thread.Sleep before each resend; 0 or less skips the wait.
            AutoRepeatCountInterval = autoRepeatCountInterval;
            // The headers dictionary is stored by reference, so later changes to it affect
            // requests created afterwards.
            HttpHeader = httpHeader;
        }

    }
}
