// Stand-in for the app's server, which cannot be had: an HttpListener on 127.0.0.1 doing the work
// over a JSON data file. Under /api/: KnowledgeCategory, KnowledgeList, KnowledgeDetail,
// GuitarTabList (each a signed ModelBase request, answered as APIResultModel) and checkupdate (raw
// {Version, Platform}, answered as UpdateModel). Under /files/: the update's .apk, and the score
// file of each tab by id (a body containing <Error> when there is none).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly JObject data;
        public string Url { get; }
        public string ApiBase => Url + "api/";
        public string FilesBase => Url + "files/";

        public Server(int port, string dataFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile));
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.Trim('/');
            var body = new StreamReader(context.Request.InputStream).ReadToEnd();
            byte[] reply;
            var status = 200;
            var type = "application/json";
            if (path == "files/app.apk")
            {
                reply = Enumerable.Range(0, (int)data["Latest"]["ApkSize"]).Select(i => (byte)i).ToArray();
                type = "application/vnd.android.package-archive";
            }
            else if (path.StartsWith("files/"))
            {
                var score = Tab(path.Substring(6))?["Score"];
                if (score == null) { status = 404; type = "application/xml"; }
                reply = Encoding.UTF8.GetBytes(score?.ToString(Formatting.None) ?? "<?xml version=\"1.0\"?><Error><Code>NoSuchKey</Code><Message>The specified key does not exist.</Message></Error>");
            }
            else if (path == "api/checkupdate")
                reply = Json(CheckUpdate(JObject.Parse(body)));
            else if (path.StartsWith("api/"))
                reply = Json(Api(path.Substring(4), JObject.Parse(body)));
            else
            {
                status = 404;
                reply = new byte[0];
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        static byte[] Json(object value) => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));

        JToken Tab(string id) => data["Tabs"].FirstOrDefault(t => string.Equals((string)t["Id"], id, StringComparison.OrdinalIgnoreCase));

        object CheckUpdate(JObject request)
        {
            var latest = data["Latest"];
            var isNew = Version.TryParse((string)request["Version"], out var version) && Version.Parse((string)latest["Version"]) > version;
            return new
            {
                AppUpdateNo = (string)latest["AppUpdateNo"],
                AppUpdateInfo = (string)latest["AppUpdateInfo"],
                AppUpdateUrl = FilesBase + "app.apk",
                IsForceUpdate = (bool)latest["IsForceUpdate"],
                IsNewVersion = isNew,
            };
        }

        object Api(string name, JObject request)
        {
            var sign = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes($"{request["Ticket"]}{request["Version"]}{request["Token"]}{data["SignKey"]}"))).ToLowerInvariant();
            if ((string)request["Sign"] != sign)
                return new { Code = 401, Message = "签名错误" };
            var query = request["Data"] as JObject ?? new JObject();
            var size = (int)data["PageSize"];
            var page = (int?)query["PageIndex"] ?? 0;
            switch (name)
            {
                case "KnowledgeCategory":
                    return Ok(data["Categories"]);
                case "KnowledgeList":
                    return Ok(new JArray(data["Articles"].Where(a => (string)a["CategoryId"] == (string)query["CategoryId"]).Skip(page * size).Take(size)
                        .Select(a => new JObject { ["Id"] = a["Id"], ["Title"] = a["Title"], ["PageView"] = a["PageView"] })));
                case "KnowledgeDetail":
                    var article = data["Articles"].FirstOrDefault(a => (string)a["Id"] == (string)query["Id"]);
                    if (article == null)
                        return new { Code = 404, Message = "文章不存在" };
                    var detail = (JObject)article.DeepClone();
                    detail["CategoryName"] = data["Categories"].First(c => (string)c["Id"] == (string)article["CategoryId"])["Title"];
                    return Ok(detail);
                case "GuitarTabList":
                    var key = (string)query["Key"] ?? "";
                    var category = (string)query["CategoryId"];
                    return Ok(new JArray(data["Tabs"]
                        .Where(t => ((string)t["Title"]).Contains(key, StringComparison.OrdinalIgnoreCase) && (category == null || category == Guid.Empty.ToString() || (string)t["CategoryId"] == category))
                        .Skip(page * size).Take(size)
                        .Select(t => { var row = (JObject)t.DeepClone(); row.Remove("Score"); return row; })));
                default:
                    return new { Code = 404, Message = "没有这个接口: " + name };
            }
        }

        static object Ok(JToken value) => new { Code = 0, Message = "", Data = value };

        public void Dispose() => listener.Close();
    }
}
