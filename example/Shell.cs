// The host's commands and frame loop: what a player's touches, Unity's animation events and the
// plug-ins would do, typed as lines.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Server;
using UnityEngine;

namespace Example
{
    public static class Shell
    {
        /// <summary>
        /// One frame is 1/30 s. Program's loop and Wait both step by it, and (int)(Frame * 1000)
        /// gives a 33 ms wait or sleep.
        /// </summary>
        public const float Frame = 1f / 30f;

        /// <summary>The servers this host started itself; null when another host's are reused.</summary>
        public static GameServer Game;
        public static WebApi Web;

        /// <summary>Starts the stand-in servers on loopback unless they already listen; answers the socket and web addresses.</summary>
        public static (string socket, string web) Servers(int gamePort, int webPort)
        {
            // Only the game port is probed. If something accepts a connection there, Game and Web
            // stay null and the running servers are used; a SocketException starts both servers
            // here.
            try { new System.Net.Sockets.TcpClient("127.0.0.1", gamePort).Dispose(); }
            catch (System.Net.Sockets.SocketException)
            {
                Game = new GameServer(gamePort);
                Web = new WebApi(webPort);
            }
            // The addresses are built the same way in both cases, and the web one ends in /api/.
            return ("http://127.0.0.1:" + gamePort + "/", "http://127.0.0.1:" + webPort + "/api/");
        }

        /// <summary>Seeds the player's saved values, points both addresses at the servers and loads the intro scene.</summary>
        public static void Start(int userNo, string nickname, (string socket, string web) urls)
        {
            PlayerPrefs.SetInt("user_no", userNo);
            PlayerPrefs.SetString("user_nick", nickname);
            // The server addresses and the scene builder are set before the intro scene loads,
            // because IntroSceneManager.Start connects as soon as it runs.
            Host.sceneBuilder = Scenes.Load;
            NetworkManager.Instance.serverUrl = urls.socket;
            WWWManager.Instance.serverUrl = urls.web;
            Scenes.Load("IntroScene");
        }

        /// <summary>Runs frames for the given seconds of real time.</summary>
        public static void Wait(float seconds)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            // The do-while runs at least one frame, so wait 0 still steps once. Wait 1 steps about
            // 30 times, and fewer when the steps themselves take time.
            do
            {
                Host.Step(Frame);
                Thread.Sleep((int)(Frame * 1000));
            } while (DateTime.UtcNow < until);
        }

        /// <summary>Finds an object by its path of names; NAME[i] takes the i-th of children named alike.</summary>
        public static GameObject Find(string path)
        {
            GameObject go = null;
            foreach (var part in path.Split('/'))
            {
                // A part like Friend[2] takes the third child named Friend, and a plain part takes
                // the first. The first part is matched among Host.Roots() and later parts among
                // the previous object's direct children. Any miss returns null at once.
                var m = System.Text.RegularExpressions.Regex.Match(part, @"^(.*)\[(\d+)\]$");
                string name = m.Success ? m.Groups[1].Value : part;
                var all = go == null ? Host.Roots() : Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject);
                go = all.Where(g => g.name == name).ElementAtOrDefault(m.Success ? int.Parse(m.Groups[2].Value) : 0);
                if (go == null) return null;
            }
            return go;
        }

        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// <summary>
        /// An exact match against one of six Unity colours gives its name. White prints nothing,
        /// and any other colour prints its RGBA values.
        /// </summary>
        static string ColorName(Color c) =>
            new[] { ("red", Color.red), ("black", Color.black), ("blue", Color.blue), ("gray", Color.gray), ("green", Color.green), ("yellow", Color.yellow) }
                .Where(n => n.Item2 == c).Select(n => " (" + n.Item1 + ")").FirstOrDefault() ?? (c == Color.white ? "" : " (" + c + ")");

        static void Show(Transform t)
        {
            // An inactive object is skipped together with its whole subtree, so hidden dialogs and
            // the inactive fight scene print nothing.
            if (!t.gameObject.activeSelf) return;
            var label = t.GetComponent<UILabel>();
            if (label != null) Console.WriteLine(PathOf(t) + " = " + label.text + ColorName(label.color));
            var text = t.GetComponent<UnityEngine.UI.Text>();
            if (text != null) Console.WriteLine(PathOf(t) + " = " + text.text);
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i));
        }

        /// <summary>Runs one command line; false for quit.</summary>
        public static bool Execute(string line)
        {
            // The line splits into at most three words: the command, a first argument and
            // everything after it unsplit. So type PATH hello there sets the text to hello there.
            // For the other commands, rest keeps all the text after the command.
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    // InvariantCulture makes wait 0.5 parse the same whatever the machine's
                    // culture.
                    Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "show":
                    foreach (var root in Host.Roots().ToList()) Show(root.transform);
                    break;
                case "open":
                    Open(rest);
                    break;
                case "click":
                    Click(rest);
                    break;
                case "type":
                    var input = words.Length > 1 ? Find(words[1])?.GetComponent<UIInput>() : null;
                    if (input == null) Console.WriteLine("no input at " + rest);
                    else input.value = words.Length > 2 ? words[2] : string.Empty;
                    break;
                case "send":
                    Send(words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : "");
                    break;
                case "key":
                    // The key is held for exactly one frame: it is added, one step runs, and it is
                    // removed. An unknown name prints every KeyCode name.
                    if (!Enum.TryParse<KeyCode>(rest, out var key)) { Console.WriteLine("keys: " + string.Join(", ", Enum.GetNames<KeyCode>())); break; }
                    Host.keys.Add(key);
                    Host.Step(Frame);
                    Host.keys.Remove(key);
                    break;
                case "push":
                    // push needs the GameServer instance this host started, so a host that reused
                    // running servers cannot push.
                    if (Game == null) Console.WriteLine("push: the servers run in another host; push from that one");
                    else Server.Program.Operate(Game, rest);
                    break;
                default:
                    Console.WriteLine("commands: open DIALOG | click PATH | type PATH TEXT | send PATH METHOD [ARG...] | key NAME | push EVENT JSON | wait SECONDS | show | quit");
                    break;
            }
            return true;
        }

        /// <summary>Opens a dialog under the camera, as the main screen's buttons do with NGUITools.AddChild.</summary>
        static void Open(string name)
        {
            // Each open builds a new prefab through Prefab and adds a copy under the main camera.
            // An unknown name or a missing main camera prints the dialog list instead.
            var prefab = Scenes.Dialogs.Contains(name) ? Scenes.Prefab(name) : null;
            if (prefab == null || Camera.main == null) { Console.WriteLine("dialogs: " + string.Join(", ", Scenes.Dialogs)); return; }
            var dialog = NGUITools.AddChild(Camera.main.gameObject, prefab);
            var popup = dialog.GetComponent<PopupManager>();
            // Only the Popup dialog has a PopupManager; its three actions are logged so the host
            // sees which button closed it.
            if (popup == null) return;
            popup.OkAction += () => Console.WriteLine("popup : OK");
            popup.CancelAction += () => Console.WriteLine("popup : Cancel");
            popup.ConfirmAction += () => Console.WriteLine("popup : Confirm");
        }

        /// <summary>A touch: NGUI sends OnClick to an active object whose collider is enabled.</summary>
        static void Click(string path)
        {
            var go = Find(path);
            var collider = go?.GetComponent<Collider>();
            // activeInHierarchy is false when any parent is inactive. The two messages separate a
            // missing or hidden object from one without an enabled collider.
            if (go == null || !go.activeInHierarchy) Console.WriteLine("nothing active at " + path);
            else if (collider == null || !collider.enabled) Console.WriteLine("click ignored: " + path + " takes no touch");
            else go.SendMessage("OnClick");
        }

        /// <summary>An animation event, trigger or plug-in callback: calls METHOD on PATH's scripts. An argument naming an object stands for its component.</summary>
        static void Send(string path, string call)
        {
            var go = Find(path);
            var parts = call.Split(' ', 2);
            // The target is the first MonoBehaviour on the object whose type has a method of that
            // name, public or not.
            var target = go?.GetComponents<MonoBehaviour>().Select(c => (c, m: c.GetType().GetMethod(parts[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)))
                .FirstOrDefault(x => x.m != null);
            if (target?.m == null) { Console.WriteLine("no method " + parts[0] + " at " + path); return; }
            var ps = target.Value.m.GetParameters();
            // The argument text is split into at most as many words as there are parameters, so
            // the last parameter takes the rest with its spaces. For example, send
            // IntroSceneManager Enter {"args":[{"rs":1}]} passes the whole JSON as Enter's one
            // string. Missing words become null, Component parameters are paths resolved by Find,
            // and other parameters go through Convert.ChangeType.
            var words = ps.Length == 0 ? new string[0] : (parts.Length > 1 ? parts[1] : "").Split(' ', ps.Length);
            var args = ps.Select((p, i) => i >= words.Length ? null
                : typeof(Component).IsAssignableFrom(p.ParameterType) ? Find(words[i])?.GetComponent(p.ParameterType)
                : Convert.ChangeType(words[i], p.ParameterType)).ToArray();
            // Only exceptions thrown inside the called method are caught here, and they are
            // printed by their inner type and message.
            try { target.Value.m.Invoke(target.Value.c, args); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
        }
    }
}
