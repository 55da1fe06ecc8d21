// The engine's part for a player: loads scene 0, runs frames (50 a game second) and passes typed
// input, one command a line: click NAME, tap, key NAME, wait SECONDS, show, quit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scene.Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            // Splitting into at most two parts keeps a button name with spaces whole as the
            // argument; a line with no space gives an empty argument.
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1] : "";
            if (words[0] == "click") Console.WriteLine(Click(argument));
            else if (words[0] == "tap") Console.WriteLine(Press("mouse0"));
            else if (words[0] == "key") Console.WriteLine(Press(argument));
            else if (words[0] == "wait") Console.WriteLine(Wait(float.Parse(argument, CultureInfo.InvariantCulture)));
            else if (words[0] == "show") Show();
            else if (words[0] == "quit") break;
            else if (words[0] != "") Console.WriteLine("Commands: click NAME, tap, key NAME, wait SECONDS, show, quit");
        }
    }

    public static string Click(string name)
    {
        // Only objects carrying a Button count, so a same-named object without one is passed over.
        GameObject node = Engine.Objects.FirstOrDefault(o => o.name == name && o.GetComponent<Button>() != null);
        if (node == null) return "No button " + name;
        if (!node.activeInHierarchy) return name + " is hidden";
        if (!node.GetComponent<Button>().interactable) return name + " is not interactable";
        Engine.Frame(node.GetComponent<Button>().onClick.Invoke);
        return "Clicked " + name;
    }

    // A key name such as "escape", or "mouse0" for a tap, held for one frame.
    public static string Press(string name)
    {
        Engine.Press(name);
        Engine.Frame();
        return "Pressed " + name;
    }

    public static string Wait(float seconds)
    {
        // Whole frames only, rounded to even at a half. At 50 frames a second, "wait 0.05" is 2.5
        // frames and runs 2, and "wait 1" runs 50. A quit in any frame ends the wait early.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime) && !Engine.quit; i++) Engine.Frame();
        return "Waited " + seconds + " s";
    }

    static void Show()
    {
        foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null).ToList()) Show(root.transform, "");
    }

    static void Show(Transform node, string indent)
    {
        GameObject o = node.gameObject;
        // An inactive object hides its whole subtree from the listing.
        if (!o.activeSelf) return;
        string line = indent + o.name;
        Text text = o.GetComponent<Text>();
        Image image = o.GetComponent<Image>();
        Button button = o.GetComponent<Button>();
        AudioSource audio = o.GetComponent<AudioSource>();
        Controller co = Controller.Singleton;
        if (text != null) line += " \"" + text.text + "\"";
        // An image is listed only if it has a sprite or is partly filled, and the fill is shown
        // only below 1.
        if (image != null && (image.sprite != null || image.fillAmount < 1)) line += " [" + image.sprite + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.##") : "") + "]";
        if (button != null && !button.interactable) line += " (not interactable)";
        if (audio != null) line += " " + audio.clip + " pitch " + audio.pitch.ToString("0.##") + " volume " + audio.volume + (audio.mute ? " muted" : "");
        // Every node reaches Controller.Singleton.movingCircle here, so the controller must exist
        // before "show". The pivot and target have no Renderer but still get their rotation
        // printed.
        if (o.GetComponent<Renderer>() != null || node == co.movingCircle.transform.parent || o == co.targetCircle)
            line += " rotation " + node.rotation.eulerAngles.z.ToString("0") + " scale " + node.lossyScale.x.ToString("0.##");
        Console.WriteLine(line);
        foreach (Transform child in node) Show(child, indent + "  ");
    }
}
