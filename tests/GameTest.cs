using System;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh MainGame scene and a fresh save folder, as the engine holds one scene.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Application.dataPath = AppContext.BaseDirectory;
        Application.isEditor = false;
        Application.systemLanguage = SystemLanguage.English;
        MainGameScene.Register();
    }

    public void Dispose()
    {
        Host.Reset();
        Directory.Delete(Application.persistentDataPath, true);
    }

    protected static string SavePath { get { return Path.Combine(Application.persistentDataPath, "save.json"); } }

    /// <summary>
    /// Writes the save the next start reads, starting from a new save's values.
    /// </summary>
    protected static void Save(Action<SaveFile> change)
    {
        var save = new SaveFile { showTuto = false };
        change(save);
        File.WriteAllText(SavePath, JsonMapper.ToJson(save));
    }

    protected static SaveFile ReadSave() { return JsonMapper.ToObject<SaveFile>(File.ReadAllText(SavePath)); }

    protected static GameManager Game { get { return GameManager.Instance; } }

    protected static GameObject Player { get { return GameManager.player; } }

    protected static void Load(string scene = "MainGame")
    {
        Host.LoadScene(scene);
        Host.Step();
    }

    /// <summary>
    /// Starts a run as the game does: the scene, the intro's animation event, then the logo break.
    /// </summary>
    protected static void StartRun()
    {
        if (!File.Exists(SavePath))
            Save(s => { });
        Load();
        Player.SendMessage("EnablePlayerMovement");
        Game.InitButtons();
        Frames(1);
    }

    protected static void Frames(int count) { MainGameScene.StepOnFloors(count); }

    protected static void Seconds(float seconds) { Frames(Mathf.RoundToInt(seconds / Host.FrameStep)); }

    protected static T Spawn<T>(Func<LevelToXML, GameObject> prefab, Vector3 offset) where T : Component
    {
        GameObject g = UnityEngine.Object.Instantiate(prefab(Camera.main.GetComponent<LevelToXML>()), Player.transform.position + offset, Quaternion.identity);
        Frames(1);
        return g.GetComponent<T>();
    }

    protected static Vector3 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    /// <summary>
    /// Presses on the player, drags by the given world offset over a few frames and releases.
    /// </summary>
    protected static void Sling(Vector3 drag)
    {
        Vector3 at = Player.transform.position;
        Host.PointerDown(Screen(at));
        Frames(1);
        for (int i = 1; i <= 4; i++)
        {
            Host.PointerMove(Screen(at + drag * (i / 4f)));
            Frames(1);
        }
        Host.PointerUp();
        Frames(1);
    }

    /// <summary>
    /// Slings straight up and waits until the player has passed the top of the launch.
    /// </summary>
    protected static void Climb()
    {
        Sling(new Vector3(0f, -4.5f, 0f));
        Frames(60);
    }

    /// <summary>
    /// Steps until the lava's top reaches the player's feet, then delivers the contact.
    /// </summary>
    protected static void TouchLava()
    {
        for (int i = 0; i < 2000 && Player.GetComponent<CircleCollider2D>().bounds.min.y > MoveLava.Instance.transform.position.y; i++)
            Frames(1);
        Host.Trigger(Player, MoveLava.Instance.gameObject);
    }

    /// <summary>
    /// Touches the lava and falls under it, until the revive question or the lose screen opens.
    /// </summary>
    protected static void Die()
    {
        TouchLava();
        for (int i = 0; i < 1000 && !Game.addQuestion.activeSelf && !Game.loseCanvas.activeSelf; i++)
            Frames(1);
    }

    protected static void Tap()
    {
        Host.PointerDown(new Vector3(540f, 960f, 0f));
        Frames(1);
        Host.PointerUp();
        Frames(1);
    }
}
