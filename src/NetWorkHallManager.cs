/*
 * Sends matchmaking and user-profile requests to the hall server over one shared HttpClient. Each
 * request runs on a thread-pool task, and the reply text is posted back through EngineHost.Post.
 * Matchmaking failures fall back to fixed JSON with a FAILED status, so callers parse the same
 * shape on error; user requests fall back to empty text. SaveUserInfo gathers coins, records,
 * unlocks and streak into one POST, but only for a logged-in user with a stored id.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

// Talks HTTP+JSON to the matchmaking hall; every answer reaches its callback on the main thread.
public class NetWorkHallManager : MonoBehaviour
{
    public static NetWorkHallManager Instance;
    public string serverUrl = "http://127.0.0.1:8801";

    /// <summary>
    /// Same shape as a successful start reply, with an empty TicketId and Status FAILED.
    /// </summary>
    private const string NO_TICKET = "{\"data\":{\"MatchmakingTicket\":{\"TicketId\":\"\",\"Status\":\"FAILED\"}}}";
    /// <summary>
    /// Same shape as a successful check reply, holding a single failed ticket.
    /// </summary>
    private const string NO_CHECK = "{\"data\":{\"TicketList\":[{\"TicketId\":\"\",\"Status\":\"FAILED\"}]}}";
    /// <summary>
    /// One client is reused for all requests; after 10 seconds a request throws and the fallback is
    /// used.
    /// </summary>
    private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    void Awake()
    {
        Instance = this;
    }

    public void StartMatchmaking(Action<string> callback)
    {
        Request("matchmaking/start", JsonConvert.SerializeObject(new { playerId = PlayerUtil.GetUserId() }), NO_TICKET, callback);
    }

    public void CheckMatchmaking(string ticketId, Action<string> callback)
    {
        // Escaping keeps a ticket id with reserved characters as a single query value; a null id
        // becomes empty.
        Request("matchmaking/check?ticket=" + Uri.EscapeDataString(ticketId ?? ""), null, NO_CHECK, callback);
    }

    public void StopMatchmaking(string ticketId)
    {
        // The "{}" body only makes this a POST; no reply is wanted.
        Request("matchmaking/stop?ticket=" + Uri.EscapeDataString(ticketId ?? ""), "{}", "", null);
    }

    public void GetUserInfo(string userId, Action<string> callback)
    {
        Request("user?id=" + Uri.EscapeDataString(userId ?? ""), null, "", callback);
    }

    public void SaveUserInfo()
    {
        string id = CUtils.GetUserId();
        if (!CUtils.IsLogin() || string.IsNullOrEmpty(id))
        {
            return;
        }
        // Counts are sent as strings.
        Request("user", JsonConvert.SerializeObject(new
        {
            id,
            coin_count = CurrencyController.GetBalance().ToString(),
            victory_count = CUtils.GetVictoryCount().ToString(),
            fail_count = CUtils.GetFailCount().ToString(),
            unlock_count = CategoryContorller.LoadUnlockCategoryString(),
            streak = CUtils.GetStreakCount().ToString()
        }), "", null);
    }

    // GET when body is null, else POST; offline or on any failure the callback gets the fallback text,
    // except that offline a matchmaking request answers nothing, so its search ends there (Retry starts anew).
    private void Request(string path, string body, string fallback, Action<string> callback)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Offline, user requests still answer with their fallback, while matchmaking requests
            // answer nothing.
            if (callback != null && !path.StartsWith("matchmaking/"))
            {
                EngineHost.Post(() => callback(fallback));
            }
            return;
        }
        // TrimEnd avoids a double slash when serverUrl ends with one.
        string url = serverUrl.TrimEnd('/') + "/" + path;
        Task.Run(async () =>
        {
            string text = fallback;
            try
            {
                HttpResponseMessage reply = body == null ? await http.GetAsync(url) : await http.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json"));
                // A non-success status keeps the fallback text.
                if (reply.IsSuccessStatusCode)
                {
                    text = await reply.Content.ReadAsStringAsync();
                }
            }
            catch (Exception e)
            {
                Debug.Log("hall " + path + ": " + e.Message);
            }
            if (callback != null)
            {
                // Posting back runs the callback on the main thread, never on the task's thread.
                EngineHost.Post(() => callback(text));
            }
        });
    }
}
