// Stand-in of the web API: HttpListener on loopback, POST form in, JSON out, for the /api/*.php endpoints
// the scripts call. Each user's data starts as a copy of the "user" entry of state.json, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace Server
{
    public class WebApi
    {
        readonly HttpListener listener = new HttpListener();
        readonly JsonNode state = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "state.json")));
        readonly Dictionary<string, JsonNode> users = new Dictionary<string, JsonNode>();
        readonly Random random = new Random();

        public string Url { get; }

        public WebApi(int port)
        {
            Url = "http://127.0.0.1:" + port + "/api/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Close();

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Reply(context); }
                catch (Exception) { }
            }
        }

        void Reply(HttpListenerContext context)
        {
            var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            JsonNode answer;
            lock (users) answer = Answer(context.Request.Url.AbsolutePath.Substring("/api/".Length), form);
            var body = Encoding.UTF8.GetBytes(answer?.ToJsonString() ?? "{}");
            context.Response.StatusCode = answer == null ? 404 : 200;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body);
            context.Response.Close();
        }

        static int Int(string s) => int.TryParse(s, out var v) ? v : 0;

        static JsonObject Rs(bool ok) => new JsonObject { ["rs"] = ok ? 1 : 0 };

        JsonNode Answer(string path, System.Collections.Specialized.NameValueCollection form)
        {
            string no = form["user_no"] ?? "0";
            if (!users.TryGetValue(no, out var user)) users[no] = user = state["user"].DeepClone();
            switch (path)
            {
                case "users/get_user_monster.php":
                    return new JsonObject { ["monster_list"] = user["monster_list"].DeepClone() };
                case "mission/get_user_mission_data.php":
                    return new JsonObject { ["user_mission_list"] = user["user_mission_list"].DeepClone() };
                case "mission/update_user_mission.php":
                    var mission = user["user_mission_list"].AsArray().FirstOrDefault(m => (int)m["no"] == Int(form["mission_no"]));
                    return Rs(mission != null && (int)mission["cnt"] >= Int(form["goal"]));
                case "users/get_user_event.php":
                    return new JsonObject { ["event_no"] = (int)user["event_no"] };
                case "users/send_daily_gift.php":
                    bool gift = (int)user["gift_no"] < (int)user["event_no"];
                    user["gift_no"] = (int)user["event_no"];
                    return Rs(gift);
                case "friend/get_friend_list.php":
                    return new JsonObject { ["friend_list"] = user["friend_list"].DeepClone() };
                case "friend/friend_state.php":
                    var friends = user["friend_list"].AsArray();
                    var friend = friends.FirstOrDefault(f => (int)f["friend_no"] == Int(form["friend_no"]));
                    if (friend == null) return Rs(false);
                    switch (Int(form["type"]))
                    {
                        case 1: friend["type"] = "S"; break;
                        case 2: friend["type"] = "F"; break;
                        case 3: friends.Remove(friend); break;
                        default: return Rs(false);
                    }
                    return Rs(true);
                case "users/get_user_item.php":
                    return new JsonObject { ["item_list"] = user["item_list"].DeepClone() };
                case "shop/get_shop_list.php":
                    long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    if (Int(form["refresh"]) == 1 || user["refresh_at"] == null || now >= (long)user["refresh_at"]) Restock(user, now);
                    return new JsonObject
                    {
                        ["itemList"] = user["itemList"].DeepClone(), ["dice_list"] = user["dice_list"].DeepClone(),
                        ["refresh_time"] = (long)user["refresh_at"] - now,
                    };
                case "shop/buy_card.php":
                    var card = user["itemList"]?.AsArray().FirstOrDefault(c => (int)c["tag"] == Int(form["tag"]));
                    if (card == null || (int)card["buy"] == 1) return Rs(false);
                    card["buy"] = 1;
                    var owned = user["monster_list"].AsArray().FirstOrDefault(m => (int)m["no"] == (int)card["no"]);
                    if (owned != null) owned["cnt"] = (int)owned["cnt"] + 1;
                    return Rs(true);
                case "shop/buy_dice.php":
                    var dice = user["dice_list"].AsArray().ElementAtOrDefault(Int(form["dice_no"]) - 1);
                    if (dice == null || (int)dice["own"] == 1) return Rs(false);
                    dice["own"] = 1;
                    return Rs(true);
                case "shop/buy_item.php":
                    var items = user["item_list"].AsArray();
                    int type = Int(form["type"]);
                    if (items.Any(i => (int)i["no"] == type)) return Rs(false);
                    items.Add(new JsonObject { ["no"] = type, ["digit"] = 1, ["tag"] = items.Select(i => (int)i["tag"]).DefaultIfEmpty(0).Max() + 1 });
                    return Rs(true);
                default:
                    return null;
            }
        }

        /// <summary>New cards for sale: three drawn from the card pool, with new tags, until the next refresh.</summary>
        void Restock(JsonNode user, long now)
        {
            var pool = state["card_pool"].AsArray();
            int tag = (int)user["last_tag"];
            var cards = new JsonArray();
            for (int i = 0; i < 3; i++)
            {
                var c = pool[random.Next(pool.Count)];
                cards.Add(new JsonObject { ["tag"] = ++tag, ["no"] = (int)c["no"], ["price"] = (int)c["price"], ["buy"] = 0 });
            }
            user["last_tag"] = tag;
            user["itemList"] = cards;
            user["refresh_at"] = now + (int)state["refresh_seconds"];
        }
    }
}
