// The host: loads the scene, runs frames at 60 per second and moves the pointer as the player would,
// one command a line on standard input.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;

public static class Program
{
    const float FrameTime = 1f / 60f;

    public static void Main()
    {
        var scene = Scene.Build();
        Run(0);
        string phone = "";
        int caret = 0;
        Console.WriteLine(Status(scene));
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string rest = words.Length > 1 ? words[1] : "";
            float[] numbers = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
            bool two = numbers.Length == 2 && !numbers.Any(float.IsNaN);
            switch (words[0])
            {
                case "move" when two:
                    Glide(scene.Camera, new Vector3(numbers[0], numbers[1]));
                    break;
                case "down":
                case "up":
                    Engine.LeftButton = words[0] == "down";
                    Run(0);
                    break;
                case "wait" when numbers.Length == 1 && !float.IsNaN(numbers[0]):
                    Run(numbers[0]);
                    break;
                case "type":
                    // As TextMesh Pro's input field hands each character to its validator.
                    foreach (char ch in rest) scene.Phone.Validate(ref phone, ref caret, ch);
                    Console.WriteLine($"phone: {phone}");
                    break;
                case "pick" when two:
                    scene.DropdownWithoutPlaceholder.value = (int)numbers[0];
                    scene.DropdownWithPlaceholder.value = (int)numbers[1];
                    scene.Dropdowns.OnButtonClick();
                    Console.WriteLine($"dropdowns: {scene.DropdownText.text.Replace("\n", " ")}");
                    break;
                default:
                    Console.WriteLine($"can't read: {line}");
                    continue;
            }
            Console.WriteLine(Status(scene));
        }
    }

    /// <summary>Runs frames for the given seconds, at least one.</summary>
    public static void Run(float seconds)
    {
        for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i < n; i++) Engine.Frame(FrameTime);
    }

    /// <summary>Glides the pointer to a world point over a quarter of a second.</summary>
    public static void Glide(Camera camera, Vector3 world)
    {
        Vector3 from = camera.ScreenToWorldPoint(Input.mousePosition);
        from.z = 0;
        for (int i = 1; i <= 15; i++)
        {
            Input.mousePosition = camera.WorldToScreenPoint(Vector3.Lerp(from, world, i / 15f));
            Engine.Frame(FrameTime);
        }
    }

    public static string Status(Scene scene)
    {
        var sectors = scene.Sectors.Select(zone =>
        {
            var jar = zone.occupyingObject;
            if (!jar) return $"{zone.name}: empty";
            var heat = jar.GetComponent<TemperatureController>();
            var countdown = jar.transform.GetComponentsInChildren<TMP_Text>().FirstOrDefault();
            return $"{zone.name}: {jar.name} {heat.CurrentTemperature:F2} bubbles {jar.transform.GetComponentsInChildren<JarBubble>().Length}"
                + (countdown && countdown.text != "" ? $" \"{countdown.text}\"" : "");
        });
        return $"[{Time.time:F2}s] currency \"{scene.CurrencyText.text}\" income \"{scene.IncomeText.text}\" | "
            + string.Join(" | ", sectors) + $" | cursor {(Cursor.current ? Cursor.current.name : "none")}";
    }
}
