using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game on a fresh data folder, as a new player would, and plays it through the
/// engine's frames and finger. The log (standard error) is kept for the checks.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
    private readonly TextWriter standardError = Console.Error;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Console.SetError(log);
        StartProgram();
    }

    public void Dispose()
    {
        Engine.Clear();
        Console.SetError(standardError);
        Directory.Delete(dataPath, true);
    }

    protected static Game game => Game.gameInstance;
    protected static Player ball => Game.gameInstance.player;
    protected static LevelCreationManager level => Game.gameInstance.levelCreationManager;

    /// <summary>Starts the program anew on the same data folder.</summary>
    protected static void StartProgram()
    {
        Engine.Clear();
        MainScene.Load();
        Engine.Frame();
    }

    protected static void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    protected static Button FindButton(string name)
    {
        return Array.Find(game.mainMenuUI.transform.parent.GetComponentsInChildren<Button>(), button => button.gameObject.name == name);
    }

    protected static void Click(string name)
    {
        Button button = FindButton(name);
        Assert.True(button != null && button.enabled, name + " can be pressed");
        button.onClick.Invoke();
        Engine.Frame();
    }

    protected static void BuildLevel(int number)
    {
        game.currentLevel = number;
        game.StartInitStage(0);
        Wait(1f);
    }

    /// <summary>
    /// Drops the ball onto the thing from above, dx from its centre. It lands 0.4 s later and
    /// bounces to its highest point (where a win is seen) 1.5 s after the drop, back 2.4 s after.
    /// </summary>
    protected static void DropOn(GameObject target, float dx = 0f, float seconds = 1.8f)
    {
        ball.GetComponent<PhysicsStats>().SetForce(Vector3.zero);
        ball.transform.position = target.transform.position + new Vector3(dx, 3f, 0f);
        Wait(seconds);
    }

    protected static void Launch(float dx, float dy)
    {
        Engine.Press(540, 900);
        Wait(0.1f);
        Engine.Move(540 + dx, 900 + dy);
        Wait(0.1f);
        Engine.Release();
    }

    protected static void WinLevel()
    {
        foreach (GameObject box in level.activePlatforms.ToArray())
        {
            DropOn(box);
        }
        Assert.True(game.winUI.activeSelf);
    }

    /// <summary>Launches the ball away from the boxes, into the void.</summary>
    protected static void Die()
    {
        Launch(200, -200);
        Wait(4f);
        Assert.True(game.deathUI.activeSelf);
    }
}
