/*
 * Serves HTTP on a free loopback port for tests. A background thread accepts each request, hands
 * its method, path with query and body text to the handler, and writes back the returned status
 * and UTF-8 body. Dispose closes the listener, which makes the waiting GetContext throw and ends
 * the thread.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LorvaRel.Tests
{
    /// <summary>A small HTTP server on 127.0.0.1 for the HTTP tests: it answers each request
    /// with what the handler returns, and counts the requests.</summary>
    public sealed class LocalServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Written with Interlocked on the listener thread and read by tests on another thread.
        /// </summary>
        int hits;
        public string Url { get; }
        public int Hits => hits;

        public LocalServer(Func<string, string, string, (int status, string body)> handler)
        {
            // HttpListener prefixes must end in a slash, so Url does too.
            Url = $"http://127.0.0.1:{FreePort()}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // Once Dispose closes the listener this call throws, and returning here is
                    // what stops the loop.
                    try { ctx = listener.GetContext(); } catch { return; }
                    Interlocked.Increment(ref hits);
                    var body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    var (status, text) = handler(ctx.Request.HttpMethod, ctx.Request.Url.PathAndQuery, body);
                    ctx.Response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(text);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    // Close finishes the response; until then the client keeps waiting.
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public static int FreePort()
        {
            // Binding port 0 lets the system choose a free port, which is read back and released
            // for the caller to use.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose() => listener.Close();
    }
}
