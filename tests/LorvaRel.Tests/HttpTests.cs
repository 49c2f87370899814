/*
 * Tests the Framework HTTP helpers, both the static HttpClientExtensions and the
 * IHttpClientFactory extensions, against a LocalServer. Its handler echoes each request's method,
 * path and body back as JSON, or answers 500 "boom" when the path starts with /fail. Each test
 * calls Init with the server URL, the handlers and the retry settings it needs, then sends
 * requests and reads server.Hits to count what actually reached the server. Async calls deliver
 * replies to callbacks, which feed TaskCompletionSource objects read through Handlers.Wait. Both
 * classes share the "http" collection, so xUnit does not run them in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Framework.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace LorvaRel.Tests
{
    /// <summary>
    /// Echo is the shape of every successful server reply. Item is the model sent as a JSON body.
    /// </summary>
    public class Echo { public string Method { get; set; } public string Path { get; set; } public string Body { get; set; } }
    public class Item { public string Name { get; set; } }

    static class Handlers
    {
        /// <summary>
        /// Any path starting with /fail gets status 500 with body "boom". Every other path gets 200
        /// and the echoed request.
        /// </summary>
        public static (int, string) Echo(string method, string path, string body) =>
            path.StartsWith("/fail") ? (500, "boom")
            : (200, new Echo { Method = method, Path = path, Body = body }.ToJson());

        /// <summary>
        /// Blocks for up to 10 seconds for a callback's result and throws TimeoutException
        /// otherwise, so a callback that never arrives fails the test instead of hanging it.
        /// </summary>
        public static T Wait<T>(TaskCompletionSource<T> tcs) =>
            tcs.Task.Wait(TimeSpan.FromSeconds(10)) ? tcs.Task.Result : throw new TimeoutException();

        /// <summary>
        /// The value of b contains a space, which the server sees encoded as %20 in the path.
        /// </summary>
        public static readonly List<KeyValuePair<string, string>> Query =
            new List<KeyValuePair<string, string>> { new("a", "1"), new("b", "x y") };
    }

    [Collection("http")]
    public class HttpClientExtensionsTests
    {
        [Fact]
        public void SyncCallsSendQueryAndBodyAndAbsoluteUrlsStayWhole()
        {
            using var server = new LocalServer(Handlers.Echo);
            // Init with no status handler and no exception handler.
            HttpClientExtensions.Init(server.Url, null, null);
            // The relative path "echo" is joined to the base URL and the query is appended, as the
            // echoed path shows.
            Assert.Equal("/echo?a=1&b=x%20y", HttpClientExtensions.Get<Echo>("echo", Handlers.Query).Path);
            // An absolute URL is used as it stands. The echoed body is the posted Item as JSON.
            var posted = (server.Url + "echo").PostJson<Item, Echo>(new Item { Name = "n1" });
            Assert.Equal(("POST", "/echo", "n1"), (posted.Method, posted.Path, posted.Body.FromJson<Item>().Name));
            var put = HttpClientExtensions.PutJson<Item, Echo>("echo", new Item { Name = "n2" }, Handlers.Query);
            Assert.Equal(("PUT", "/echo?a=1&b=x%20y"), (put.Method, put.Path));
            Assert.Equal("DELETE", HttpClientExtensions.Delete<Echo>("echo").Method);
            // Four successful calls make exactly four hits, so nothing was resent.
            Assert.Equal(4, server.Hits);
        }

        [Fact]
        public void AsyncCallsDeliverTheirReplies()
        {
            using var server = new LocalServer(Handlers.Echo);
            HttpClientExtensions.Init(server.Url, null, null);
            var post = new TaskCompletionSource<Echo>(); var get = new TaskCompletionSource<Echo>();
            var put = new TaskCompletionSource<Echo>(); var del = new TaskCompletionSource<Echo>();
            // All four async calls start before any result is awaited. Each callback completes its
            // own TaskCompletionSource.
            HttpClientExtensions.PostJsonAsync<Item, Echo>("echo", new Item { Name = "n" }, post.SetResult);
            HttpClientExtensions.GetAsync<Echo>("echo", Handlers.Query, get.SetResult);
            HttpClientExtensions.PutJsonAsync<Item, Echo>("echo", new Item(), put.SetResult);
            HttpClientExtensions.DeleteAsync<Echo>("echo", del.SetResult);
            Assert.Equal("POST", Handlers.Wait(post).Method);
            Assert.Equal("/echo?a=1&b=x%20y", Handlers.Wait(get).Path);
            Assert.Equal("PUT", Handlers.Wait(put).Method);
            Assert.Equal("DELETE", Handlers.Wait(del).Method);
        }

        [Fact]
        public void FailingStatusIsRetriedAsyncOnlyThenReported()
        {
            using var server = new LocalServer(Handlers.Echo);
            var reported = new TaskCompletionSource<(HttpStatusCode, string)>();
            // With autoRepeatCount 2 and no interval, an async call to /fail is sent 3 times
            // before the status handler gets (500, "boom"). TrySetResult accepts a repeated report
            // without throwing.
            HttpClientExtensions.Init(server.Url, (c, m) => reported.TrySetResult((c, m)), null, autoRepeatCount: 2, autoRepeatCountInterval: 0);
            HttpClientExtensions.GetAsync<Echo>("fail", _ => { });
            Assert.Equal((HttpStatusCode.InternalServerError, "boom"), Handlers.Wait(reported));
            Assert.Equal(3, server.Hits);

            reported = new TaskCompletionSource<(HttpStatusCode, string)>();
            // A sync Get to /fail returns null and reports the status, but adds only one hit (3 to
            // 4), so sync calls are not retried.
            Assert.Null(HttpClientExtensions.Get<Echo>("fail"));
            Assert.Equal(HttpStatusCode.InternalServerError, Handlers.Wait(reported).Item1);
            Assert.Equal(4, server.Hits);

            var perCall = new TaskCompletionSource<HttpStatusCode>();
            // A per-call httpExceptionAction receives the status. The retries still run, taking
            // the hits from 4 to 7.
            HttpClientExtensions.GetAsync<Echo>("fail", _ => { }, httpExceptionAction: (c, m) => perCall.TrySetResult(c));
            Assert.Equal(HttpStatusCode.InternalServerError, Handlers.Wait(perCall));
            Assert.Equal(7, server.Hits);
        }

        [Fact]
        public void AReplyWhoseCallbackThrowsIsReportedNotSentAgain()
        {
            using var server = new LocalServer(Handlers.Echo);
            HttpClientExtensions.Init(server.Url, null, null, autoRepeatCount: 2, autoRepeatCountInterval: 0);
            var error = new TaskCompletionSource<Exception>();
            // A callback that throws goes to exceptionAction. The request is not sent again
            // despite autoRepeatCount 2, so hits stays at 1.
            HttpClientExtensions.PostJsonAsync<Item, Echo>("echo", new Item(), _ => throw new InvalidOperationException("callback"), exceptionAction: e => error.SetResult(e));
            Assert.Equal("callback", Handlers.Wait(error).Message);
            Assert.Equal(1, server.Hits);
        }

        [Fact]
        public void FilesAndFieldsArePostedAsFormData()
        {
            using var server = new LocalServer(Handlers.Echo);
            HttpClientExtensions.Init(server.Url, null, null);
            var file = Path.Combine(Path.GetTempPath(), "tab.txt");
            File.WriteAllText(file, "e|---0---|");
            // PostFile sends a multipart form. The echoed body is the raw multipart text, which
            // must hold the field key and a file part named file with the name tab.txt.
            var body = HttpClientExtensions.PostFile<Echo>("echo", new Dictionary<string, string> { ["key"] = "C" }, new List<string> { file }).Body;
            Assert.Contains("Content-Disposition: form-data; name=key", body);
            Assert.Contains("Content-Disposition: form-data; name=file; filename=tab.txt", body);
        }

        [Fact]
        public void UnreachableServerReachesTheExceptionHandlers()
        {
            Exception global = null;
            // FreePort supplies a port with nothing listening on it, so every request fails to
            // connect.
            HttpClientExtensions.Init($"http://127.0.0.1:{LocalServer.FreePort()}/", null, e => global = e);
            Assert.Null(HttpClientExtensions.Get<Echo>("echo"));
            // A sync call gives null and passes an AggregateException to the global handler.
            Assert.IsType<AggregateException>(global);
            var perCall = new TaskCompletionSource<Exception>();
            HttpClientExtensions.GetAsync<Echo>("echo", _ => { }, exceptionAction: e => perCall.SetResult(e));
            // The async call hands its per-call handler a HttpRequestException, not an
            // AggregateException.
            Assert.IsType<HttpRequestException>(Handlers.Wait(perCall));
            Exception own = null;
            // A per-call exceptionAction on a sync call also receives an AggregateException.
            Assert.Null(HttpClientExtensions.Get<Echo>("echo", exceptionAction: e => own = e));
            Assert.IsType<AggregateException>(own);
        }
    }

    [Collection("http")]
    public class HttpClientFactoryExtensionsTests
    {
        /// <summary>
        /// Builds a new service provider with AddHttpClient on every call, so each use gets its own
        /// factory.
        /// </summary>
        static IHttpClientFactory Factory() =>
            new ServiceCollection().AddHttpClient().BuildServiceProvider().GetRequiredService<IHttpClientFactory>();

        [Fact]
        public void SyncAndAsyncCallsGoThroughTheFactory()
        {
            using var server = new LocalServer(Handlers.Echo);
            // Init with the server URL, "key", and no handlers.
            Framework.Extensions.HttpClientFactoryExtensions.Init(server.Url, "key", null, null);
            var factory = Factory();
            // The same verbs as the static class, sent through the factory, and echoed the same
            // way.
            Assert.Equal("n", factory.PostJson<Item, Echo>("echo", new Item { Name = "n" }).Body.FromJson<Item>().Name);
            Assert.Equal("/echo?a=1&b=x%20y", factory.Get<Echo>("echo", Handlers.Query).Path);
            Assert.Equal("PUT", factory.PutJson<Item, Echo>("echo", new Item()).Method);
            Assert.Equal("DELETE", factory.Delete<Echo>("echo").Method);
            var get = new TaskCompletionSource<Echo>(); var post = new TaskCompletionSource<Echo>();
            factory.GetAsync<Echo>("echo", Handlers.Query, get.SetResult);
            factory.PostJsonAsync<Item, Echo>("echo", new Item(), post.SetResult);
            Assert.Equal("/echo?a=1&b=x%20y", Handlers.Wait(get).Path);
            Assert.Equal("POST", Handlers.Wait(post).Method);
        }

        [Fact]
        public void FailuresReachTheHandlersAfterRetries()
        {
            using var server = new LocalServer(Handlers.Echo);
            var reported = new TaskCompletionSource<HttpStatusCode>();
            Exception error = null;
            // With autoRepeatCount 1, a failing async Delete reaches the server twice before the
            // status handler runs.
            Framework.Extensions.HttpClientFactoryExtensions.Init(server.Url, "key", (c, m) => reported.TrySetResult(c), e => error = e, autoRepeatCount: 1, autoRepeatCountInterval: 0);
            Factory().DeleteAsync<Echo>("fail", _ => { });
            Assert.Equal(HttpStatusCode.InternalServerError, Handlers.Wait(reported));
            Assert.Equal(2, server.Hits);
            var perCall = new TaskCompletionSource<HttpStatusCode>();
            // A per-call handler gets the 500 after the same retries, taking the hits from 2 to 4.
            Factory().DeleteAsync<Echo>("fail", _ => { }, httpExceptionAction: (c, m) => perCall.TrySetResult(c));
            Assert.Equal(HttpStatusCode.InternalServerError, Handlers.Wait(perCall));
            var thrown = new TaskCompletionSource<Exception>();
            // A throwing callback reaches exceptionAction and adds one hit with no resend, for 5
            // in all.
            Factory().GetAsync<Echo>("echo", _ => throw new InvalidOperationException("callback"), exceptionAction: e => thrown.SetResult(e));
            Assert.Equal("callback", Handlers.Wait(thrown).Message);
            Assert.Equal(5, server.Hits);
            // Init now points at a port with nothing listening, so sync Get returns null and
            // reports through the global handler.
            Framework.Extensions.HttpClientFactoryExtensions.Init($"http://127.0.0.1:{LocalServer.FreePort()}/", "key", null, e => error = e);
            Assert.Null(Factory().Get<Echo>("echo"));
            Assert.NotNull(error);
            Exception own = null;
            // A per-call exceptionAction on a sync call also receives the error.
            Assert.Null(Factory().Get<Echo>("echo", exceptionAction: e => own = e));
            Assert.NotNull(own);
        }
    }
}
