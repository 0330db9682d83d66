using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Program;

// One class, so that they run in turn: the game's flags are static.
public class GameTests
{
    static GameTests()
    {
        RegisterScenes();
        SceneManager.LoadScene(0);
    }

    // Ends the round and restarts it with Space, as the game does.
    static void NewRound()
    {
        Input.axes.Clear();
        GameManager.HasLostGame = true;
        Press(KeyCode.Space);
    }

    static void Run(float seconds)
    {
        for (float end = Time.time + seconds - 0.01f; Time.time < end;)
            Engine.Frame();
    }

    static Transform Player => Find("Player").transform;
    static GameObject[] ActiveEnemies => SceneManager.objects.Where(o => o.activeSelf && o.CompareTag("Enemy")).ToArray();
    static void MoveTo(string name) { Player.position = Find(name).transform.position; Engine.Frame(); }
    static void Press(KeyCode key) { Input.keysDown.Add(key); Engine.Frame(); }

    [Fact]
    public void ARoundStartsWithSixOfTwentyEnemiesOutAndHomeKeyAndPlayerApart()
    {
        NewRound();
        Assert.Equal((20, 6), (SceneManager.objects.Count(o => o.CompareTag("Enemy")), ActiveEnemies.Length));
        var places = new[] { "Home", "Key", "Player" }.Select(n => (Vector2)Find(n).transform.position);
        Assert.Equal(3, places.Distinct().Count(p => p.x is -8 or -4 && p.y is -8 or -4));
        Assert.False(Shown("Home inside") || Shown("Key") || Shown(WinText) || Shown(LostText));
    }
}
