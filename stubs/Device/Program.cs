// The stand-in phone's console: dotnet run --project stubs/Device -- [--home DIR] [--radar FOLDER]
//   --home DIR      the phone's Personal folder, where the app keeps its files (default: $HOME)
//   --radar FOLDER  serves FOLDER as the radar image server and points the phone's HTTP_PROXY at it
// Then one command a line from standard input: show, tap N, back, menu, pull, wait S, quit.
using System;
using System.Linq;
using DeviceStandIn;

string setting(string name) => args.SkipWhile(x => x != name).Skip(1).FirstOrDefault();

if (setting("--home") != null)
{
    Environment.SetEnvironmentVariable("HOME", System.IO.Path.GetFullPath(setting("--home")));
}
using var radarServer = setting("--radar") == null ? null : new RadarServer(setting("--radar"));
if (radarServer != null)
{
    Environment.SetEnvironmentVariable("HTTP_PROXY", radarServer.Url);
}

var phone = new Phone(Console.Out);
phone.Start();
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim() != "")
    {
        Console.WriteLine("> " + line.Trim());
        phone.Do(line);
    }
}
