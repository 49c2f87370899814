// The app's server stand-in: dotnet run --project stubs/ApiServer -- [--port 5080] [--data data.json]
// The phone reaches it with --api http://127.0.0.1:PORT/api/ --files http://127.0.0.1:PORT/files/
using System;
using System.IO;

var port = 5080;
var dataFile = Path.Combine(AppContext.BaseDirectory, "data.json");
for (var i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--port") port = int.Parse(args[i + 1]);
    if (args[i] == "--data") dataFile = args[i + 1];
}
using var server = new ApiServer.Server(port, dataFile);
Console.WriteLine($"serving {dataFile} on {server.Url} (api: {server.ApiBase}, files: {server.FilesBase}); Ctrl+C stops");
System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
