// Stand-in of the game server: TCP on loopback, one JSON packet a line, {"name":EVENT,"args":[...]} both
// ways. It keeps players and rooms in memory; every other event is pushed by its operator.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

namespace Server
{
    public class GameServer
    {
        class Player
        {
            public StreamWriter writer;
            public string nick = string.Empty;
            public int no;
            public bool online = true;
            public Room room;

            public void Send(string name, JsonNode args)
            {
                if (!online) return;
                try { writer.WriteLine(new JsonObject { ["name"] = name, ["args"] = args }.ToJsonString()); }
                catch (IOException) { online = false; }
            }
        }

        class Room
        {
            public string id, title;
            public int turn, reward, max;
            public bool started;
            public Player master;
            public readonly List<Player> players = new List<Player>();
            public readonly Dictionary<Player, int> choices = new Dictionary<Player, int>();
        }

        readonly TcpListener listener;
        readonly List<Player> players = new List<Player>();
        readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        int lastRoom;

        public int Port { get; }

        public GameServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Stop();

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (System.Exception) { return; }
                var p = new Player { writer = new StreamWriter(client.GetStream()) { AutoFlush = true } };
                lock (players) { players.Add(p); p.Send("connect", new JsonArray()); }
                new Thread(() => Serve(p, new StreamReader(client.GetStream()))) { IsBackground = true }.Start();
            }
        }

        void Serve(Player p, StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var packet = JsonNode.Parse(line);
                    var args = packet["args"]?.AsArray();
                    lock (players) Handle(p, (string)packet["name"], args != null && args.Count > 0 ? args[0] : null);
                }
            }
            catch (System.Exception) { }
            lock (players)
            {
                p.online = false;
                players.Remove(p);
                if (p.room != null && !p.room.started) Leave(p);
            }
        }

        /// <summary>The operator's push: the event goes to every player.</summary>
        public void Push(string name, string argsJson)
        {
            var args = JsonNode.Parse(argsJson);
            lock (players) foreach (var p in players) p.Send(name, args.DeepClone());
        }

        static int Int(JsonNode n) => n == null ? 0 : int.TryParse(n.ToString(), out var v) ? v : 0;

        static JsonArray One(JsonNode n) => new JsonArray(n);

        IEnumerable<Player> InList() => players.Where(p => p.no != 0 && p.room == null);

        static JsonObject Info(Room r) => new JsonObject
        {
            ["room_id"] = r.id, ["room_title"] = r.title, ["room_turn"] = r.turn, ["players"] = r.players.Count, ["max_player"] = r.max,
        };

        static JsonObject Members(Room r, string nickname) => new JsonObject
        {
            ["master"] = r.master.nick,
            ["players"] = new JsonArray(r.players.Select(x => (JsonNode)new JsonObject { ["user_nick"] = x.nick }).ToArray()),
            ["nickname"] = nickname,
        };

        void Handle(Player p, string name, JsonNode a)
        {
            switch (name)
            {
                case "register":
                    string nick = (string)a?["user_nick"] ?? string.Empty;
                    bool ok = nick.Length > 0 && !players.Any(x => x != p && x.nick == nick);
                    if (ok)
                    {
                        p.nick = nick;
                        p.no = Int(a["user_no"]);
                        foreach (var r in rooms.Values.Where(r => r.started))
                        {
                            int i = r.players.FindIndex(x => x.no == p.no && !x.online);
                            if (i >= 0) { r.players[i] = p; p.room = r; }
                        }
                    }
                    p.Send("register", One(new JsonObject { ["rs"] = ok ? 1 : 0 }));
                    break;
                case "previous_data":
                    p.Send("previous_data", One(new JsonObject { ["room_id"] = p.room != null && p.room.started ? p.room.id : string.Empty }));
                    break;
                case "list":
                    p.Send("list", One(new JsonArray(rooms.Values.Where(r => !r.started).Select(r => (JsonNode)Info(r)).ToArray())));
                    break;
                case "create":
                    var room = new Room
                    {
                        id = (++lastRoom).ToString(), title = (string)a["room_title"], turn = Int(a["room_turn"]),
                        reward = Int(a["room_reward"]), max = Int(a["room_player"]), master = p,
                    };
                    rooms[room.id] = room;
                    Enter(p, room);
                    foreach (var x in InList()) x.Send("room_create", One(Info(room)));
                    break;
                case "join":
                    rooms.TryGetValue((string)a?["room_id"] ?? string.Empty, out room);
                    if (room == null || room.started || room.players.Count >= room.max)
                    {
                        p.Send("enter", One(new JsonObject { ["rs"] = 0 }));
                        break;
                    }
                    Enter(p, room);
                    foreach (var x in room.players.Where(x => x != p)) x.Send("join", One(Members(room, p.nick)));
                    Update(room);
                    break;
                case "leave":
                    if (p.room != null) Leave(p);
                    p.Send("room_empty", new JsonArray());
                    break;
                case "start":
                    room = p.room;
                    if (room != null && room.master == p && room.players.Count == room.max)
                    {
                        room.started = true;
                        foreach (var x in room.players) x.Send("start", new JsonArray());
                    }
                    break;
                case "chat":
                    string text = (string)a["message"];
                    if ((string)a["type"] == "whisper")
                    {
                        foreach (var x in players.Where(x => x.nick == (string)a["to_nickname"]))
                            x.Send("whisper", One(new JsonArray(p.nick, text)));
                    }
                    else
                    {
                        foreach (var x in players.Where(x => x.no != 0)) x.Send("chat", One(p.nick + " : " + text));
                    }
                    break;
                case "fight_type":
                    if (p.room == null) break;
                    p.room.choices[p] = Int(a["fightType"]);
                    if (p.room.choices.Count < 2) break;
                    var fighters = p.room.choices.Take(2).ToList();
                    p.room.choices.Clear();
                    fighters[0].Key.Send("fight_type", One(new JsonObject { ["winner"] = Judge(fighters[0].Value, fighters[1].Value), ["mapinfo"] = null }));
                    fighters[1].Key.Send("fight_type", One(new JsonObject { ["winner"] = Judge(fighters[1].Value, fighters[0].Value), ["mapinfo"] = null }));
                    break;
            }
        }

        /// <summary>1 rock beats 2 scissors, 2 scissors beats 3 paper, 3 paper beats 1 rock: M me, E enemy, D draw.</summary>
        static string Judge(int mine, int theirs) =>
            mine == theirs ? "D" : (mine == 1 && theirs == 2) || (mine == 2 && theirs == 3) || (mine == 3 && theirs == 1) ? "M" : "E";

        void Enter(Player p, Room room)
        {
            room.players.Add(p);
            p.room = room;
            var reply = Info(room);
            reply.Remove("players");
            reply["rs"] = 1;
            reply["room_reward"] = room.reward;
            reply["players"] = Members(room, p.nick)["players"].DeepClone();
            p.Send("enter", One(reply));
        }

        void Update(Room room)
        {
            foreach (var x in InList())
                x.Send("room_update", One(new JsonObject { ["_id"] = room.id, ["player"] = room.players.Count, ["max_player"] = room.max }));
        }

        void Leave(Player p)
        {
            var room = p.room;
            room.players.Remove(p);
            room.choices.Remove(p);
            p.room = null;
            if (room.players.Count == 0)
            {
                rooms.Remove(room.id);
                foreach (var x in InList()) x.Send("room_remove", One(room.id));
                return;
            }
            if (room.master == p) room.master = room.players[0];
            foreach (var x in room.players) x.Send("leave", One(Members(room, p.nick)));
            Update(room);
        }
    }
}
