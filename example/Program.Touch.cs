using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// A finger on the screen, as NGUI passes it to the object under it: `press OBJECT X Y` puts a
/// touch down at screen point X,Y and sends OnPress(true); `drag OBJECT DX DY` moves it and sends
/// OnDrag; `release OBJECT` lifts it and sends OnPress(false). Each runs a frame.
/// </summary>
public static partial class Program
{
    private static Vector2 touchPosition;

    private static void Finger(string p_command, string p_args, TextWriter p_out)
    {
        string[] parts = p_args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject target = parts.Length == 0 ? null : Host.AllObjects().FirstOrDefault(o => o.name == parts[0] && o.activeInHierarchy);
        if (target == null || (p_command != "release" && parts.Length < 3))
        {
            p_out.WriteLine("usage: press OBJECT X Y | drag OBJECT DX DY | release OBJECT");
            return;
        }
        Vector2 value = p_command == "release" ? Vector2.zero : new Vector2(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
        TouchPhase phase = p_command == "press" ? TouchPhase.Began : p_command == "drag" ? TouchPhase.Moved : TouchPhase.Ended;
        touchPosition = p_command == "press" ? value : touchPosition + value;
        Host.SetTouches(new[] { new Touch { fingerId = 0, position = touchPosition, deltaPosition = p_command == "drag" ? value : Vector2.zero, phase = phase } });
        if (p_command == "drag")
            target.SendMessage("OnDrag", value, SendMessageOptions.DontRequireReceiver);
        else
            target.SendMessage("OnPress", p_command == "press", SendMessageOptions.DontRequireReceiver);
        Host.Frame();
    }
}
