/*
 * Turns one line of text into simulated player input. Do splits the line into a command word and
 * an argument, sends it to a click, tap, drag, key, wait or show handler, and returns the text to
 * print. Clicks are looked up in the buttons table, which Scenes.Btn fills and Scenes.Root clears
 * for each new scene, so a name only works for the scene built last. Drag moves the shop content
 * that Scenes.Shop stores in shopScroll. Show walks the active hierarchy in Engine.objects and
 * writes it out as an indented listing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the engine: the player's commands, the buttons' wiring that a scene holds,
/// and what the screen shows. Each command runs at least one frame.
/// </summary>
public static class Host
{
    /// <summary>
    /// The current scene's buttons by the name a click uses, with the methods each one calls.
    /// </summary>
    public static readonly Dictionary<string, (Button button, Action[] calls)> buttons = new Dictionary<string, (Button, Action[])>();

    /// <summary>
    /// Set by Scenes.Shop to the shop's scrolled content; Drag treats null or an inactive object as
    /// a closed shop.
    /// </summary>
    public static ShopeScrollController shopScroll;

    /// <summary>
    /// Runs one command line and returns what it prints.
    /// </summary>
    public static string Do(string line)
    {
        // A count of 2 keeps everything after the first word as one argument, so a name with
        // spaces stays whole; the next line trims the argument again in case that remainder keeps
        // spaces.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1].Trim() : null;
        string output = "";
        // An empty line switches on "" and so gets the default list of commands.
        switch (words.Length == 0 ? "" : words[0])
        {
            case "click":
                output = Click(argument);
                Engine.Frame();
                break;
            case "tap":
                Engine.Tap();
                Engine.Frame();
                break;
            // A guarded case whose number or key fails to parse falls to the plain "drag", "wait"
            // or "key" label below, which reports the bad argument; Drag runs its own frame, so
            // none is run here.
            case "drag" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float dx):
                output = Drag(dx);
                break;
            // IsDefined turns away numbers that TryParse accepts as a KeyCode even when no member
            // has that value.
            case "key" when Enum.TryParse(argument, true, out KeyCode key) && Enum.IsDefined(key):
                Engine.Key(key);
                Engine.Frame();
                break;
            case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Run(seconds);
                break;
            case "drag":
            case "wait":
                Engine.Frame();
                // A missing argument is null here and prints as empty quotes.
                output = words[0] + " needs a number, not \"" + argument + "\"\n";
                break;
            case "key":
                Engine.Frame();
                output = "key needs one of " + string.Join(", ", Enum.GetNames<KeyCode>()) + ", not \"" + argument + "\"\n";
                break;
            case "show":
                Engine.Frame();
                output = Show(argument);
                break;
            default:
                Engine.Frame();
                output = "commands: click NAME, tap, drag DX, key K, wait S, show [NAME], quit\n";
                break;
        }
        return output;
    }

    private static string Click(string name)
    {
        // A name absent from the table, a null button, or a button whose object is inactive
        // anywhere up its hierarchy all count as not on the screen; a disabled button gets its own
        // message and runs nothing.
        if (name == null || !buttons.TryGetValue(name, out var entry) || entry.button == null || !entry.button.gameObject.activeInHierarchy)
        {
            return "no button " + name + " on the screen\n";
        }
        if (!entry.button.interactable)
        {
            return name + " is off\n";
        }
        Engine.StartNew();
        foreach (Action call in entry.calls)
        {
            // Each action runs in the order it was registered, and one that throws is reported
            // without stopping those after it, so "restart" still reaches its second call if the
            // first fails.
            try
            {
                call();
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }
        return "";
    }

    /// <summary>
    /// A swipe of the shop: what the ScrollRect and the EventTrigger do.
    /// </summary>
    private static string Drag(float dx)
    {
        if (shopScroll == null || !shopScroll.gameObject.activeInHierarchy)
        {
            // The frame runs even when the shop is closed, so a failed drag advances time like
            // every other command.
            Engine.Frame();
            return "the shop is not open\n";
        }
        // The cast holds because the scroll controller sits on the Content object, which Scenes.Ui
        // builds with a RectTransform.
        var content = (RectTransform)shopScroll.transform;
        // Scrolling(true), the shift, a frame and Scrolling(false) follow the order of a press, a
        // move and a release; with pages 1080 units apart, a dx of -1080 shifts the content left
        // by one full page.
        shopScroll.Scrolling(true);
        content.anchoredPosition = content.anchoredPosition + new Vector2(dx, 0f);
        Engine.Frame();
        shopScroll.Scrolling(false);
        return "";
    }

    /// <summary>
    /// The first live object of that name; "parent/name" when the name alone is not enough.
    /// </summary>
    public static GameObject Find(string path)
    {
        // Only two parts are compared: the last against the object's own name, and names[0]
        // against its direct parent's name. Activity is not checked here, so callers that need a
        // visible object test activeInHierarchy themselves.
        string[] names = path.Split('/');
        return Engine.objects.FirstOrDefault(o => o.name == names[names.Length - 1]
            && (names.Length == 1 || (o.transform.parent != null && o.transform.parent.gameObject.name == names[0])));
    }

    private static string Show(string name)
    {
        var text = new StringBuilder();
        // With no name every root object is listed; a name that finds nothing, or finds a hidden
        // object, is an error.
        GameObject top = name == null ? null : Find(name);
        if (name != null && (top == null || !top.activeInHierarchy))
        {
            return "nothing called " + name + " on the screen\n";
        }
        // Roots are the objects with no parent, copied to a list before printing.
        foreach (GameObject go in top == null ? Engine.objects.Where(o => o.transform.parent == null).ToList() : new List<GameObject> { top })
        {
            Print(go, 0, text);
        }
        if (BannerView.showing != null)
        {
            text.AppendLine("banner: " + BannerView.showing);
        }
        return text.ToString();
    }

    private static void Print(GameObject go, int depth, StringBuilder text)
    {
        // activeSelf is enough because Print only recurses into active parents, and Show has
        // already checked the top object with activeInHierarchy; an inactive object hides its
        // whole subtree.
        if (!go.activeSelf)
        {
            return;
        }
        text.Append(new string(' ', depth * 2)).Append(go.name);
        var label = go.GetComponent<Text>();
        var button = go.GetComponent<Button>();
        var image = go.GetComponent<Image>();
        var sprite = go.GetComponent<SpriteRenderer>();
        if (label != null)
        {
            text.Append(" \"").Append(label.text).Append('"');
        }
        if (button != null)
        {
            text.Append(button.interactable ? " [button]" : " [button, off]");
        }
        if (image != null || sprite != null)
        {
            // When an object has both an Image and a SpriteRenderer, the Image's sprite and colour
            // are shown.
            Sprite art = image != null ? image.sprite : sprite.sprite;
            Color color = image != null ? image.color : sprite.color;
            text.Append(' ').Append(art == null ? "(no sprite)" : art.name);
            // White is left out; any other colour prints with up to two decimals, as in " colour
            // 1,0.5,0.25,1".
            if (!color.Equals(Color.white))
            {
                text.Append(string.Format(CultureInfo.InvariantCulture, " colour {0:0.##},{1:0.##},{2:0.##},{3:0.##}", color.r, color.g, color.b, color.a));
            }
        }
        // Only world objects, those with a SpriteRenderer or a 2D collider, get a position and an
        // angle; UI objects do not.
        if (sprite != null || go.GetComponent<Collider2D>() != null)
        {
            Vector3 position = go.transform.position;
            // Wraps the angle into 0 to 360: a z of -90 gives ((-90 % 360) + 360) % 360 = 270.
            float angle = ((go.transform.eulerAngles.z % 360f) + 360f) % 360f;
            text.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:0.00}, {1:0.00}) {2:0}°", position.x, position.y, angle));
        }
        text.AppendLine();
        foreach (Transform child in go.transform.children)
        {
            Print(child.gameObject, depth + 1, text);
        }
    }
}
