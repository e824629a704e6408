/*
 * Runs one line of typed input as a command word plus arguments against the running game, acting
 * through Host: it steps frames, feeds keys, mouse and scroll, clicks or slides UI found by name,
 * moves the first player, or logs an object's state. Object names are looked up by Find, and
 * numbers are read by F.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The player at the keyboard: runs one typed command against the running game.
public static class Commands
{
    /// <summary>
    /// The invariant culture makes "0.5" parse as one half under every system locale.
    /// </summary>
    static float F(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static GameObject Find(string name)
    {
        // When several objects share a name, an active one wins over inactive ones; with no match
        // the result is null.
        GameObject[] found = Host.Objects.Where(o => o.name == name).ToArray();
        return found.FirstOrDefault(o => o.activeInHierarchy) ?? found.FirstOrDefault();
    }

    public static void Run(string line)
    {
        // Empty entries are dropped, so "tap  Space" gives two words; a blank line returns at
        // once.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // Keeps the inner spaces of the arguments, so "click Main Menu" looks up "Main Menu".
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "frames":
                // "frames 10" calls Host.Frame ten times, stopping early once Host.quit is set.
                for (int i = int.Parse(words[1]); i > 0 && !Host.quit; i--)
                {
                    Host.Frame();
                }
                break;
            case "press":
                Host.Press(words[1]);
                break;
            case "release":
                Host.Release(words[1]);
                break;
            case "tap":
                // The key is down for one frame and up for the next, so the game sees both the
                // press and the release.
                Host.Press(words[1]);
                Host.Frame();
                Host.Release(words[1]);
                Host.Frame();
                break;
            case "mouse":
                Host.mouseDelta = new Vector2(F(words[1]), F(words[2]));
                break;
            case "scroll":
                Host.scroll = F(words[1]);
                break;
            case "click":
                GameObject target = Find(rest);
                // Find may return an inactive match, which cannot be clicked.
                if (target == null || !target.activeInHierarchy)
                {
                    Host.log("no active object " + rest);
                    break;
                }
                foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
                {
                    // Calls every pointer-down handler on the object directly with fresh event
                    // data, with no raycast or event system; a Pigeon.Button fires its OnClickDown
                    // this way.
                    handler.OnPointerDown(new PointerEventData());
                }
                break;
            case "slide":
                // The last word is the value and the words between make the name, so "slide Look
                // Sensitivity 50" sets 50 on "Look Sensitivity".
                Find(string.Join(' ', words[1..^1])).GetComponent<Slider>().value = F(words[^1]);
                break;
            case "tp":
                FloatingWorldOrigin.players[0].localPosition = new Vector3(F(words[1]), F(words[2]), F(words[3]));
                break;
            case "show":
                Show(Find(rest), rest);
                break;
            case "quit":
                Host.quit = true;
                break;
            default:
                Host.log("unknown command " + words[0]);
                break;
        }
    }

    static bool Plain(Type type)
    {
        // Lists only types whose ToString gives a short value; references to other objects are
        // skipped.
        return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Vector2) || type == typeof(Vector3)
            || type == typeof(Vector2Int) || type == typeof(Quaternion) || type == typeof(Color) || type == typeof(Rect);
    }

    static string Text(Func<object> value)
    {
        try
        {
            // Escaping newlines keeps each value on one log line; a null value prints as nothing.
            return value()?.ToString().Replace("\n", "\\n");
        }
        catch (Exception exception)
        {
            // A getter that throws shows its exception type name, and the dump goes on.
            return exception.GetType().Name;
        }
    }

    static void Show(GameObject gameObject, string name)
    {
        if (gameObject == null)
        {
            Host.log("no object " + name);
            return;
        }
        Host.log($"{gameObject.name}: active {gameObject.activeSelf}, in hierarchy {gameObject.activeInHierarchy}, position {gameObject.transform.position}");
        foreach (Component component in gameObject.GetComponents<Component>())
        {
            Type type = component.GetType();
            // Takes public instance fields and readable, non-indexed properties of plain types;
            // properties declared on UnityEngine.Object itself are left out.
            string values = string.Join(", ", type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => Plain(f.FieldType))
                .Select(f => $"{f.Name} {Text(() => f.GetValue(component))}")
                .Concat(type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && Plain(p.PropertyType) && p.DeclaringType != typeof(UnityEngine.Object))
                    .Select(p => $"{p.Name} {Text(() => p.GetValue(component))}")));
            Host.log($"  {type.Name}: {values}");
        }
    }
}
