/*
 * Starts the hall and game servers for each test on loopback ports found free, and points the game
 * at the hall through WORDSEARCH_HALL_PORT. Host drives the game while the test plays the second
 * player. Pair opens a matchmaking ticket over HTTP and polls until the hall completes it. Join
 * then connects a Rival over TCP, reads its frames on a background thread into an inbox, sends
 * RequestGameStart with the paired session, and waits for matchSuccess and the Match scene. Until
 * steps the engine until a condition holds or 10 s of real time pass. Private WaitingController
 * fields are read and written by reflection to watch tickets and move the search start back in
 * time. Dispose closes the sockets, stops the servers and clears the variable before the base
 * cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Online play against the servers on free loopback ports; a second player, where one is
// needed, is this test speaking the hall's HTTP and the game server's protocol.
public class OnlineTests : GameTest, IDisposable
{
    /// <summary>
    /// One HttpClient, shared by every test, for the hall's requests.
    /// </summary>
    static readonly HttpClient http = new HttpClient();
    readonly Servers servers;
    readonly string hall;
    /// <summary>
    /// Every rival socket opened, so Dispose can close them and end their read threads.
    /// </summary>
    readonly List<TcpClient> sockets = new List<TcpClient>();

    public OnlineTests()
    {
        int hallPort = FreePort(), gamePort = FreePort();
        Environment.SetEnvironmentVariable("WORDSEARCH_HALL_PORT", hallPort.ToString());
        hall = "http://127.0.0.1:" + hallPort + "/";
        // The game server is given the levels folder copied beside the test binaries.
        servers = Servers.Start(hallPort, gamePort, Path.Combine(AppContext.BaseDirectory, "Resources", "Levels"));
    }

    /// <summary>
    /// The class lists IDisposable again, so the interface call maps to this method, which runs the
    /// base cleanup last.
    /// </summary>
    public new void Dispose()
    {
        sockets.ForEach(s => s.Close());
        servers.Dispose();
        Environment.SetEnvironmentVariable("WORDSEARCH_HALL_PORT", null);
        base.Dispose();
    }

    static int FreePort()
    {
        // Port 0 lets the operating system choose a free port; it is read and the listener
        // released so the servers can bind it.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // Frames until done, for at most 10 s of real time.
    static void Until(Func<bool> done, float dt = 0.1f)
    {
        var end = DateTime.Now.AddSeconds(10);
        while (!done())
        {
            // Fails with the screen dump once 10 s of real time have passed; the short sleep gives
            // the server and reader threads time between frames.
            Assert.True(DateTime.Now < end, "timed out in\n" + Look());
            EngineHost.Step(dt);
            Thread.Sleep(2);
        }
    }

    static bool Shows(string text) => Look().Contains(text);

    // Until the scene has loaded and started.
    static void Reach(string scene)
    {
        Until(() => Shows("Scene: " + scene + "\n"));
        // Once the scene name shows, half a second more lets it start.
        Host.Run(0.5f);
    }

    /// <summary>
    /// The values of the Canvas/Record/ lines in order, joined by spaces, for example "0% 0 0 0";
    /// the assertions use the order rate, wins, losses, streak.
    /// </summary>
    static string Record() => string.Join(" ", Look().Split('\n').Where(l => l.StartsWith("Canvas/Record/")).Select(l => l.Split(": ")[1]));

    string Hall(string path, string body = null)
    {
        // GET when there is no body, POST otherwise; .Result blocks until the reply and its text
        // arrive.
        var reply = body == null ? http.GetAsync(hall + path).Result : http.PostAsync(hall + path, new StringContent(body)).Result;
        return reply.Content.ReadAsStringAsync().Result;
    }

    JToken Check(string ticket) => JObject.Parse(Hall("matchmaking/check?ticket=" + ticket))["data"]["TicketList"][0];

    // The second player's ticket, once the hall has paired it with the game's search.
    JToken Pair()
    {
        // An empty JSON body starts the second player's search; its ticket id is then polled.
        string ticket = (string)JObject.Parse(Hall("matchmaking/start", "{}"))["data"]["MatchmakingTicket"]["TicketId"];
        JToken t = null;
        Until(() => (string)(t = Check(ticket))["Status"] == "COMPLETED");
        return t;
    }

    class Rival
    {
        public readonly List<JObject> inbox = new List<JObject>();
        public TcpClient tcp;
        public JObject level;

        public void Send(string fun, params object[] pars)
        {
            // A frame is a 4-byte length in the machine's byte order, then UTF-8 JSON with netCmd
            // 0, the function name and its parameters.
            var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { netCmd = 0, funName = fun, pars }));
            tcp.GetStream().Write(BitConverter.GetBytes(body.Length));
            tcp.GetStream().Write(body);
        }

        public JArray Got(string fun)
        {
            JObject m = null;
            Until(() =>
            {
                lock (inbox)
                {
                    m = inbox.FirstOrDefault(x => (string)x["funName"] == fun);
                    // True only once a message with that name has arrived, removing it so the next
                    // call waits for a new one; while nothing matches, Remove(null) returns false.
                    return inbox.Remove(m);
                }
            });
            return (JArray)m["pars"];
        }

        public void Read()
        {
            var s = tcp.GetStream();
            var head = new byte[4];
            try
            {
                while (true)
                {
                    // Reads length-prefixed frames until the stream fails or closes, which ends
                    // the thread quietly.
                    s.ReadExactly(head);
                    var body = new byte[BitConverter.ToInt32(head)];
                    s.ReadExactly(body);
                    lock (inbox) inbox.Add(JObject.Parse(Encoding.UTF8.GetString(body)));
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The level's answers as (column, row, column, row) cells.
        /// </summary>
        public int[][] Words => level["values"].Select(v => Cells((string)v)).ToArray();

        /// <summary>
        /// Rebuilds "row,col,row,col" from the cells: [c0,r0,c1,r1] is sent as "r0,c0,r1,c1" plus
        /// the four cell numbers.
        /// </summary>
        public void Take(int[] w) => Send("doDrawLine", string.Join(",", w[1], w[0], w[3], w[2]), w[0], w[1], w[2], w[3]);
    }

    // From the hub (booting first when asked) to a match with the second player.
    Rival Matched(bool boot = true)
    {
        if (boot)
        {
            Boot();
            Click("Online");
        }
        Click("Quick Match", 0.2f);
        return Join();
    }

    // The second player's search, paired with the game's, up to the match.
    Rival Join()
    {
        var c = Pair()["GameSessionConnectionInfo"];
        // Connects to the game server port named in the pairing reply.
        var r = new Rival { tcp = new TcpClient("127.0.0.1", int.Parse((string)c["Port"])) };
        sockets.Add(r.tcp);
        new Thread(r.Read) { IsBackground = true }.Start();
        // Presents the paired player and game sessions with id "fb10002" and name "Ann"; the first
        // parameter of matchSuccess is the level as JSON text.
        r.Send("RequestGameStart", (string)c["MatchedPlayerSessions"][0]["PlayerSessionId"], (string)c["GameSessionArn"], "fb10002", "Ann");
        r.level = JObject.Parse((string)r.Got("matchSuccess")[0]);
        Reach("Match");
        return r;
    }

    // A search whose session the hall cancels: the game falls back to the computer player.
    void ComputerMatch()
    {
        Boot();
        Click("Online");
        Click("Quick Match", 0.2f);
        Hall("matchmaking/stop?ticket=" + Pair()["TicketId"], "{}");
        Reach("Match");
        Assert.NotNull(ClientManager.Instance.aiPlayer);
    }

    // The search screen's controller, and one of its private fields.
    static WaitingController Search() => EngineHost.LiveObjects().Select(o => o.GetComponent<WaitingController>()).First(c => c != null);

    static FieldInfo SearchField(string name) => typeof(WaitingController).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

    // "row,col,row,col" as (column, row, column, row).
    static int[] Cells(string answer)
    {
        var a = answer.Split(',').Select(int.Parse).ToArray();
        // "2,5,2,9" becomes [5, 2, 9, 2].
        return new[] { a[1], a[0], a[3], a[2] };
    }

    /// <summary>
    /// Words found so far by either side.
    /// </summary>
    static int Found() => Answer.instance.has.Count(h => h);

    static void Drag(string answer)
    {
        var w = Cells(answer);
        Assert.True(Host.Drag(w[0], w[1], w[2], w[3]));
    }

    static void DragAll() => Array.ForEach(Answer.instance.answers.ToArray(), Drag);

    [Fact]
    public void HubSignsInInvitesAndListsFriends()
    {
        Boot();
        Click("Online");
        Assert.Equal("0% 0 0 0", Record());
        Click("Log in");
        Click("Continue");
        // Waits for the sign-in dialog to close and the hall to hold user 10001.
        Until(() => !Shows("Dialogs:") && Hall("user?id=10001") != "");
        Assert.Contains("Canvas/Name: Player", Look());
        Assert.Equal("0", (string)JObject.Parse(Hall("user?id=10001"))["victory_count"]);
        var old = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { Click("Invite Friends"); } finally { Console.SetOut(old); }
        Assert.Contains("[facebook] invite sent", printed.ToString());
        EngineHost.KeyDown(KeyCode.Escape);
        Host.Run(1);
        Click("Online");
        // Ann must be listed on an earlier line than Ben.
        Assert.Matches("Ann\n(.*\n)*.*Ben\n", Look());
    }

    [Fact]
    public void QuickMatchPairsBothPlayersOnOneLevel()
    {
        Boot();
        Click("Online");
        // A search left before its ticket comes stops that ticket.
        Click("Quick Match", 0);
        EngineHost.Step(0.1f);
        var w = Search();
        EngineHost.KeyDown(KeyCode.Escape);
        EngineHost.Step(0.1f);
        var ticket = SearchField("ticketId");
        // Waits until the abandoned search has its ticket, then until the hall reports that ticket
        // FAILED.
        Until(() => ticket.GetValue(w) != null);
        Until(() => (string)Check((string)ticket.GetValue(w))["Status"] == "FAILED");
        var rival = Matched(false);
        var look = Look();
        Assert.Contains("Rival/Name: Ann", look);
        Assert.Null(ClientManager.Instance.aiPlayer);
        foreach (var row in rival.level["map"])
        {
            // Each map row is shown with two leading spaces and its letters spaced: "CAT" becomes
            // "  C A T".
            Assert.Contains("  " + string.Join(" ", ((string)row).ToCharArray()) + "\n", look);
        }
    }

    [Fact]
    public void WordsShowOnBothGridsAndTheServerDecides()
    {
        var rival = Matched();
        var w = rival.Words;
        Assert.True(Host.Drag(w[0][0], w[0][1], w[0][2], w[0][3]));
        // The rival is told of the game's word as false followed by its four cells.
        Assert.Equal("[false," + string.Join(",", w[0]) + "]", rival.Got("drawLineSuccess").ToString(Formatting.None));
        rival.Take(w[1]);
        // The rival's word also shows on the game's grid, so two are found.
        Until(() => Found() == 2);
        foreach (var word in w.Skip(2))
        {
            rival.Take(word);
        }
        // The rival taking all the other words finishes the match, which the game shows as a loss
        // and saves as one failure.
        Assert.True((bool)rival.Got("gameFinish")[0]);
        Until(() => Shows("You Lost !"));
        Assert.Equal(1, CUtils.GetFailCount());
    }

    [Fact]
    public void RematchAskedAcceptedThenDeclinedThenANewOpponent()
    {
        var rival = Matched();
        Array.ForEach(rival.Words, rival.Take);
        Reach("MatchResult");
        Click("Rematch", 0.2f);
        Assert.Contains("Waiting for your opponent", Look());
        rival.Got("requestReMatchInvite");
        rival.Send("AcceptReplay");
        rival.level = JObject.Parse((string)rival.Got("restartGamePlay")[0]);
        Reach("Match");
        Array.ForEach(rival.Words, rival.Take);
        Reach("MatchResult");
        // The rival won both games: 0 - 2.
        Assert.Contains("Tally: 0 - 2", Look());
        rival.Send("RequestReStart");
        Until(() => Shows("Accept"));
        Click("Decline");
        Until(() => Shows("You have canceled a Rematch."));
        // The rival is told of the decline with false.
        Assert.False((bool)rival.Got("declineReplay")[0]);
        Click("New Opponent");
        Assert.Contains("Scene: Waiting", Look());
    }

    [Fact]
    public void OfflineEndsAMatchAsALossAndASearchShowsRetryThatSearchesOnce()
    {
        Matched();
        Application.internetReachability = NetworkReachability.NotReachable;
        Reach("MatchResult");
        Assert.Equal(1, CUtils.GetFailCount());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Click("New Opponent", 0.2f);
        var w = Search();
        var ticket = SearchField("ticketId");
        Until(() => ticket.GetValue(w) != null);
        var first = ticket.GetValue(w);
        Application.internetReachability = NetworkReachability.NotReachable;
        Thread.Sleep(200); // the poll in flight answers
        Host.Run(2);
        Assert.Contains("Status: You have disconnected", Look());
        // A search left offline past its limit keeps its Retry.
        SearchField("startMatchTime").SetValue(w, DateTime.Now.AddSeconds(-30));
        Host.Run(5);
        // Five more seconds bring no computer player and the disconnected status stays.
        Assert.Null(ClientManager.Instance.aiPlayer);
        Assert.Contains("Status: You have disconnected", Look());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Click("Retry", 0.2f);
        // Retry must open a ticket other than the first.
        Until(() => ticket.GetValue(w) != first);
        Join();
        Assert.Contains("Rival/Name: Ann", Look());
        Assert.Null(ClientManager.Instance.aiPlayer);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SaveConflictKeepsTheChosenSide(bool useServer)
    {
        const string server = "{\"id\":\"10001\",\"coin_count\":\"500\",\"victory_count\":\"7\",\"fail_count\":\"3\",\"unlock_count\":\"1,2\",\"streak\":\"2\"}";
        Hall("user", server);
        Boot();
        Click("Online");
        Click("Log in");
        Click("Continue");
        Until(() => Shows("Dialogs: SaveConflict"));
        Click(useServer ? "Use Server" : "Use Device");
        // Keeping the device side, this also waits until the hall's record no longer equals the
        // seeded server one.
        Until(() => !Shows("Dialogs:") && (useServer || Hall("user?id=10001") != server));
        var saved = JObject.Parse(Hall("user?id=10001"));
        // Server side: 7 wins and 3 losses give 70%, streak 2, balance 500; device side: the fresh
        // 0% 0 0 0, balance 100, and 0 victories written back to the hall.
        Assert.Equal(useServer ? "70% 7 3 2" : "0% 0 0 0", Record());
        Assert.Contains("Balance: " + (useServer ? 500 : 100), Look());
        Assert.Equal(useServer ? "7" : "0", (string)saved["victory_count"]);
    }

    [Fact]
    public void ComputerAnswersOnItsLevelsTimerAndWinsOnlyWithMoreWords()
    {
        ComputerMatch();
        int level = ClientManager.Instance.aiPlayer.level, mine = 0;
        var window = new[] { (10f, 18f), (13f, 22f), (17f, 26f) }[level - 1];
        int words = Answer.instance.answers.Length;
        float last = -1;
        Until(() =>
        {
            // The player answers only after each new computer word, when Found passes twice the
            // player's count. Each gap between computer words must fit the level's window, plus
            // 0.5 s for the 0.25 s steps; the first gap is only bounded above.
            if (Found() > mine * 2 && Found() < words)
            {
                float now = MatchController.instance.gameTime;
                Assert.InRange(now - last, last < 0 ? 0 : window.Item1, window.Item2 + 0.5f);
                last = now;
                Drag(Answer.instance.answers[Array.IndexOf(Answer.instance.has, false)]);
                Assert.Equal(++mine * 2, Found());
            }
            return Found() == words;
        }, 0.25f);
        Reach("MatchResult");
        // Paced one for one, the computer ends a word ahead on an odd count; a tie is the player's.
        Assert.Contains(words % 2 == 0 ? "You Win !" : "You Lost !", Look());
    }

    [Fact]
    public void HubShowsWinRateAndStreakAfterWinsAndALeftMatch()
    {
        Boot();
        Click("Online");
        foreach (var after in new[] { "100% 1 0 1", "50% 1 1 0", "66% 2 1 1" })
        {
            var rival = Matched(false);
            // The "50%" step leaves through Pause, which counts as a loss and sends OponentExit to
            // the rival; in the others the rival exits and the player wins.
            if (after[0] == '5')
            {
                Click("Pause");
                Click("Leave");
                rival.Got("OponentExit");
            }
            else
            {
                rival.Send("exitGame");
                Reach("MatchResult");
                Click("Back");
            }
            Assert.Equal(after, Record());
        }
    }

    [Theory]
    [InlineData("mine", "You Win !", "1 - 0", "Rematch")]
    [InlineData("theirs", "You Lost !", "0 - 1", "Rematch")]
    [InlineData("left", "You Win !", "1 - 0", "Your opponent has left.")]
    [InlineData("offline", "You Lost !", "0 - 1", "You have disconnected.")]
    public void ResultScreenShowsHowTheMatchEnded(string ending, string result, string tally, string next)
    {
        var rival = Matched();
        if (ending == "mine")
        {
            DragAll();
        }
        else if (ending == "theirs")
        {
            Array.ForEach(rival.Words, rival.Take);
        }
        else if (ending == "left")
        {
            rival.Send("exitGame");
        }
        else
        {
            Application.internetReachability = NetworkReachability.NotReachable;
        }
        Reach("MatchResult");
        var look = Look();
        Assert.Contains("Result: " + result + "\n", look);
        Assert.Contains("Tally: " + tally + "\n", look);
        Assert.Contains(next, look);
        // Only after a played-out match do both New Opponent and Rematch show; after a leave or a
        // disconnect there is no such pair.
        Assert.Equal(next == "Rematch", look.Contains("New Opponent") && look.Contains("Rematch"));
    }

    [Fact]
    public void SearchAloneFallsBackToTheComputerAfter20To29Seconds()
    {
        Boot();
        Click("Online");
        Click("Quick Match");
        // The search limit is real time since the search began: move that start back instead of waiting.
        var w = Search();
        var start = SearchField("startMatchTime");
        // Nineteen seconds back plus half a second of waiting, 19.5 s in all, must bring no
        // computer player; 29.5 s must bring one.
        start.SetValue(w, DateTime.Now.AddSeconds(-19));
        var end = DateTime.Now.AddSeconds(0.5);
        Until(() => DateTime.Now > end);
        Assert.Null(ClientManager.Instance.aiPlayer);
        start.SetValue(w, DateTime.Now.AddSeconds(-29.5));
        Until(() => ClientManager.Instance.aiPlayer != null);
        Reach("Match");
    }
}
