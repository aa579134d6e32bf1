// `dotnet run --project example -- USER_NO NICKNAME`: starts the stand-in servers unless they already run,
// plays the game from the intro scene, and reads the host's commands from the console.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int userNo = args.Length > 0 ? int.Parse(args[0]) : 1;
            string nickname = args.Length > 1 ? args[1] : "alice";
            var urls = Shell.Servers(Server.Program.GamePort, Server.Program.WebPort);
            Console.WriteLine(Shell.Game != null ? "started the stand-in servers: " + urls.socket + " " + urls.web : "using the running servers: " + urls.socket);
            Shell.Start(userNo, nickname, urls);

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!lines.IsCompleted)
            {
                if (lines.TryTake(out var line, (int)(Shell.Frame * 1000)))
                {
                    if (!Shell.Execute(line)) break;
                }
                Host.Step(Shell.Frame);
            }
            Host.Reset();
        }
    }
}
