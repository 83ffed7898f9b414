// Stand-in for the Facebook SDK's FB: a sign-in stand-in. It logs in as the user described by FB.userJson
// or, when that is null, by the JSON file named in the FB_USER environment variable:
//   {"id":"1001","name":"Player One","first_name":"Player","friends":[{"id":"1002","name":"Friend Two",
//    "installed":true},...],"invitable":[{"id":"i1","name":"Someone"},...]}
// With neither, Login is cancelled. Graph calls are answered from that data only ("me?fields=...",
// "me/friends", "me/invitable_friends", POSTs to "me/..."), and every answer reaches its callback on the
// next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

public static class FB
{
	/// <summary>The user's JSON; when null, the file named by FB_USER is read at login.</summary>
	public static string userJson;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = string.Empty;

	private static JsonObject user;
	private static int lastId;
	private static readonly Queue<Action> pending = new Queue<Action>();
	private static Runner runner;

	private class Runner : MonoBehaviour
	{
		private void Update()
		{
			for (int n = pending.Count; n > 0 && pending.Count > 0; n--) pending.Dequeue()();
		}
	}

	private static void Later(Action call)
	{
		if (call == null) return;
		pending.Enqueue(call);
		if (runner != null) return;
		GameObject go = new GameObject("FacebookSDK");
		UnityEngine.Object.DontDestroyOnLoad(go);
		runner = go.AddComponent<Runner>();
	}

	private static void Answer(Action<FBResult> callback, string text, string error = null)
	{
		if (callback != null) Later(() => callback(new FBResult(text, error)));
	}

	public static void Init(Action onInitComplete, Action<bool> onHideUnity = null)
	{
		IsInitialized = true;
		Later(onInitComplete);
	}

	public static void Login(string scope, Action<FBResult> callback = null)
	{
		string json = userJson;
		string file = Environment.GetEnvironmentVariable("FB_USER");
		string id;
		try
		{
			if (json == null && !string.IsNullOrEmpty(file)) json = File.ReadAllText(file);
			user = json == null ? null : JsonNode.Parse(json) as JsonObject;
			id = user == null || user["id"] == null ? null : user["id"].GetValue<string>();
		}
		catch (Exception e)
		{
			Answer(callback, null, "Facebook user data unreadable: " + e.Message);
			return;
		}
		if (string.IsNullOrEmpty(id))
		{
			user = null;
			Debug.Log("Facebook: login cancelled (no user)");
			Answer(callback, "{\"cancelled\":true}");
			return;
		}
		IsLoggedIn = true;
		UserId = id;
		Debug.Log("Facebook: login " + id + " (" + scope + ")");
		Answer(callback, new JsonObject { ["user_id"] = id }.ToJsonString());
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = string.Empty;
		user = null;
	}

	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback = null, WWWForm formData = null)
	{
		string path = (query ?? string.Empty).TrimStart('/');
		Dictionary<string, string> args = new Dictionary<string, string>();
		int q = path.IndexOf('?');
		if (q >= 0)
		{
			foreach (string pair in path.Substring(q + 1).Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0) args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
			path = path.Substring(0, q);
		}
		if (!IsLoggedIn)
		{
			Answer(callback, null, "Not logged in");
			return;
		}
		string fields;
		string[] wanted = args.TryGetValue("fields", out fields) ? fields.Split(',') : null;
		JsonObject answer;
		if (method == Facebook.HttpMethod.POST && path.StartsWith("me/"))
		{
			Debug.Log("Facebook: post " + path);
			answer = new JsonObject { ["id"] = UserId + "_" + (++lastId) };
		}
		else if (method == Facebook.HttpMethod.GET && path == "me")
			answer = Pick(user, wanted ?? new[] { "id", "name" });
		else if (method == Facebook.HttpMethod.GET && path == "me/friends")
		{
			JsonArray data = new JsonArray();
			foreach (JsonObject f in List("friends"))
				if (f["installed"] == null || (bool)f["installed"]) data.Add(Pick(f, wanted));
			answer = new JsonObject { ["data"] = data };
		}
		else if (method == Facebook.HttpMethod.GET && path == "me/invitable_friends")
		{
			string limit;
			int max = args.TryGetValue("limit", out limit) ? int.Parse(limit) : int.MaxValue;
			JsonArray data = new JsonArray();
			foreach (JsonObject f in List("invitable"))
				if (data.Count < max) data.Add(Pick(f, wanted));
			answer = new JsonObject { ["data"] = data };
		}
		else
		{
			Answer(callback, null, "Unsupported request: " + method + " " + path);
			return;
		}
		Answer(callback, answer.ToJsonString());
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, Action<FBResult> callback)
	{
		if (!IsLoggedIn)
		{
			Answer(callback, null, "Not logged in");
			return;
		}
		// Without recipients the SDK would show a friend picker; nobody picks here, so it is cancelled.
		if (to == null || to.Length == 0)
		{
			Answer(callback, "{\"cancelled\":true}");
			return;
		}
		Debug.Log("Facebook: app request to " + string.Join(",", to) + ": " + message);
		JsonArray ids = new JsonArray();
		foreach (string id in to) ids.Add(id);
		Answer(callback, new JsonObject { ["request"] = (++lastId).ToString(), ["to"] = ids }.ToJsonString());
	}

	private static IEnumerable<JsonObject> List(string name)
	{
		JsonArray list = user[name] as JsonArray;
		if (list == null) yield break;
		foreach (JsonNode n in list)
			if (n is JsonObject) yield return (JsonObject)n;
	}

	/// <summary>A copy of the fields asked for (all but the lists when none are asked) that the source has.</summary>
	private static JsonObject Pick(JsonObject source, string[] wanted)
	{
		JsonObject copy = new JsonObject();
		foreach (KeyValuePair<string, JsonNode> p in source)
		{
			bool keep = wanted == null ? p.Key != "friends" && p.Key != "invitable" : p.Key == "id" || Array.IndexOf(wanted, p.Key) >= 0;
			if (keep) copy[p.Key] = p.Value == null ? null : p.Value.DeepClone();
		}
		return copy;
	}
}
