/*
 * Runs the game without a screen, driven from standard input. Start registers the scenes and opens
 * the main menu. After that, each input line is parsed as a command and run, then Step advances a
 * frame and Print writes out the object tree. Frames advance only through Step and Wait, each by
 * the fixed frameTime, so game time passes only when a command asks for it. Engine.hasQuit is
 * checked before each read and before each print, so the loop ends once the game itself quits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The player: does the engine's part as the Unity player would. It opens scene_mainmenu, then reads
/// one command a line, runs a frame and prints the screen.
/// </summary>
public static class Program
{
    /// <summary>
    /// One thirtieth of a second per frame, so one simulated second is about 30 frames.
    /// </summary>
    public const float frameTime = 1.0f / 30.0f;

    const string m_help = "commands: click NAME [N], key NAME, wait SECONDS, pause, resume, quit";

    public static void Main()
    {
        Start();
        Print();
        string line;
        // The loop also ends at end of input, when ReadLine returns null.
        while (!Engine.hasQuit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            try
            {
                // Keying on the word and the word count together picks both the command and its
                // number of arguments: "click btnPlay 2" becomes "click/3", while a bare "wait"
                // becomes "wait/1" and falls to the default. Command words are matched with their
                // case.
                switch (words[0] + "/" + words.Length)
                {
                    case "click/2":
                    case "click/3":
                        // int.Parse runs before Click is called, so a bad index throws and nothing
                        // is clicked.
                        Click(words[1], words.Length == 3 ? int.Parse(words[2]) : 1);
                        break;
                    case "key/2":
                        // Key names match KeyCode members ignoring case, so "escape" and "Escape"
                        // both work.
                        Engine.PressKey(Enum.Parse<KeyCode>(words[1], true));
                        break;
                    case "wait/2":
                        // The invariant culture makes "0.5" parse with a dot whatever the
                        // machine's locale.
                        Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "pause/1":
                    case "resume/1":
                        Engine.ApplicationPause(words[0] == "pause");
                        break;
                    case "quit/1":
                        // quit leaves at once, without a final print.
                        return;
                    default:
                        Console.WriteLine(m_help);
                        // An unknown command or a wrong word count prints the help and skips both
                        // Step and Print, so no frame passes.
                        continue;
                }
                // Every accepted command costs at least this one frame; wait runs its own frames
                // and then this one as well.
                Step();
            }
            catch (Exception e)
            {
                // A parse error or a throwing command skips Step, but the screen below is still
                // printed.
                Console.WriteLine(e.Message);
            }
            if (!Engine.hasQuit)
            {
                Print();
            }
        }
    }

    /// <summary>
    /// Registers the scenes and prefabs and opens the main menu.
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("scene_mainmenu");
        Step();
    }

    /// <summary>
    /// One frame; after a scene load, three more, so the new scene has started and laid itself out.
    /// </summary>
    public static void Step()
    {
        if (Engine.Frame(frameTime))
        {
            // The extra frames' return values are ignored, so a load started during them gets no
            // extra frames of its own.
            for (int i = 0; i < 3; ++i)
            {
                Engine.Frame(frameTime);
            }
        }
    }

    public static void Wait(float _seconds)
    {
        // Frames are counted by adding frameTime until the total reaches the time asked. For
        // example, 0.1 seconds gives 3 or 4 frames depending on float rounding, and zero or a
        // negative time gives none. Unlike Step, a scene load here gets no extra frames.
        for (float time = 0.0f; time < _seconds; time += frameTime)
        {
            Engine.Frame(frameTime);
        }
    }

    /// <summary>
    /// Invokes the N-th active button of that name, if it is enabled and interactable.
    /// </summary>
    public static bool Click(string _name, int _index = 1)
    {
        // Buttons are matched by object name, in the order allSelectables lists them. The count is
        // 1-based, so "click btnPlay 2" takes the second match; 0, a negative count or a count
        // past the end gives null.
        Button button = Selectable.allSelectables.OfType<Button>().Where(b => b.name == _name).ElementAtOrDefault(_index - 1);
        if (button == null || !button.enabled || !button.interactable)
        {
            Console.WriteLine("can't click " + _name);
            return false;
        }
        button.onClick.Invoke();
        return true;
    }

    /// <summary>
    /// Every active object, the scene's then DontDestroyOnLoad's, indented by depth.
    /// </summary>
    public static void Print()
    {
        List<GameObject> roots = Engine.Roots;
        Console.WriteLine("----");
        // Scene roots are listed before DontDestroyOnLoad roots, each group in Engine.Roots order;
        // the "----" line marks the start of each dump.
        foreach (GameObject root in roots.Where(r => !r.m_dontDestroy).Concat(roots.Where(r => r.m_dontDestroy)))
        {
            Print(root.transform, 0);
        }
    }

    static void Print(Transform _transform, int _depth)
    {
        GameObject gameObject = _transform.gameObject;
        // An inactive object is left out together with all of its children, whatever their own
        // state.
        if (!gameObject.activeSelf)
        {
            return;
        }
        StringBuilder line = new StringBuilder(new string(' ', _depth * 2) + gameObject.name);
        Text text = gameObject.GetComponent<Text>();
        if (text != null)
        {
            // Newlines are written as \n so that each object stays on one output line.
            line.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
        }
        Image image = gameObject.GetComponent<Image>();
        RawImage rawImage = gameObject.GetComponent<RawImage>();
        // An Image wins over a RawImage: when an Image is present its sprite is used even if null,
        // and the RawImage's texture is not looked at.
        UnityEngine.Object art = image != null ? image.sprite : (rawImage != null ? rawImage.texture : null);
        if (art != null)
        {
            line.Append(" [" + art.name + "]");
        }
        Graphic graphic = gameObject.GetComponent<Graphic>();
        if (graphic != null && graphic.color.a < 1.0f)
        {
            // Alpha is shown only below 1, with up to two decimals: 0.5 prints "alpha 0.5" and
            // 0.333 prints "alpha 0.33".
            line.Append(" alpha " + graphic.color.a.ToString("0.##", CultureInfo.InvariantCulture));
        }
        Button button = gameObject.GetComponent<Button>();
        if (button != null && (!button.enabled || !button.interactable))
        {
            line.Append(" disabled");
        }
        if (_transform.eulerAngles.z != 0.0f)
        {
            line.Append(" rotation " + _transform.eulerAngles.z.ToString("0.#", CultureInfo.InvariantCulture));
        }
        ScrollRect scrollRect = gameObject.GetComponent<ScrollRect>();
        if (scrollRect != null && scrollRect.content != null)
        {
            // Adding 0.0f turns a negative zero into positive zero, so the content position prints
            // as 0 rather than -0.
            line.Append(string.Format(CultureInfo.InvariantCulture, " scroll {0:0.##}, content y {1:0.#}", scrollRect.verticalNormalizedPosition, scrollRect.content.localPosition.y + 0.0f));
        }
        foreach (AudioSource source in gameObject.m_components.OfType<AudioSource>())
        {
            // Paused is reported only when the source is not playing.
            string state = source.isPlaying ? "playing" : (source.m_paused ? "paused" : "stopped");
            line.Append(string.Format(CultureInfo.InvariantCulture, " (audio {0} {1}, volume {2:0.##})", source.clip != null ? source.clip.name : "none", state, source.volume));
        }
        Console.WriteLine(line);
        // Children are printed in index order, each one level deeper.
        for (int i = 0; i < _transform.childCount; ++i)
        {
            Print(_transform.GetChild(i), _depth + 1);
        }
    }
}
