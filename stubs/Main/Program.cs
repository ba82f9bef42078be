// Stands in for the engine's player: loads scene "Main", runs it on game time and takes the player's actions
// from standard input, one a line; what a player would see and hear is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        MainScene.Register();
        PlayerLoop.Boot("Main");
        string line;
        while (!PlayerLoop.hasQuit && (line = Console.ReadLine()) != null) Actions.Do(line);
    }
}

public static class Actions
{
    static readonly Vector3 screenCentre = new Vector3(960, 540, 0);

    // wait S, click NAME, type NAME TEXT, tap, hold S, swipe, look [NAME]; blank and # lines are skipped.
    public static void Do(string line)
    {
        line = line.Trim();
        if (line == "" || line.StartsWith("#")) return;
        PlayerLoop.output.WriteLine("> " + line);
        var words = line.Split(' ', 3);
        switch (words[0])
        {
            case "wait":
                Run(Seconds(words[1]));
                break;
            case "click":
                Click(words[1]);
                break;
            case "type":
                Find(words[1]).GetComponent<TMP_InputField>().text = words.Length > 2 ? words[2] : "";
                break;
            case "tap":
                Press(true, screenCentre, 1);
                Press(false, screenCentre, 1);
                break;
            case "hold":
                // Still pressed at S seconds, released on the next frame.
                Press(true, screenCentre, Frames(Seconds(words[1])) + 1);
                Press(false, screenCentre, 1);
                break;
            case "swipe":
                for (int step = 0; step <= 4; step++) Press(true, screenCentre + new Vector3(50 * step, 0, 0), 1);
                Press(false, screenCentre + new Vector3(200, 0, 0), 1);
                break;
            case "look":
                foreach (var root in PlayerLoop.rootObjects.Where(root => words.Length == 1 || root.name == words[1])) Look(root.transform, 0);
                break;
            default:
                PlayerLoop.output.WriteLine("unknown action: " + words[0]);
                break;
        }
    }

    public static GameObject Find(string name)
    {
        return All(PlayerLoop.rootObjects.Select(root => root.transform)).FirstOrDefault(gameObject => gameObject.name == name);
    }

    static IEnumerable<GameObject> All(IEnumerable<Transform> transforms)
    {
        foreach (var transform in transforms)
        {
            yield return transform.gameObject;
            foreach (var child in All(Enumerable.Range(0, transform.childCount).Select(transform.GetChild))) yield return child;
        }
    }

    static float Seconds(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static int Frames(float seconds) => (int)Math.Round(seconds * 30);

    static void Run(float seconds)
    {
        for (int i = Frames(seconds); i > 0 && !PlayerLoop.hasQuit; i--) PlayerLoop.Frame();
    }

    static void Press(bool pressed, Vector3 position, int frames)
    {
        PlayerLoop.Mouse(pressed, position);
        for (int i = 0; i < frames && !PlayerLoop.hasQuit; i++) PlayerLoop.Frame();
    }

    // A Toggle flips; a Button fires. Hidden or not interactable: not clicked.
    static void Click(string name)
    {
        var selectable = Find(name)?.GetComponent<Selectable>();
        if (selectable == null || !selectable.gameObject.activeInHierarchy || !selectable.interactable)
        {
            PlayerLoop.output.WriteLine(name + " is " + (selectable == null ? "not there" : "hidden or not interactable") + ": not clicked");
            return;
        }
        try
        {
            if (selectable is Toggle toggle) toggle.isOn = !toggle.isOn;
            else ((Button)selectable).onClick.Invoke();
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    static void Look(Transform transform, int depth)
    {
        var line = new string(' ', 2 * depth) + transform.gameObject.name;
        if (!transform.gameObject.activeSelf)
        {
            PlayerLoop.output.WriteLine(line + " (hidden)");
            return;
        }
        var shown = Describe(transform.gameObject).ToList();
        PlayerLoop.output.WriteLine(line + (shown.Count > 0 ? ": " + string.Join(", ", shown) : ""));
        for (int i = 0; i < transform.childCount; i++) Look(transform.GetChild(i), depth + 1);
    }

    static IEnumerable<string> Describe(GameObject gameObject)
    {
        var transform = gameObject.transform;
        if (!transform.localScale.Equals(Vector3.one)) yield return "scale " + Format(transform.localScale.x, transform.localScale.y, transform.localScale.z);
        var angles = transform.eulerAngles;
        if (new[] { angles.x, angles.y, angles.z }.Any(angle => Math.Abs(Math.IEEERemainder(angle, 360)) > 0.05)) yield return "rotation " + Format(angles.x, angles.y, angles.z);
        if (transform is RectTransform rect && !rect.pivot.Equals(new Vector2(0.5f, 0.5f))) yield return "pivot " + Format(rect.pivot.x, rect.pivot.y);
        foreach (var component in gameObject.GetComponents<Component>())
        {
            switch (component)
            {
                case TextMeshProUGUI text: yield return "\"" + text.text + "\""; break;
                case Text text: yield return "\"" + text.text + "\""; break;
                case Image image: yield return "fill " + Format(image.fillAmount); break;
                case Slider slider: yield return "slider " + Format(slider.value); break;
                case Toggle toggle: yield return "toggle " + (toggle.isOn ? "on" : "off") + (toggle.interactable ? "" : " (not interactable)"); break;
                case Button button: yield return "button" + (button.interactable ? "" : " (not interactable)"); break;
                case TMP_InputField field: yield return "input \"" + field.text + "\""; break;
                case Animator animator when animator.lastTrigger != null: yield return "animator " + animator.lastTrigger; break;
                case ParticleSystem particles when particles.isPlaying: yield return "particles playing at " + Format(particles.emission.rateOverTime); break;
                case Renderer renderer: yield return "emission " + (renderer.material.IsKeywordEnabled("_EMISSION") ? "on" : "off"); break;
            }
            if (component is Graphic graphic && !graphic.color.Equals(Color.white)) yield return "colour " + Format(graphic.color.r, graphic.color.g, graphic.color.b, graphic.color.a);
        }
    }

    static string Format(params float[] values)
    {
        return string.Join(" ", values.Select(value => value.ToString("0.00", CultureInfo.InvariantCulture)));
    }
}
