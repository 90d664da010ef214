// The start: loads the game scene on the engine stand-in with the saved game, then takes typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        GameScene.Load(args.Length > 0 ? args[0] : "PlayerPrefs.txt");
        Console.WriteLine("Loaded. Commands: wait S, click PATH, enter PATH OTHER, leave PATH OTHER, move PATH X Y Z, drag DX DY, screen [PATH], quit");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try { Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("failed: " + e.Message); }
        }
        PrintScreen("UI");
        EngineHost.Quit();
        Console.WriteLine("Saved. Bye.");
    }

    static void Run(string[] w)
    {
        if (w.Length == 0) return;
        // Paths may hold spaces; they are written with '+' in their place.
        string Path(int i) => w[i].Replace('+', ' ');
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "wait": EngineHost.Run(F(1)); break;
            case "click":
                var button = Find(Path(1)).GetComponent<Button>() ?? throw new Exception(Path(1) + " is not a button");
                if (!button.interactable) throw new Exception(Path(1) + " is not interactable");
                button.onClick.Invoke();
                break;
            case "enter": Find(Path(1)).SendMessage("OnTriggerEnter", Find(Path(2)).GetComponent<Collider>()); break;
            case "leave": Find(Path(1)).SendMessage("OnTriggerExit", Find(Path(2)).GetComponent<Collider>()); break;
            case "move": Find(Path(1)).transform.position = new Vector3(F(2), F(3), F(4)); break;
            case "drag": EngineHost.Touch(F(1), F(2)); EngineHost.Step(1 / 60f); break;
            case "screen": PrintScreen(w.Length > 1 ? Path(1) : "UI"); break;
            default: throw new Exception("unknown command " + w[0]);
        }
    }

    static GameObject Find(string path) => GameObject.Find(path) ?? throw new Exception("no active object at " + path);

    /// <summary>
    /// Every active object under the path, with each Text's text, each Image's fill amount or off, the world
    /// position and rotation of what is not UI, and each MeshRenderer's material with its detail texture.
    /// </summary>
    static void PrintScreen(string path)
    {
        foreach (var t in Find(path).GetComponentsInChildren<Transform>())
        {
            int depth = 0;
            for (var p = t; p.gameObject != Find(path); p = p.parent) depth++;
            var text = t.GetComponent<Text>();
            var image = t.GetComponent<Image>();
            var material = t.GetComponent<MeshRenderer>()?.sharedMaterial;
            Console.WriteLine(new string(' ', depth * 2) + t.name
                + (text != null && text.text != "" ? $" \"{text.text}\"" : "")
                + (image != null ? (image.enabled ? $" [{image.fillAmount:0.00}]" : " [off]") : "")
                + (t is RectTransform ? "" : $" at {t.position} rot {t.eulerAngles}")
                + (material != null ? $" material {material.name}, detail {material.GetTexture("_DetailAlbedoMap")?.name ?? "none"}" : ""));
        }
    }
}
