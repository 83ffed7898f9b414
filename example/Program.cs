using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part for the game's scripts. It builds the first scene from the scene
/// table, runs frames until the boot has settled, then reads typed commands, one a line.
/// </summary>
public static partial class Program
{
    public static int Main(string[] args)
    {
        Start();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Execute(line, Console.Out))
                break;
        }
        return 0;
    }

    /// <summary>Installs the scene table, loads the first scene and runs frames until it has left the splash.</summary>
    public static void Start()
    {
        StartServer();
        SceneTable.Install();
        Host.LoadScene(SceneTable.FirstScene);
        Host.RunUntil(() => Application.loadedLevelName != SceneTable.FirstScene, 30f);
        Host.Run(1f);
    }

    /// <summary>
    /// Starts the game server stand-in and maps the game's server hosts to it (ServerConnection's
    /// and ServerWrapper.serverUrl's), unless the GAME_HOST_MAP setting maps them already; the same
    /// for the Facebook picture stand-in and the picture hosts (Graph API, default photo's CDN).
    /// </summary>
    public static void StartServer()
    {
        string[] pictureHosts = { "graph.facebook.com", "b.static.ak.fbcdn.net" };
        if (!pictureHosts.All(Host.HostMap.ContainsKey))
        {
            FacebookPictures pictures = FacebookPictures.Start();
            foreach (string host in pictureHosts)
                Host.HostMap.TryAdd(host, pictures.Address);
        }
        string[] hosts = { new Uri(ServerConnection.SERVER_URL).Host, "game-sandbox.example" };
        if (hosts.All(Host.HostMap.ContainsKey))
            return;
        GameServer server = GameServer.Start();
        foreach (string host in hosts)
            Host.HostMap.TryAdd(host, server.Address);
    }

    /// <summary>Runs one typed command; false once the program should end.</summary>
    public static bool Execute(string p_line, TextWriter p_out)
    {
        string[] words = p_line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        string rest = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "wait":
                Host.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "load":
                Host.LoadScene(rest);
                Host.Frame();
                break;
            case "send":
                Send(rest, p_out);
                break;
            case "key":
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                Host.Frame();
                break;
            case "pad":
                Host.SetJoystickNames(rest.Length > 0 ? new[] { rest } : new string[0]);
                break;
            case "axis":
                int split = rest.LastIndexOf(' ');
                if (split < 0)
                {
                    p_out.WriteLine("usage: axis NAME VALUE");
                    break;
                }
                Host.SetAxis(rest.Substring(0, split), float.Parse(rest.Substring(split + 1), CultureInfo.InvariantCulture));
                Host.Frame();
                break;
            case "mouse":
                string[] at = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Host.SetMouse(new Vector3(float.Parse(at[0], CultureInfo.InvariantCulture), float.Parse(at[1], CultureInfo.InvariantCulture), 0f), 0, at.Length < 3 || at[2] != "up");
                Host.Frame();
                break;
            case "type":
                Host.Type(rest);
                Host.Frame();
                break;
            case "pick":
                Pick(rest, p_out);
                break;
            case "press":
            case "release":
            case "drag":
                Finger(words[0], rest, p_out);
                break;
            case "tap":
                Tap(rest);
                break;
            case "show":
                Show(p_out);
                break;
            case "quit":
                Host.Quit();
                return false;
            default:
                p_out.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>A tap on a button: the handler gets a UIButtonMessage whose passedValue is the value.</summary>
    private static void Send(string p_args, TextWriter p_out)
    {
        string[] parts = p_args.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 2)
        {
            p_out.WriteLine("usage: send OBJECT METHOD [VALUE]");
            return;
        }
        GameObject target = parts[0].Contains('/') ? GameObject.Find(parts[0]) : Host.AllObjects().FirstOrDefault(o => o.name == parts[0] && o.activeInHierarchy)
            ?? Host.AllObjects().FirstOrDefault(o => o.name == parts[0]);
        if (target == null)
        {
            p_out.WriteLine("no object: " + parts[0]);
            return;
        }
        GameObject button = new GameObject("Button_" + parts[1]);
        UIButtonMessage message = button.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = parts[1];
        message.passedValue = parts.Length > 2 ? parts[2] : null;
        target.SendMessage(parts[1], message, SendMessageOptions.DontRequireReceiver);
        UnityEngine.Object.Destroy(button);
        Host.Frame();
    }

    /// <summary>Turns the named number picker (an IPNumberPicker) to a value, as the player's finger does.</summary>
    private static void Pick(string p_args, TextWriter p_out)
    {
        string[] parts = p_args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        IPNumberPicker picker = Host.AllObjects().Where(o => parts.Length == 2 && o.name == parts[0]).Select(o => o.GetComponent<IPNumberPicker>()).FirstOrDefault(c => c != null);
        if (picker == null)
            p_out.WriteLine("no picker: " + p_args);
        else
            picker.CurrentValue = int.Parse(parts[1], CultureInfo.InvariantCulture);
        Host.Frame();
    }

    /// <summary>
    /// A finger on the screen at X Y (default 400 300), read as a touch and as mouse button 0; with
    /// DX DY it moves that far at once and stays down half a second (a swipe) before it lifts.
    /// </summary>
    private static void Tap(string p_args)
    {
        float[] v = p_args.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
        Vector2 at = v.Length >= 2 ? new Vector2(v[0], v[1]) : new Vector2(400f, 300f);
        Host.SetMouse(at, 0, true);
        Host.SetTouches(new[] { new Touch { position = at, phase = TouchPhase.Began } });
        Host.Frame();
        if (v.Length >= 4)
        {
            at += new Vector2(v[2], v[3]);
            Host.SetMouse(at, 0, true);
            Host.SetTouches(new[] { new Touch { position = at, phase = TouchPhase.Moved } });
            Host.Run(0.5f);
        }
        Host.SetMouse(at, 0, false);
        Host.SetTouches(new[] { new Touch { position = at, phase = TouchPhase.Ended } });
        Host.Frame();
    }

    /// <summary>Prints the loaded scene and the text of every label on screen.</summary>
    public static void Show(TextWriter p_out)
    {
        p_out.WriteLine("scene: " + Application.loadedLevelName);
        if (PanelsKeyController.currentPanel != null)
            p_out.WriteLine("  panel: " + PanelsKeyController.currentPanel);
        if (PanelsKeyController.IsCurrentUISelected())
            p_out.WriteLine("  highlight: " + PanelsKeyController.currentUI.name);
        foreach (GameObject obj in Host.AllObjects())
        {
            if (!obj.activeInHierarchy)
                continue;
            foreach (UILabel label in obj.GetComponents<UILabel>())
            {
                if (label.enabled && !string.IsNullOrEmpty(label.text))
                    p_out.WriteLine("  " + obj.name + ": " + label.text.Replace("\n", " "));
            }
            // A button's sprites, less those of buttons inside it (a list row's own buttons).
            string sprites = obj.GetComponent<UIButtonMessage>() == null ? string.Empty : string.Concat(obj.GetComponentsInChildren<UISprite>()
                .Where(s => s.enabled && !string.IsNullOrEmpty(s.spriteName) && s.GetComponentInParent<UIButtonMessage>().gameObject == obj).Select(s => " [" + s.spriteName + "]"));
            if (sprites.Length > 0)
                p_out.WriteLine("  " + obj.name + ":" + sprites);
            foreach (Avatar avatar in obj.GetComponents<Avatar>())
                p_out.WriteLine("  " + obj.name + ": avatar " + string.Join(",", avatar.SaveAvatar().data));
        }
        foreach (string box in GUI.boxes)
            p_out.WriteLine("  gui: " + box.Replace("\n", " "));
    }
}
