// The start: the stood-in phone runs the app and reads touch commands from standard input, one a
// line, printing the screen after each:
//   show | tap NAME|TEXT | type NAME TEXT | pick NAME INDEX | slide NAME VALUE | pull NAME |
//   more NAME | back | snap | wait MS | quit
// Usage: dotnet run --project stubs/Phone -- [--api URL] [--files URL] [--out DIR]
using System;
using System.Collections.Generic;

var options = new Dictionary<string, string>();
for (var i = 0; i + 1 < args.Length; i += 2) options[args[i].TrimStart('-')] = args[i + 1];
options.TryGetValue("api", out var api);
options.TryGetValue("files", out var files);
options.TryGetValue("out", out var output);

using var phone = new Phone.Phone(api, files, output);
Console.Write(phone.Screen());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.WriteLine("$ " + line);
    Console.Write(phone.Command(line));
}
