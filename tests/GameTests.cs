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
        // Stopping 0.01 s early keeps summed float rounding from adding a frame. For Run(1), 50
        // frames reach the start time plus 1.00, which passes the end at plus 0.99.
        for (float end = Time.time + seconds - 0.01f; Time.time < end;)
            Engine.Frame();
    }

    static Transform Player => Find("Player").transform;
    /// <summary>
    /// The frame reports a collision only when the player comes within 1 unit of a collider it was
    /// not already touching.
    /// </summary>
    static void MoveTo(string name) { Player.position = Find(name).transform.position; Engine.Frame(); }
    static void Press(KeyCode key) { Input.keysDown.Add(key); Engine.Frame(); }

    [Fact]
    public void ARoundStartsWithSixOfTwentyEnemiesOutAndHomeKeyAndPlayerApart()
    {
        NewRound();
        // The prefab is not counted because it lives in the list LoadScene replaced, so 20 pooled
        // enemies remain, 6 of them active.
        Assert.Equal((20, 6), (SceneManager.objects.Count(o => o.CompareTag("Enemy")), ActiveEnemies.Length));
        var places = new[] { "Home", "Key", "Player" }.Select(n => (Vector2)Find(n).transform.position);
        Assert.Equal(3, places.Distinct().Count(p => p.x is -8 or -4 && p.y is -8 or -4));
        Assert.False(Shown("Home inside") || Shown("Key") || Shown(WinText) || Shown(LostText));
    }

    [Fact]
    public void EnemiesSpawnEveryThreeSecondsAtTheNearestBaseAndNothingMovesOnceTheRoundIsOver()
    {
        NewRound();
        Engine.Frame();
        var before = ActiveEnemies;
        Run(3.1f);
        var spawned = Assert.Single(ActiveEnemies.Except(before));
        // From any spawn location, base (4, 8) is nearer than (8, 8); from (-4, -4) the distances
        // are about 14.4 and 17.0. The tolerance allows the short walk after spawning.
        Assert.Equal(4, spawned.transform.position.x, 0.2f);
        GameManager.HasLostGame = true;
        Input.axes["Horizontal"] = 1;
        var places = SceneManager.objects.Select(o => o.transform.position).ToArray();
        Run(3.1f);
        Assert.Equal(places, SceneManager.objects.Select(o => o.transform.position));
        Assert.Equal(before.Length + 1, ActiveEnemies.Length);
    }

    [Fact]
    public void ThePlayerMovesTwoUnitsASecondUntilAWallBlocks()
    {
        NewRound();
        Player.position = new Vector3(0, -8, 0);
        Input.axes["Horizontal"] = 1;
        Run(1);
        // 50 frames at 2 units per second give x = 2.
        Assert.Equal(2, Player.position.x, 0.01f);
        Assert.Equal((-8f, -1f), (Player.position.y, Player.position.z));
        Run(5);
        // Walls stand at x = 10, so the player halts short of 9.
        Assert.InRange(Player.position.x, 8.85f, 9f);
    }

    [Fact]
    public void EnemiesHeadForThePlayer()
    {
        NewRound();
        float[] Distances() => ActiveEnemies.Select(e => Vector3.Distance(e.transform.position, Player.position)).ToArray();
        var start = Distances();
        Run(1);
        // Agents walk straight at speed 1, so each distance drops by exactly 1 while it stays
        // above 1.
        Assert.All(start.Zip(Distances()), d => Assert.Equal(d.First - 1, d.Second, 0.01f));
    }

    [Fact]
    public void AnEnemySeenAndThenOffCameraForMoreThanTenSecondsGoesBackToThePool()
    {
        NewRound();
        // A camera of size 5 at (4, 4) covers the enemies near the bases, which marks them seen;
        // moving far off then hides them.
        Player.position = new Vector3(4, 4, 0);
        Engine.Frame();
        var seen = ActiveEnemies;
        Player.position = new Vector3(-99, -99, 0);
        Run(9.8f);
        Assert.Equal(seen, seen.Intersect(ActiveEnemies));
        Run(0.4f);
        Assert.Empty(seen.Intersect(ActiveEnemies));
        Run(36);
        Assert.NotEmpty(seen.Intersect(ActiveEnemies));
    }

    [Fact]
    public void AnEnemysTouchLosesTheRound()
    {
        NewRound();
        MoveTo("Enemy");
        Assert.True(GameManager.HasLostGame && Shown(LostText));
    }

    [Fact]
    public void HomeWithoutTheKeyShowsItsInsideAndTheKeyButNotOnceTheRoundIsOver()
    {
        NewRound();
        GameManager.HasLostGame = true;
        MoveTo("Home");
        Assert.False(Shown("Home inside") || Shown("Key"));
        GameManager.HasLostGame = false;
        // Stepping away from Home ends that contact, so the next move to Home counts as a new
        // collision.
        MoveTo("GameManager");
        MoveTo("Home");
        Assert.True(Shown("Home inside") && Shown("Key"));
    }

    [Fact]
    public void TouchingTheShownKeyTakesIt()
    {
        NewRound();
        MoveTo("Home");
        MoveTo("Key");
        Assert.True(GameManager.FoundKey && !Shown("Key"));
    }

    [Fact]
    public void BringingTheKeyHomeWinsTheRound()
    {
        NewRound();
        GameManager.FoundKey = true;
        MoveTo("Home");
        Assert.True(GameManager.HasWonGame && Shown(WinText));
    }

    [Fact]
    public void SpaceStartsANewRoundAndEscapeQuitsOnlyOnceTheRoundIsOver()
    {
        NewRound();
        var round = GameManager.Instance;
        // While the round is still on, Space and Escape change nothing.
        Press(KeyCode.Space);
        Press(KeyCode.Escape);
        Assert.True(round == GameManager.Instance && !Application.isQuitting);
        GameManager.HasLostGame = GameManager.FoundKey = true;
        Press(KeyCode.Space);
        Assert.False(round == GameManager.Instance || Shown(LostText) || GameManager.HasLostGame || GameManager.FoundKey);
        GameManager.HasWonGame = true;
        Press(KeyCode.Escape);
        Assert.True(Application.isQuitting);
    }
}
