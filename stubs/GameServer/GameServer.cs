// Stand-in for the game's own server: a plain HTTP server on the loopback address (a free port) that
// answers the actions ServerWrapper/ServerConnection post as form fields ("a" is the action) with
// {"input": the fields it read, "output": its results}, or an "error" for an action it does not know.
// It keeps what players send in memory for its lifetime: profiles ("key:value|..."), wins and losses
// per week (ranking points = 2 x wins - losses, as the client counts them), icons, PvP results and
// inboxes (a message sent to a uid waits in that uid's inbox until a getInbox hands it out).
// A week is the day number (UTC milliseconds / 86400000) divided by 7, as the client counts it;
// getRankList and submitTotalWL take an optional "wk" week number. The game data and stats that it
// hands out (base64 JSON) come from GameServerData.json beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public sealed class GameServer : LoopbackServer
{
    private readonly JsonObject data;
    private readonly Dictionary<string, Dictionary<string, string>> profiles = new Dictionary<string, Dictionary<string, string>>();
    private readonly Dictionary<string, int> profileIndex = new Dictionary<string, int>();
    private readonly Dictionary<string, int[]> winsLosses = new Dictionary<string, int[]>();
    private readonly Dictionary<string, string> icons = new Dictionary<string, string>();
    private readonly List<string[]> matches = new List<string[]>();
    private readonly Dictionary<string, List<string>> inboxes = new Dictionary<string, List<string>>();
    private int lastMessageId;

    private GameServer()
    {
        data = JsonNode.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location), "GameServerData.json"))).AsObject();
    }

    public static GameServer Start()
    {
        return new GameServer();
    }

    protected override void Respond(HttpListenerRequest p_request, HttpListenerResponse p_response)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        string body = new StreamReader(p_request.InputStream, Encoding.UTF8).ReadToEnd();
        foreach (var form in new[] { HttpUtility.ParseQueryString(p_request.Url.Query), HttpUtility.ParseQueryString(body) })
            foreach (string key in form.AllKeys.Where(k => k != null))
                fields[key] = form[key];
        byte[] reply = Encoding.UTF8.GetBytes(Answer(fields));
        p_response.ContentType = "application/json";
        p_response.OutputStream.Write(reply, 0, reply.Length);
    }

    /// <summary>The reply to one request, given its fields.</summary>
    public string Answer(IDictionary<string, string> p_fields)
    {
        JsonObject input = new JsonObject();
        foreach (KeyValuePair<string, string> field in p_fields)
            input[field.Key] = field.Value;
        JsonObject output;
        lock (profiles)
            output = Act(Field(p_fields, "a"), p_fields);
        JsonObject reply = new JsonObject { ["input"] = input, ["output"] = output ?? new JsonObject() };
        if (output == null)
            reply["error"] = "Unknown action: " + Field(p_fields, "a");
        return reply.ToJsonString();
    }

    private JsonObject Act(string p_action, IDictionary<string, string> p)
    {
        string uid = Field(p, "uid");
        int week = p.ContainsKey("wk") ? int.Parse(p["wk"]) : (int)(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 86400000 / 7);
        Dictionary<string, string> profile = Profile(uid);
        switch (p_action)
        {
            case "getTime":
                return new JsonObject { ["st"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString() };
            case "updateProfile":
                foreach (string pair in Field(p, "prof").Split('|'))
                {
                    int colon = pair.IndexOf(':');
                    if (colon > 0)
                        profile[pair.Substring(0, colon)] = pair.Substring(colon + 1);
                }
                profileIndex[uid] = profileIndex.GetValueOrDefault(uid) + 1;
                return new JsonObject { ["pi"] = profileIndex[uid] };
            case "getProfileIndex":
                return new JsonObject { ["pi"] = profileIndex.GetValueOrDefault(uid) };
            case "getProfile":
                JsonObject prof = new JsonObject();
                foreach (string key in Field(p, "prof").Split(','))
                    if (profile.ContainsKey(key))
                        prof[key] = profile[key];
                return new JsonObject { ["uid"] = uid, ["prof"] = prof };
            case "submitExp":
                profile["exp"] = Field(p, "exp");
                return new JsonObject();
            case "getExp":
                return new JsonObject { ["exp"] = profile.GetValueOrDefault("exp", "0") };
            case "submitTotalWL":
                Store(p, WinsLosses(week + ":" + uid), "ew", "el", "tw", "tl");
                Store(p, WinsLosses(uid), "tew", "tel", "ttw", "ttl");
                return new JsonObject();
            case "getTotalWL":
                return Ints(Ints(new JsonObject(), WinsLosses(week + ":" + uid), "ew", "el", "tw", "tl"), WinsLosses(uid), "tew", "tel", "ttw", "ttl");
            case "getPlayersAbove":
            case "getPlayersBelow":
                long exp = long.Parse(Field(p, "exp"));
                IEnumerable<string> near = profiles.Where(o => o.Key != uid && o.Value.ContainsKey("exp") && (long.Parse(o.Value["exp"]) >= exp) == (p_action == "getPlayersAbove"))
                    .OrderBy(o => Math.Abs(long.Parse(o.Value["exp"]) - exp)).Take(int.Parse(Field(p, "n"))).Select(o => o.Key);
                return new JsonObject { ["ids"] = string.Join(",", near) };
            case "saveAvatarIcon":
                icons[uid] = Field(p, "ic");
                return new JsonObject();
            case "getAvatarIcon":
                return new JsonObject { ["ic"] = icons.GetValueOrDefault(uid, string.Empty) };
            case "submitPvPMatch":
                matches.Add(Field(p, "uids").Split(','));
                return new JsonObject { ["winner"] = Field(p, "winner") };
            case "getChallengers":
                IEnumerable<string> challengers = matches.Where(u => u.Contains(uid)).SelectMany(u => u).Where(u => u != uid).Distinct();
                return new JsonObject { ["challengers"] = string.Join(",", challengers) };
            case "getRankList":
                IEnumerable<string> ranked = winsLosses.Where(w => w.Key.StartsWith(week + ":")).Select(w => w.Key.Substring(w.Key.IndexOf(':') + 1))
                    .OrderByDescending(u => Points(week, u)).Select(u => u + ":" + Points(week, u));
                return new JsonObject { ["ids"] = string.Join(",", ranked) };
            case "getPlayerRank":
                return new JsonObject { ["ranks"] = string.Join(",", Field(p, "uids").Split(',').Select(u => u + ":" + Points(week, u))) };
            case "syncFriends":
                return new JsonObject();
            case "sendMessages":
                foreach (string to in Field(p, "ruids").Split(','))
                    Inbox(to).Add(++lastMessageId + "|" + Field(p, "suid") + "|" + Field(p, "item") + "|" + Field(p, "msg"));
                return new JsonObject();
            case "getInbox":
                string messages = string.Join(",", Inbox(uid));
                Inbox(uid).Clear();
                return new JsonObject { ["msgs"] = messages };
            case "acceptMessages":
                Inbox(uid).RemoveAll(m => Field(p, "mids").Split(',').Contains(m.Split('|')[0]));
                return new JsonObject();
            case "getGameDataVersion":
                return new JsonObject { ["ver"] = data["gameDataVersion"].DeepClone() };
            case "getGameData":
                return new JsonObject { ["data"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(data["gameData"].ToJsonString())) };
            case "getGameStatsVersion":
                return new JsonObject { ["ver"] = data["gameStatsVersion"].DeepClone() };
            case "getGameStats":
                return new JsonObject { ["data"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(data["gameStats"].ToJsonString())) };
        }
        return null;
    }

    private static string Field(IDictionary<string, string> p, string p_key)
    {
        return p.TryGetValue(p_key, out string value) && value != null ? value : string.Empty;
    }

    private Dictionary<string, string> Profile(string p_uid)
    {
        if (!profiles.ContainsKey(p_uid))
            profiles[p_uid] = new Dictionary<string, string>();
        return profiles[p_uid];
    }

    private List<string> Inbox(string p_uid)
    {
        if (!inboxes.ContainsKey(p_uid))
            inboxes[p_uid] = new List<string>();
        return inboxes[p_uid];
    }

    /// <summary>Four counts: a uid's totals, or "week:uid" for the counts of a week.</summary>
    private int[] WinsLosses(string p_key)
    {
        if (!winsLosses.ContainsKey(p_key))
            winsLosses[p_key] = new int[4];
        return winsLosses[p_key];
    }

    private int Points(int p_week, string p_uid)
    {
        int[] counts = winsLosses.GetValueOrDefault(p_week + ":" + p_uid, new int[4]);
        return (counts[0] + counts[2]) * 2 - (counts[1] + counts[3]);
    }

    private static void Store(IDictionary<string, string> p, int[] p_counts, params string[] p_keys)
    {
        for (int i = 0; i < p_keys.Length; i++)
            if (p.ContainsKey(p_keys[i]))
                p_counts[i] = int.Parse(p[p_keys[i]]);
    }

    private static JsonObject Ints(JsonObject p_output, int[] p_counts, params string[] p_keys)
    {
        for (int i = 0; i < p_keys.Length; i++)
            p_output[p_keys[i]] = p_counts[i];
        return p_output;
    }
}
