// Stands in for the Unity player: loads the first scene, runs frames at 30 a second in real time, and takes typed
// input (taps, text, keys, the native dialog's buttons, pushes) from standard input or a file; `show` prints what
// the screen would display.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using VelvoMex;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Environment.GetEnvironmentVariable("PLAYER_DATA");
        if (string.IsNullOrEmpty(data))
            data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "player-data");
        Directory.CreateDirectory(data);
        // Each data folder is a device of its own: two hosts with two folders are two players (two guests).
        SystemInfo.deviceUniqueIdentifier = "standin-device-" + Path.GetFileName(Path.GetFullPath(data).TrimEnd('/'));
        Engine.PersistentDataPath = data;
        Scenes.Register();
        Engine.LoadScene("Splash");

        var host = new Host();
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        bool stop = false;
        var reader = new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                string[] words = line.Split(' ', 2);
                if (words[0] == "quit") break;
                if (words[0] == "wait")
                {
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], CultureInfo.InvariantCulture)));
                    continue;
                }
                // One command per frame, each after the previous one ran.
                var done = new ManualResetEventSlim();
                Engine.Post(() =>
                {
                    Console.WriteLine(host.Execute(line));
                    done.Set();
                });
                done.Wait();
            }
            Volatile.Write(ref stop, true);
        });
        reader.IsBackground = true;
        reader.Start();

        var clock = Stopwatch.StartNew();
        long frames = 0;
        while (!Volatile.Read(ref stop) && !Engine.QuitRequested)
        {
            try { Engine.Frame(); }
            catch (Exception e) { Console.WriteLine("error: " + e); }
            frames++;
            TimeSpan due = TimeSpan.FromSeconds(frames / 30.0) - clock.Elapsed;
            if (due > TimeSpan.Zero) Thread.Sleep(due);
        }
        return 0;
    }
}

/// <summary>Executes one command line against the running scene and returns what it printed.</summary>
public class Host
{
    /// <summary>How `wait` passes time: frames without real waiting here; the console loop waits in real time.</summary>
    public Action<float> Wait = seconds => Engine.RunSeconds(seconds);

    public string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return string.Empty;
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        try
        {
            switch (words[0])
            {
                case "click": return Click(rest);
                case "type": return Type(rest);
                // Unity's Input class has no SimulateKeyDown and reads keys only from the device;
                // this stub adds it so a typed key name reaches the game as a key press.
                case "key": Input.SimulateKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); return "key " + rest;
                case "dialog": return Dialog(rest);
                case "push": return Push(rest);
                case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); return "waited " + rest;
                case "show": return Show();
                case "quit": Application.Quit(); return "quit";
                default: return "error: unknown command " + words[0];
            }
        }
        catch (Exception e)
        {
            return "error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
        }
    }

    static GameObject Target(string path, out string error)
    {
        GameObject go = path.Contains('#') ? FindNth(path) : Engine.Find(path);
        error = go == null ? "error: no object at " + path : !go.activeInHierarchy ? "error: " + path + " is not active" : null;
        return go;
    }

    /// <summary>A path whose parts may end in #N: the N-th (from 1) of the children with that name, e.g. a list's rows.</summary>
    static GameObject FindNth(string path)
    {
        string[] parts = path.Split('/');
        GameObject go = Engine.Find(parts[0]);
        for (int i = 1; i < parts.Length && go != null; i++)
        {
            string[] name = parts[i].Split('#');
            int n = name.Length > 1 ? int.Parse(name[1]) : 1;
            GameObject next = null;
            for (int c = 0; c < go.transform.childCount && next == null; c++)
                if (go.transform.GetChild(c).name == name[0] && --n == 0) next = go.transform.GetChild(c).gameObject;
            go = next;
        }
        return go;
    }

    static string Click(string path)
    {
        GameObject go = Target(path, out string error);
        if (error != null) return error;
        Button button = Get<Button>(go);
        if (button != null && !button.interactable) return "button " + path + " is not interactable";
        return Engine.Click(go) ? "clicked " + path : "error: nothing to click at " + path;
    }

    string Type(string rest)
    {
        string[] words = rest.Split(' ', 2);
        GameObject go = Target(words[0], out string error);
        if (error != null) return error;
        InputField field = Get<InputField>(go);
        if (field == null) return "error: no input field at " + words[0];
        field.Type(words.Length > 1 ? words[1] : string.Empty);
        return "typed into " + words[0];
    }

    static string Dialog(string answer)
    {
        if (answer == "yes") waqashaxhmi.AndroidNativePlugin.AndroidNativeController.PressPositive();
        else if (answer == "no") waqashaxhmi.AndroidNativePlugin.AndroidNativeController.PressNegative();
        else return "error: dialog yes|no";
        return "dialog " + answer;
    }

    static string Push(string rest)
    {
        var data = new System.Collections.Generic.Dictionary<string, string>();
        foreach (string pair in rest.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            if (eq < 0) return "error: push KEY=VALUE ...";
            data[pair.Substring(0, eq)] = pair.Substring(eq + 1);
        }
        // Deliver exists only in this stub, unlike the Firebase SDK, where FirebaseMessaging
        // raises MessageReceived when the platform's push service brings a message.
        Firebase.Messaging.FirebaseMessaging.Deliver(data);
        return "pushed " + data.Count + " fields";
    }

    /// <summary>The component if the object has one (GetComponent would give a placeholder one).</summary>
    static T Get<T>(GameObject go) where T : class
    {
        T[] found = go.GetComponents<T>();
        return found.Length > 0 ? found[0] : null;
    }

    /// <summary>The display: active screens and popups, with their texts, buttons, toggles, sliders, input fields and bare
    /// objects (pictures, markers) shown; then the sounds that play.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (string factory in new[] { "ScreenFactory", "PopupFactory" })
        {
            GameObject root = Engine.Find(factory);
            if (root == null || !root.activeSelf) continue;
            for (int i = 0; i < root.transform.childCount; i++)
            {
                GameObject panel = root.transform.GetChild(i).gameObject;
                if (!panel.activeSelf || Get<PanelBase>(panel) == null) continue;
                sb.AppendLine((factory == "ScreenFactory" ? "screen " : "popup ") + panel.name);
                Describe(panel.transform, factory + "/" + panel.name, sb);
            }
        }
        // The board of a match: each piece on its tile (0 home; a Gang Wars enemy counts its tiles from the far end),
        // and the texts drawn in the world (the thrown value, chat bubbles, head counts).
        foreach (GangsterBase piece in Resources.FindObjectsOfTypeAll<GangsterBase>())
            if (piece.gameObject.activeInHierarchy && piece.transform.parent == null)
                sb.AppendLine("piece " + piece.name + " tile " + piece.CurrentTileID + (piece.IsSelectable ? " [selectable]" : ""));
        foreach (TextMesh mesh in Resources.FindObjectsOfTypeAll<TextMesh>())
            if (mesh.gameObject.activeInHierarchy && !string.IsNullOrEmpty(mesh.text))
            {
                string path = mesh.name;
                for (Transform t = mesh.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
                sb.AppendLine("text " + path + ": \"" + mesh.text + "\"");
            }
        GameObject audio = Engine.Find("AudioManager");
        for (int i = 0; audio != null && i < audio.transform.childCount; i++)
        {
            AudioSource source = Get<AudioSource>(audio.transform.GetChild(i).gameObject);
            if (source != null && source.isPlaying) sb.AppendLine("sound " + source.name + " [playing]");
        }
        return sb.Length == 0 ? "(nothing on screen)" : sb.ToString().TrimEnd();
    }

    static void Describe(Transform t, string path, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        Text text = Get<Text>(go);
        if (text != null && !string.IsNullOrEmpty(text.text)) sb.AppendLine("  " + path + ": \"" + text.text + "\"");
        TMPro.TextMeshProUGUI tmp = Get<TMPro.TextMeshProUGUI>(go);
        if (tmp != null && !string.IsNullOrEmpty(tmp.text)) sb.AppendLine("  " + path + ": \"" + tmp.text + "\"");
        Button button = Get<Button>(go);
        if (button != null) sb.AppendLine("  " + path + " [button" + (button.interactable ? "" : ", not interactable") + "]");
        Toggle toggle = Get<Toggle>(go);
        if (toggle != null) sb.AppendLine("  " + path + " [toggle " + (toggle.isOn ? "on" : "off") + "]");
        Slider slider = Get<Slider>(go);
        if (slider != null) sb.AppendLine("  " + path + " [slider " + slider.value.ToString(CultureInfo.InvariantCulture) + "]");
        InputField field = Get<InputField>(go);
        if (field != null) sb.AppendLine("  " + path + " [input \"" + field.text + "\"]");
        if (go.GetComponents<Component>().Length == 1) sb.AppendLine("  " + path + " [shown]");
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf) Describe(child, path + "/" + child.name, sb);
        }
    }
}
