// The host's part: loads the scene, runs the frames and plays the player's finger, read as commands
// from standard input (wait S, press X Y, move X Y, release, click NAME). After each command it
// prints the panels shown, each shown Text as name=text, the ball's position and the look it wears,
// and what the level holds: its boxes, the coins still to pick up and the obstacles. Logs go to
// standard error.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        MainScene.Load();
        Engine.Frame();
        Console.WriteLine(Describe("start"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string said = line;
            switch (words[0])
            {
                case "wait":
                    Engine.Run(Number(words, 1));
                    break;
                case "press":
                    Engine.Press(Number(words, 1), Number(words, 2));
                    break;
                case "move":
                    Engine.Move(Number(words, 1), Number(words, 2));
                    break;
                case "release":
                    Engine.Release();
                    break;
                case "click":
                    said = Click(words.Length > 1 ? words[1] : "");
                    break;
                default:
                    said = line + ": unknown command (wait S, press X Y, move X Y, release, click NAME)";
                    break;
            }
            Console.WriteLine(Describe(said));
        }
    }

    private static float Number(string[] words, int index)
    {
        return index < words.Length && float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0f;
    }

    private static Transform Canvas => Game.gameInstance.mainMenuUI.transform.parent;

    /// <summary>On the canvas, and not moved off it the way Game hides a window.</summary>
    private static bool OnScreen(Component component)
    {
        Vector3 offset = component.transform.position - Canvas.position;
        return Math.Abs(offset.x) <= Camera.Width / 2 && Math.Abs(offset.y) <= Camera.Height / 2;
    }

    private static string Click(string name)
    {
        foreach (Button button in Canvas.GetComponentsInChildren<Button>())
        {
            if (button.gameObject.name == name && OnScreen(button))
            {
                if (!button.enabled)
                {
                    return "click " + name + ": it can't be pressed now";
                }
                button.onClick.Invoke();
                Engine.Frame();
                return "click " + name;
            }
        }
        return "click " + name + ": no such button on screen";
    }

    private static string Describe(string said)
    {
        var panels = new List<string>();
        foreach (RectTransform rect in Canvas.GetComponentsInChildren<RectTransform>())
        {
            string name = rect.gameObject.name;
            if (OnScreen(rect) && (name.EndsWith("UI") || name.EndsWith("Menu") || name.EndsWith("Popup") || name.EndsWith("Window") || name.EndsWith("Banner")))
            {
                panels.Add(name);
            }
        }
        var texts = new List<string>();
        foreach (Text text in Canvas.GetComponentsInChildren<Text>())
        {
            if (OnScreen(text))
            {
                texts.Add(text.gameObject.name + "=" + text.text);
            }
        }
        Player player = Game.gameInstance.player;
        CustomisationObject look = Array.Find(player.alternatePlayerObjects, worn => worn.gameObject.activeSelf);
        return said + " | " + string.Join(" ", panels) + " | " + string.Join(" ", texts) + " | ball " + player.transform.position
            + (look != null ? " wearing " + look.gameObject.name : "") + Level();
    }

    /// <summary>The boxes in order (a hit random box as what it turned into), the coins still to pick up and the obstacles.</summary>
    private static string Level()
    {
        LevelCreationManager level = Game.gameInstance.levelCreationManager;
        var boxes = new List<string>();
        foreach (GameObject box in level.activePlatforms)
        {
            Platform shown = box.GetComponent<Platform>();
            string kind = shown.GetType().Name;
            if (!box.activeSelf)
            {
                int id = shown.GetId();
                shown = (Platform)PoolManager.poolManagerInstance.usedPlatforms.Find(used => used is Platform platform && platform.GetId() == id && !level.activePlatforms.Contains(used.gameObject));
                kind += ">" + shown.GetType().Name;
            }
            boxes.Add(kind + " " + shown.transform.position + (shown.isHit ? " hit" : ""));
        }
        var coins = level.coins.FindAll(coin => coin.transform.parent == null).ConvertAll(Thing);
        var obstacles = level.obstacles.ConvertAll(Thing);
        return " | boxes " + string.Join(", ", boxes) + (coins.Count > 0 ? " | coins " + string.Join(", ", coins) : "")
            + (obstacles.Count > 0 ? " | obstacles " + string.Join(", ", obstacles) : "");
    }

    private static string Thing(GameObject thing)
    {
        return thing.GetComponent<IPoolableObject>().GetType().Name + " " + thing.transform.position;
    }
}
