/*
 * Runs the game as a console session. Main prints the menu screen, then reads one command per
 * line, drops anything after '#', and echoes and runs each non-empty command through Run. Run
 * turns a command into input state plus a number of engine frames, or reloads a scene, and returns
 * the text snapshot that Screen builds. Key presses are released only after their frames have run,
 * so a press lasts exactly the frames asked for.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part: loads the scenes, runs the frames from typed commands and prints the screen.
/// </summary>
public static class Game
{
    public static void Main()
    {
        Console.WriteLine(Run("menu"));
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var command = line.Split('#')[0].Trim();
            if (command.Length == 0)
                continue;
            Console.WriteLine("> " + command);
            try
            {
                Console.WriteLine(Run(command));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // Reached on an unknown command word, a missing argument, a number that does not
                // parse or an unknown key name; any other exception still ends the program.
                Console.WriteLine("commands: wait S, key K, hold K S, mouse X Y, scroll D, click NAME, menu, level");
            }
        }
    }

    /// <summary>Runs one command and returns the screen.</summary>
    public static string Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait":
                Frames(Number(words[1]));
                break;
            case "key":
            case "hold":
                var key = Enum.Parse<KeyCode>(words[1]);
                Input.SetKey(key, true);
                // A key press lasts one frame, since deltaTime over itself rounds to 1 in Frames;
                // hold K 1 keeps the key down for 50 frames. The key is released after the frames,
                // so GetKeyDown is true on the first of them only.
                Frames(words[0] == "key" ? Time.deltaTime : Number(words[2]));
                Input.SetKey(key, false);
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                Engine.Frame();
                break;
            case "scroll":
                // The wheel value is cleared at the end of the single frame that follows, so each
                // scroll counts once.
                Input.Scroll(Number(words[1]));
                Engine.Frame();
                break;
            case "click":
                // Only the first interactable button whose object has exactly that name is
                // clicked; if none matches, the frame still runs.
                Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == words[1] && b.interactable)?.onClick.Invoke();
                Engine.Frame();
                break;
            case "menu":
            case "level":
                // The old scene goes first, and the new root, built inactive, is switched on here;
                // the frame after it runs Start.
                Engine.UnloadScene();
                (words[0] == "menu" ? Scenes.Menu() : Scenes.Level()).SetActive(true);
                Engine.Frame();
                break;
            default:
                throw new ArgumentException(command);
        }
        return Screen();
    }

    /// <summary>
    /// The invariant culture keeps the decimal separator a dot whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Frames(float seconds)
    {
        // Seconds become a whole number of 0.02 s frames: wait 1 runs 50 frames, and zero or
        // negative time runs none.
        for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
            Engine.Frame();
    }

    static string Screen()
    {
        var screen = new StringBuilder($"[{Time.time:0.00} s]");
        foreach (var text in Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
            screen.Append(" | " + text.text);
        screen.AppendLine();
        foreach (var icon in Object.FindObjectsOfType<AbilityShaderManager>())
            screen.AppendLine($"icon {icon.gameObject.name}: {(icon.GetComponent<Button>().interactable ? "on" : "off")}, cooldown {icon.GetComponent<Image>().material.GetFloat("_Threshold"):0.00}");
        foreach (var hologram in Object.FindObjectsOfType<HologramTree>().Where(h => h.GetComponent<Renderer>().enabled))
            screen.AppendLine($"hologram at {hologram.transform.position}: {(hologram.GetComponent<Renderer>().material.GetColor("_MainColor").Equals(hologram.canPlaceTree) ? "can plant" : "can't plant")}");
        var ui = Object.FindObjectOfType<UIManager>();
        if (ui != null)
        {
            // The blur object and the game over and victory panels are the first children laid out
            // by Scenes.Level; each is listed only while active in the hierarchy.
            var shown = new[] { ("pause", ui.pausePanel), ("blur", Camera.main.transform.GetChild(0).gameObject),
                ("game over", Object.FindObjectOfType<GameOverBehaviour>().transform.GetChild(0).gameObject),
                ("victory", Object.FindObjectOfType<VictoryBehaviour>().transform.GetChild(0).gameObject) }.Where(p => p.Item2.activeInHierarchy);
            screen.AppendLine("panels: " + string.Join(", ", shown.Select(p => p.Item1).DefaultIfEmpty("none")));
            screen.AppendLine($"camera: yaw {Camera.main.transform.rotation.eulerAngles.y:0}, fov {Camera.main.fieldOfView:0.#}");
        }
        foreach (var tree in Object.FindObjectsOfType<TreeBehaviour>())
        {
            // Child 1 of a tree is its heart bar and child 2 its resource, in the order
            // Scenes.Tree makes them; the hearts shown are the active children out of all of them.
            var hearts = tree.transform.GetChild(1);
            screen.Append($"tree {tree.gameObject.name}: hp {tree.Hp} at {tree.transform.position}");
            if (hearts.gameObject.activeSelf)
                screen.Append($", hearts {Enumerable.Range(0, hearts.childCount).Count(i => hearts.GetChild(i).gameObject.activeSelf)}/{hearts.childCount}");
            screen.AppendLine(tree.transform.GetChild(2).gameObject.activeSelf ? ", resource ready" : "");
        }
        foreach (var enemy in Object.FindObjectsOfType<EnemyBehaviour>())
            screen.AppendLine($"enemy {enemy.gameObject.name}: hp {enemy.Hp} at {enemy.transform.position}");
        return screen.Append("sounds: " + string.Join(", ", AudioSource.Playing())).ToString();
    }
}
