// A plain stand-in for the game's hall server (matchmaking and saved user info, HTTP+JSON) and game server
// (NetClient's protocol: 4-byte little-endian length + UTF-8 JSON SendBuffer), on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public sealed class Servers : IDisposable
{
    class Ticket { public string Id, Player, Status = "SEARCHING", PlayerSession; public Session Session; public DateTime Seen = DateTime.Now; }

    class Session
    {
        public string Id, Level;
        public string[] PlayerSessions = new string[2];
        public Player[] Players = new Player[2];
        public HashSet<string> Answers = new HashSet<string>(), Taken = new HashSet<string>();
        public HashSet<Player> Rematch = new HashSet<Player>();
        public bool Started, Playing;
    }

    class Player
    {
        public TcpClient Tcp;
        public Session Session;
        public string Id, Name;
        public int Score;

        public void Send(string fun, params object[] pars)
        {
            var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { netCmd = 0, funName = fun, basePram = (string)null, pars }));
            try
            {
                lock (this)
                {
                    var s = Tcp.GetStream();
                    s.Write(BitConverter.GetBytes(body.Length));
                    s.Write(body);
                }
            }
            catch (Exception) { }
        }
    }

    readonly object gate = new object();
    readonly HttpListener hall = new HttpListener();
    readonly TcpListener game;
    readonly string levelsDir;
    readonly int gamePort;
    readonly Random random = new Random();
    readonly Dictionary<string, Ticket> tickets = new Dictionary<string, Ticket>();
    readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
    readonly Dictionary<string, JObject> users = new Dictionary<string, JObject>();
    readonly List<Player> players = new List<Player>();
    int nextId;
    volatile bool stopped;

    public static Servers Start(int hallPort, int gamePort, string levelsDir)
    {
        return new Servers(hallPort, gamePort, levelsDir);
    }

    public static void Main()
    {
        int hallPort = EnvInt("WORDSEARCH_HALL_PORT", 8801), gamePort = EnvInt("WORDSEARCH_GAME_PORT", 8802);
        string levels = Environment.GetEnvironmentVariable("WORDSEARCH_LEVELS");
        // Default: src/Resources/Levels of the repository that holds the program (or the current folder).
        foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
        {
            for (var dir = new DirectoryInfo(start); string.IsNullOrEmpty(levels) && dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "src", "Resources", "Levels");
                levels = Directory.Exists(candidate) ? candidate : null;
            }
        }
        levels = levels ?? Path.Combine("src", "Resources", "Levels");
        using (Start(hallPort, gamePort, levels))
        {
            Console.WriteLine("hall on http://127.0.0.1:" + hallPort + "/, game server on 127.0.0.1:" + gamePort + ", levels from " + levels);
            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.WaitOne();
        }
    }

    static int EnvInt(string name, int fallback)
    {
        return int.TryParse(Environment.GetEnvironmentVariable(name), out int v) ? v : fallback;
    }

    Servers(int hallPort, int gamePort, string levelsDir)
    {
        this.levelsDir = levelsDir;
        this.gamePort = gamePort;
        hall.Prefixes.Add("http://127.0.0.1:" + hallPort + "/");
        game = new TcpListener(IPAddress.Loopback, gamePort);
        game.Start();
        try { hall.Start(); } catch (Exception) { game.Stop(); throw; }
        Task.Run(HallLoop);
        Task.Run(GameLoop);
    }

    public void Dispose()
    {
        stopped = true;
        try { hall.Close(); } catch (Exception) { }
        game.Stop();
        lock (gate)
        {
            players.ForEach(p => p.Tcp.Close());
        }
    }

    async Task HallLoop()
    {
        while (!stopped)
        {
            HttpListenerContext ctx;
            try { ctx = await hall.GetContextAsync(); } catch (Exception) { if (hall.IsListening) continue; return; }
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd(), reply;
                lock (gate)
                {
                    reply = Hall(ctx.Request.Url.AbsolutePath.Trim('/'), ctx.Request.QueryString["ticket"] ?? ctx.Request.QueryString["id"] ?? "", body);
                }
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply));
                ctx.Response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("hall: " + e.Message);
                try { ctx.Response.StatusCode = 400; ctx.Response.Close(); } catch (Exception) { }
            }
        }
    }

    string Hall(string path, string arg, string body)
    {
        Ticket t;
        switch (path)
        {
            case "matchmaking/start":
                foreach (var old in tickets.Values.Where(o => (DateTime.Now - o.Seen).TotalMinutes > 1).ToList())
                {
                    tickets.Remove(old.Id);
                }
                t = new Ticket { Id = "ticket-" + ++nextId, Player = (string)JObject.Parse(body)["playerId"] };
                // A player's new ticket replaces that player's earlier one, as a stop would.
                foreach (var mine in tickets.Values.Where(o => t.Player != null && o.Player == t.Player).ToList())
                {
                    Hall("matchmaking/stop", mine.Id, "");
                }
                var rival = tickets.Values.FirstOrDefault(o => o.Status == "SEARCHING" && (DateTime.Now - o.Seen).TotalSeconds < 5);
                tickets[t.Id] = t;
                if (rival != null)
                {
                    var s = new Session { Id = "game-session-" + ++nextId };
                    sessions[s.Id] = s;
                    foreach (var (k, i) in new[] { (rival, 0), (t, 1) })
                    {
                        k.Status = "COMPLETED";
                        k.Session = s;
                        k.PlayerSession = s.PlayerSessions[i] = "player-session-" + ++nextId;
                    }
                    Task.Delay(15000).ContinueWith(_ => { lock (gate) { if (!s.Started) Cancel(s); } });
                }
                return Json(new { data = new { MatchmakingTicket = new { TicketId = t.Id, Status = "SEARCHING" } } });
            case "matchmaking/check":
                if (!tickets.TryGetValue(arg, out t))
                {
                    return Json(new { data = new { TicketList = new[] { new { TicketId = arg, Status = "FAILED" } } } });
                }
                t.Seen = DateTime.Now;
                if (t.Status != "COMPLETED")
                {
                    return Json(new { data = new { TicketList = new[] { new { TicketId = t.Id, t.Status } } } });
                }
                return Json(new { data = new { TicketList = new[] { new { TicketId = t.Id, t.Status, GameSessionConnectionInfo = new {
                    IpAddress = "127.0.0.1", Port = gamePort.ToString(), GameSessionArn = t.Session.Id,
                    MatchedPlayerSessions = new[] { new { PlayerSessionId = t.PlayerSession } } } } } } });
            case "matchmaking/stop":
                if (tickets.Remove(arg, out t) && t.Session != null && !t.Session.Started)
                {
                    Cancel(t.Session);
                }
                return Json(new { data = new { } });
            case "user":
                if (body.Length == 0)
                {
                    return users.TryGetValue(arg, out JObject u) ? u.ToString(Formatting.None) : "";
                }
                var info = JObject.Parse(body);
                users[(string)info["id"]] = info;
                return "{}";
        }
        throw new ArgumentException("unknown request " + path);
    }

    static string Json(object o)
    {
        return JsonConvert.SerializeObject(o);
    }

    void Cancel(Session s)
    {
        sessions.Remove(s.Id);
        foreach (var p in s.Players.Where(p => p != null))
        {
            p.Session = null;
            p.Send("MatchFail");
        }
    }

    async Task GameLoop()
    {
        while (!stopped)
        {
            TcpClient tcp;
            try { tcp = await game.AcceptTcpClientAsync(); } catch (Exception) { return; }
            var p = new Player { Tcp = tcp };
            lock (gate)
            {
                players.Add(p);
            }
            new Thread(() => Read(p)) { IsBackground = true }.Start();
        }
    }

    void Read(Player p)
    {
        try
        {
            var stream = p.Tcp.GetStream();
            var head = new byte[4];
            while (true)
            {
                stream.ReadExactly(head);
                int n = BitConverter.ToInt32(head);
                if (n < 0 || n > 1 << 20)
                {
                    break;
                }
                var body = new byte[n];
                stream.ReadExactly(body);
                var msg = JObject.Parse(Encoding.UTF8.GetString(body));
                lock (gate)
                {
                    Handle(p, (string)msg["funName"], msg["pars"] as JArray ?? new JArray());
                }
            }
        }
        catch (Exception) { }
        lock (gate)
        {
            players.Remove(p);
            if (p.Session != null)
            {
                if (p.Session.Started)
                {
                    Leave(p, "OponentExit");
                }
                else
                {
                    Cancel(p.Session);
                }
            }
        }
        p.Tcp.Close();
    }

    void Handle(Player p, string fun, JArray pars)
    {
        var s = p.Session;
        var other = s?.Players.FirstOrDefault(q => q != null && q != p);
        switch (fun)
        {
            case "RequestGameStart":
                int i = -1;
                if (!sessions.TryGetValue((string)pars[1], out s) || s.Started || (i = Array.IndexOf(s.PlayerSessions, (string)pars[0])) < 0 || s.Players[i] != null)
                {
                    p.Send("MatchFail");
                    return;
                }
                s.Players[i] = p;
                p.Session = s;
                p.Id = (string)pars[2];
                p.Name = (string)pars[3];
                if (s.Players.All(q => q != null))
                {
                    s.Started = true;
                    if (!NewRound(s))
                    {
                        Cancel(s);
                        return;
                    }
                    s.Players[0].Send("matchSuccess", s.Level, s.Players[1].Id, s.Players[1].Name);
                    s.Players[1].Send("matchSuccess", s.Level, s.Players[0].Id, s.Players[0].Name);
                }
                break;
            case "doDrawLine":
                if (s == null || !s.Playing || !s.Answers.Contains((string)pars[0]) || !s.Taken.Add((string)pars[0]))
                {
                    return;
                }
                p.Score++;
                foreach (var q in s.Players.Where(q => q != null))
                {
                    q.Send("drawLineSuccess", q == p, (int)pars[1], (int)pars[2], (int)pars[3], (int)pars[4]);
                }
                if (s.Taken.Count == s.Answers.Count)
                {
                    s.Playing = false;
                    foreach (var q in s.Players.Where(q => q != null))
                    {
                        q.Send("gameFinish", s.Players.All(o => o == null || o.Score <= q.Score));
                    }
                }
                break;
            case "exitGame":
                Leave(p, "OponentExit");
                break;
            case "requestFindNewOponent":
                Leave(p, "FindNewOponent");
                break;
            case "RequestReStart":
            case "AcceptReplay":
                if (other == null)
                {
                    p.Send("declineReplay", false);
                }
                else if (s.Rematch.Contains(other))
                {
                    if (!NewRound(s))
                    {
                        Cancel(s);
                        return;
                    }
                    s.Players[0].Send("restartGamePlay", s.Level);
                    s.Players[1].Send("restartGamePlay", s.Level);
                }
                else if (fun == "RequestReStart" && s.Rematch.Add(p))
                {
                    other.Send("requestReMatchInvite");
                }
                break;
            case "DeclineReplay":
                p.Send("declineReplay", true);
                other?.Send("declineReplay", false);
                Leave(p, null);
                if (other != null)
                {
                    Leave(other, null);
                }
                break;
        }
    }

    void Leave(Player p, string tellOther)
    {
        var s = p.Session;
        if (s == null)
        {
            return;
        }
        p.Session = null;
        s.Players[Array.IndexOf(s.Players, p)] = null;
        s.Playing = false;
        var other = s.Players.FirstOrDefault(q => q != null);
        if (other == null)
        {
            sessions.Remove(s.Id);
        }
        else if (tellOther != null)
        {
            other.Send(tellOther);
        }
    }

    bool NewRound(Session s)
    {
        var files = Directory.Exists(levelsDir) ? Directory.GetFiles(levelsDir, "Level_*.json", SearchOption.AllDirectories) : new string[0];
        if (files.Length == 0)
        {
            Console.Error.WriteLine("game: no level files under " + levelsDir);
            return false;
        }
        s.Level = File.ReadAllText(files[random.Next(files.Length)]);
        s.Answers = new HashSet<string>(JObject.Parse(s.Level)["values"].Select(v => (string)v));
        s.Taken.Clear();
        s.Rematch.Clear();
        s.Playing = true;
        foreach (var q in s.Players.Where(q => q != null))
        {
            q.Score = 0;
        }
        return true;
    }
}
