// The start: it does the engine's part, builds scene 0 and plays the moves typed on standard input.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

/// <summary>
/// Static entry point: Main plays moves from standard input. RegisterScenes builds scene 0 and is
/// also called by the tests. The other helpers read or wire objects by name.
/// </summary>
public static class Program
{
    public const string WinText = "You won", LostText = "You lost";

    static void Main()
    {
        RegisterScenes();
        SceneManager.LoadScene(0);
        // Reads one move per line until input ends or the game calls Application.Quit.
        for (string line; !Application.isQuitting && (line = Console.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            // A word that is not a direction zeroes both axes, so "space" or "escape" also stops
            // the player.
            Input.axes["Horizontal"] = words[0] == "right" ? 1 : words[0] == "left" ? -1 : 0;
            Input.axes["Vertical"] = words[0] == "up" ? 1 : words[0] == "down" ? -1 : 0;
            // The optional second word is in seconds and is turned into frames of the fixed 0.02 s
            // step: "right 1.5" gives 1.5 / 0.02 = 75 frames, and a bare word gives 50.
            int frames = (int)Math.Round((words.Length > 1 ? float.Parse(words[1]) : 1) / Time.deltaTime);
            // A key name in any case presses that key for one frame only, since Engine.Frame
            // clears keysDown at its end.
            if (Enum.TryParse(words[0], true, out KeyCode key))
            {
                Input.keysDown.Add(key);
                frames = 1;
            }
            for (int i = 0; i < frames; i++)
                Engine.Frame();
            // The key's position is printed only while it is shown and not yet carried.
            string place = GameManager.FoundKey ? "carried" : Shown("Key") ? Place("Key") : "hidden";
            Console.WriteLine($"{Time.time:F2}s player {Place("Player")} home {Place("Home")} key {place} enemies {ActiveEnemies.Length}"
                + (Shown(WinText) ? " " + WinText : "") + (Shown(LostText) ? " " + LostText : ""));
        }
    }

    /// <summary>
    /// Looks through inactive objects too, and throws if no object has the name.
    /// </summary>
    public static GameObject Find(string name) => SceneManager.objects.First(o => o.name == name);
    public static bool Shown(string name) => Find(name).activeSelf;
    public static GameObject[] ActiveEnemies => SceneManager.objects.Where(o => o.activeSelf && o.CompareTag("Enemy")).ToArray();

    static string Place(string name) => $"({Find(name).transform.position.x:F1}, {Find(name).transform.position.y:F1})";

    /// <summary>
    /// Writes a private instance field by reflection; a misspelled name makes GetField return null
    /// and the call throw.
    /// </summary>
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    static GameObject Make(string name, float x = 0, float y = 0, bool collider = false)
    {
        var made = new GameObject(name);
        made.transform.position = new Vector3(x, y, 0);
        if (collider)
            made.AddComponent<Collider>();
        return made;
    }

    // Makes the enemy prefab outside every scene and registers scene 0.
    public static void RegisterScenes()
    {
        // Built before LoadScene, so the GameObject constructor adds the prefab to the list that
        // LoadScene then replaces. Frames therefore never update or render it.
        var prefab = new GameObject("Enemy") { tag = "Enemy" };
        prefab.AddComponent<NavMeshAgent>().speed = 1;
        // The manager gets this prefab component, and Instantiate returns the matching component
        // of each copy.
        var enemy = prefab.AddComponent<EnemeyController>();
        prefab.AddComponent<Collider>();
        prefab.AddComponent<Renderer>();
        SceneManager.scenes.Add(() =>
        {
            const int wallLayer = 8;
            // Lays 21 positions on each side of the square from -10 to 10, making 84 walls; each
            // corner is made twice.
            for (int i = -10; i <= 10; i++)
                foreach (var (x, y) in new[] { (i, -10), (i, 10), (-10, i), (10, i) })
                    Make("Wall", x, y, true).layer = wallLayer;
            var player = Make("Player", collider: true);
            player.AddComponent<Rigidbody>();
            // The mask 1 << 8 = 256 selects only the wall layer, which Physics2D.Raycast tests
            // against each collider's layer.
            Set(player.AddComponent<PlayerController>(), "otherLayers", new LayerMask { value = 1 << wallLayer });
            var camera = Make("Camera").AddComponent<Camera>();
            camera.orthographicSize = 5;
            // As a child, the camera follows every later move of the player, so visibility is
            // judged around the player.
            camera.transform.SetParent(player.transform);
            var home = Make("Home", collider: true);
            var inside = Make("Home inside");
            inside.transform.SetParent(home.transform);
            var key = Make("Key", collider: true);
            key.tag = "key";
            var winUI = Make(WinText);
            var lostUI = Make(LostText);
            // Inside, key and both end texts start hidden.
            foreach (var hidden in new[] { inside, key, winUI, lostUI })
                hidden.SetActive(false);
            var manager = Make("GameManager").AddComponent<GameManager>();
            Set(manager, "playerController", player.GetComponent<PlayerController>());
            Set(manager, "playerHome", home.AddComponent<PlayerHome>());
            Set(manager, "key", key.transform);
            Set(manager, "winUI", winUI);
            Set(manager, "lostUI", lostUI);
            Set(manager, "enemy", enemy);
            // Enemy bases at (8, 8) and (4, 8), in the corner opposite the four spawn locations.
            Set(manager, "enemyBases", new[] { Make("Enemy base", 8, 8).transform, Make("Enemy base", 4, 8).transform });
            Set(manager, "spawnLocations", new[] { (-8, -8), (-8, -4), (-4, -8), (-4, -4) }.Select(p => Make("Spawn location", p.Item1, p.Item2).transform).ToList());
        });
    }
}
