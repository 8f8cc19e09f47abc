// The host: starts the game as Unity would and turns typed commands into what a player does.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Program
{
    const string Help = "Commands: click NAME | key escape | press <Keyboard>/space | set <Gamepad>/leftStick X,Y | set NAME VALUE | wait SECONDS | show | quit";

    public static void Main()
    {
        Console.WriteLine(Help);
        Scenes.Boot();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 2);
            if (words[0] == "quit") break;
            Console.WriteLine(Execute(words[0], words.Length > 1 ? words[1].Trim() : ""));
        }
        // Unity writes PlayerPrefs to disk when the player quits.
        PlayerPrefs.Save();
    }

    public static string Execute(string command, string argument)
    {
        switch (command)
        {
            case "click":
                var button = Active<Button>().FirstOrDefault(b => b.name == argument || b.GetComponentInChildren<TMP_Text>()?.text == argument);
                if (button == null) return "No button " + argument;
                if (!button.interactable) return argument + " is not available";
                button.onClick.Invoke();
                break;
            case "key":
                Engine.PressKey(Enum.Parse<KeyCode>(argument, true));
                break;
            case "press":
                InputSystem.SetControl(argument, 1f);
                Engine.Step();
                InputSystem.SetControl(argument, 0f);
                break;
            case "set":
                int space = argument.LastIndexOf(' ');
                if (space < 0) return "set takes a name and a value";
                if (!Set(argument[..space], argument[(space + 1)..])) return "Nothing called " + argument[..space];
                break;
            case "wait":
                Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                return Screen();
            case "show":
                return Screen();
            default:
                return Help;
        }
        Engine.Step();
        return "ok";
    }

    static T[] Active<T>() => UnityEngine.Object.FindObjectsByType<UnityEngine.Object>(FindObjectsSortMode.None).OfType<T>().ToArray();

    static bool Set(string name, string value)
    {
        float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        if (name.StartsWith("<"))
        {
            var xy = value.Split(',');
            if (xy.Length == 2) InputSystem.SetControl(name, new Vector2(Number(xy[0]), Number(xy[1])));
            else InputSystem.SetControl(name, Number(value));
            return true;
        }
        var target = GameObject.Find(name);
        if (target == null) return false;
        if (target.TryGetComponent(out Slider slider)) slider.value = Number(value);
        else if (target.TryGetComponent(out Toggle toggle)) toggle.isOn = value == "on" || value == "true";
        else if (target.TryGetComponent(out TMP_Dropdown dropdown)) dropdown.value = dropdown.options.FindIndex(o => o.text == value);
        else if (target.TryGetComponent(out TMP_InputField field)) field.text = value;
        else return false;
        return true;
    }

    /// <summary>What the screen shows: the active texts, images and controls, and what is playing, as plain text.</summary>
    public static string Screen()
    {
        var lines = new System.Collections.Generic.List<string> { "== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " ==" };
        foreach (var c in Active<Component>())
        {
            switch (c)
            {
                case TMP_Text t when t.text != "" && t.transform.parent?.GetComponent<Button>() == null:
                    var text = Regex.Replace(Regex.Replace(t.text, "<color=#00000000>.*?</color>", "", RegexOptions.Singleline), "<.*?>", "");
                    var world = c.transform.root.name != "Canvas" ? " @ " + c.transform.position : "";
                    lines.Add($"{c.name}: {text}{world}");
                    break;
                case Image i when i.enabled && i.sprite != null:
                    lines.Add($"[{c.name}: {i.sprite.name}]");
                    break;
                case Slider s:
                    lines.Add($"{c.name}: {s.value:0.##}/{s.maxValue:0.##}");
                    break;
                case Toggle toggle:
                    lines.Add($"{c.name}: {(toggle.isOn ? "on" : "off")}");
                    break;
                case TMP_Dropdown d:
                    lines.Add($"{c.name}: {(d.value >= 0 && d.value < d.options.Count ? d.options[d.value].text : "")}");
                    break;
                case TMP_InputField f:
                    lines.Add($"{c.name}: [{f.text}]");
                    break;
                case Button b:
                    var label = b.GetComponentInChildren<TMP_Text>()?.text ?? b.name;
                    lines.Add(b.interactable ? $"[{label}]" : $"({label}: not available)");
                    break;
                case AudioSource a when a.isPlaying:
                    lines.Add($"Playing {a.clip.name} at volume {a.volume:0.##}");
                    break;
                case PlayerController p:
                    lines.Add($"Player @ {p.transform.position}");
                    break;
            }
        }
        return string.Join(Environment.NewLine, lines);
    }
}
