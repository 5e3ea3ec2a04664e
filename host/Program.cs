// The start: Unity's part for the game in src/. Starts the server stand-ins, builds the title scene, runs frames,
// and takes typed lines on standard input as touches (see README).
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Pelteto;
using StandIns;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        const float Frame = 1f / 30f;

        public static void Main(string[] args)
        {
            Start();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line);
                Console.WriteLine(Run(line));
                Settle();
            }
            Stop();
        }

        // The servers at the addresses the game reads, the title scene loaded, frames run until the game waits.
        public static void Start()
        {
            GameServerStandIn.Start(Url.getGameServerUrl());
            UpdateServerStandIn.Start(Url.getBaseUpdateUrl());
            KeyValue chat = Url.getChatServerAddress();
            ChatServerStandIn.Start(chat.key, int.Parse(chat.value));
            MatchServerStandIn.Start(Url.getMatchServerUrl());
            GameServerStandIn.ServerList = Url.getGameServerUrl() + "||" + chat.key + ":" + chat.value + "||" + Url.getMatchServerUrl();
            EngineLoop.SceneBuilder = Scenes.Build;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
            Settle();
        }

        public static void Stop()
        {
            GameServerStandIn.Stop();
            UpdateServerStandIn.Stop();
            ChatServerStandIn.Stop();
            MatchServerStandIn.Stop();
        }

        // Frames until no request is on its way and five seconds of game time have passed quietly (at most a minute).
        public static void Settle()
        {
            float quietSince = Time.time, end = Time.time + 60f;
            while (Time.time < end)
            {
                if (EngineLoop.Pending > 0) { quietSince = Time.time; Thread.Sleep(2); }
                EngineLoop.RunFrame(Frame);
                if (Time.time - quietSince >= 5f) return;
            }
        }

        // "screen", "input NAME TEXT", "touch X Y [SECONDS]", "wait SECONDS" (game time), "sleep SECONDS" (wall clock), or a handler: "[Class.]method[#n] [arguments]" called on the n-th active component that has it.
        public static string Run(string line)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words[0] == "screen")
                return string.Join("\n", Active<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)).Select(l => l.name + ": " + l.text)
                    .Concat(Active<Transform>().Where(t => t.parent != null && t.parent.parent == null && t.GetComponent<UIWidget>() == null).Select(t => "[" + t.name + "]")));
            // Time passing on the wall clock (a fish biting, a timer): frames for that many seconds.
            if (words[0] == "sleep")
            {
                var until = DateTime.UtcNow.AddSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                while (DateTime.UtcNow < until)
                {
                    EngineLoop.RunFrame(Frame);
                    Thread.Sleep(10);
                }
                return "slept " + words[1] + " s";
            }
            if (words[0] == "wait")
            {
                // The player watches: frames for that many seconds of game time (a battle plays on its own); while a request
                // is on its way each frame is held a moment, as in Settle.
                float end = Time.time + float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                while (Time.time < end)
                {
                    if (EngineLoop.Pending > 0) Thread.Sleep(2);
                    EngineLoop.RunFrame(Frame);
                }
                return "waited " + words[1] + " s";
            }
            if (words[0] == "input")
            {
                string value = words.Length > 2 ? words[2] : "";
                var input = Active<UIInput>().FirstOrDefault(i => i.name == words[1]);
                if (input != null) input.value = value;
                // A popup list may be hidden: the typed value stands for the pick.
                var list = Active<Transform>().Where(t => t.parent == null).SelectMany(t => t.GetComponentsInChildren<UIPopupList>(true)).FirstOrDefault(l => l.name == words[1]);
                if (list != null) list.value = value;
                return input == null && list == null ? "no input " + words[1] : words[1] + " = " + value;
            }
            // A finger on the stage's screen ("touch X Y [SECONDS]", pixels from the bottom left): EasyTouch's touch start, the
            // frames it is held (a press), its end; without SECONDS a tap of one frame.
            if (words[0] == "touch")
            {
                var xy = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(w => float.Parse(w, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                var at = new Vector2(xy[0], xy[1]);
                HedgehogTeam.EasyTouch.EasyTouch.TouchStart(at);
                float end = Time.time + (xy.Length > 2 ? xy[2] : 0f);
                do { EngineLoop.RunFrame(Frame); HedgehogTeam.EasyTouch.EasyTouch.TouchDown(at); } while (Time.time < end);
                HedgehogTeam.EasyTouch.EasyTouch.TouchUp(at);
                return "touched " + xy[0] + " " + xy[1];
            }
            // A drag from one object onto another ("drag Class#n Class#m"): NGUI's drag messages to the first, a frame between
            // them, the second under the touch as it ends.
            if (words[0] == "drag")
            {
                MonoBehaviour from = Nth(words[1]), onto = Nth(words.Length > 2 ? words[2] : "");
                if (from == null || onto == null) return "nothing active to drag " + line.Trim().Substring(5);
                from.gameObject.SendMessage("OnDragStart");
                EngineLoop.RunFrame(Frame);
                UICamera.hoveredObject = onto.gameObject;
                from.gameObject.SendMessage("OnDragEnd");
                UICamera.hoveredObject = null;
                return words[1] + " dragged onto " + words[2];
            }
            var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var head = parts[0].Split('#');
            int n = head.Length > 1 ? int.Parse(head[1]) : 1;
            var dot = head[0].LastIndexOf('.');
            string cls = dot < 0 ? null : head[0].Substring(0, dot), method = head[0].Substring(dot + 1);
            var args = parts.Skip(1).ToArray();
            // A touch on an object: its scripts get OnClick, as NGUI sends it.
            if (method == "OnClick" && cls != null)
            {
                var touched = Nth(cls + "#" + n);
                if (touched == null) return "nothing active is a " + cls + " " + n;
                touched.gameObject.SendMessage("OnClick");
                return cls + " " + n + " touched";
            }
            var targets = Active<MonoBehaviour>().Where(b => (cls == null || b.GetType().Name == cls) && Handler(b, method, args.Length) != null).ToArray();
            if (targets.Length < n) return "nothing active has " + parts[0];
            var target = targets[n - 1];
            var m = Handler(target, method, args.Length);
            // The button's parameters, as the scene sets them; the rest keep their defaults.
            var values = m.GetParameters().Select((p, i) => i < args.Length ? Value(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            try { m.Invoke(target, values); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return target.GetType().Name + "." + method + " called";
        }

        // The n-th active component of a class ("Class#n"; the first without "#n").
        static MonoBehaviour Nth(string spec)
        {
            var head = spec.Split('#');
            return Active<MonoBehaviour>().Where(b => b.GetType().Name == head[0]).ElementAtOrDefault(head.Length > 1 ? int.Parse(head[1]) - 1 : 0);
        }

        static object Value(string text, Type type) => type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);

        static MethodInfo Handler(MonoBehaviour b, string name, int args) => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args && m.GetParameters().Skip(args).All(p => p.HasDefaultValue)
                && m.GetParameters().Take(args).All(p => p.ParameterType.IsEnum || p.ParameterType.IsPrimitive || p.ParameterType == typeof(string)));

        static T[] Active<T>() where T : Component => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    }
}
