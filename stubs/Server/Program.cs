// Runs the stand-in servers alone: `dotnet run --project stubs/Server -- [GAME_PORT] [WEB_PORT]`.
// The operator pushes any event to every player with a line `EVENT JSON-ARGS` on the console.
using System;

namespace Server
{
    public static class Program
    {
        public const int GamePort = 3307, WebPort = 8307;

        public static void Main(string[] args)
        {
            var game = new GameServer(args.Length > 0 ? int.Parse(args[0]) : GamePort);
            var web = new WebApi(args.Length > 1 ? int.Parse(args[1]) : WebPort);
            Console.WriteLine("game server on 127.0.0.1:" + game.Port + ", web API on " + web.Url);
            string line;
            while ((line = Console.ReadLine()) != null) Operate(game, line);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        /// <summary>`EVENT JSON-ARGS`: pushes the event to every player.</summary>
        public static void Operate(GameServer game, string line)
        {
            var parts = line.Trim().Split(' ', 2);
            try { game.Push(parts[0], parts.Length > 1 ? parts[1] : "[]"); }
            catch (Exception e) { Console.WriteLine("push failed: " + e.Message); }
        }
    }
}
