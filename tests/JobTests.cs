using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EvviTro;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, then the rules they rest on: each starts the game as
// example/ does and drives it with the example's own commands.
public class JobTests
{
    /// <summary>
    /// Job04 and Job10 search this buffer for text the game printed.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit creates a new instance for each test, so this setup runs before every test.
    /// </summary>
    public JobTests()
    {
        Console.SetOut(output);
        // Job15 ends with the time scale at 0, and Engine.Frame skips FixedUpdate and triggers
        // while it is 0, so a later test would see no trigger messages without this line.
        Time.timeScale = 1;
        Program.Start();
        // The best score is cleared so one saved by an earlier test cannot change what Job05 and
        // Job15 read.
        PlayerPrefs.SetFloat(Manager.instance.highscoreKey, 0);
    }

    /// <summary>
    /// Each string is one host command, and the commands run in order.
    /// </summary>
    private static void Do(params string[] lines) => Array.ForEach(lines, Program.Do);
    /// <summary>
    /// Last takes the newest object with that name, because clones are added to the end of
    /// Engine.objects; for example, the latest "Score Popup(Clone)". It throws when no live object
    /// has the name, and prefabs are never found because Engine.Prefab removes them from the list.
    /// </summary>
    private static GameObject Find(string name) => Engine.objects.Last(g => g.name == name);
    private static T Find<T>(string name) => Find(name).GetComponent<T>();
    private static Vector3 At(string name) => Find(name).transform.position;
    private static void Put(string name, float x, float y) => Find(name).transform.position = new Vector3(x, y);

    /// <summary>
    /// A scene change asked for through SceneManager.LoadScene only happens at the end of a frame,
    /// and Start is sent at the beginning of the next one, so two 0.02 s frames let the game scene
    /// load and start. The spawner is then turned off so that only the enemies a test places are in
    /// play.
    /// </summary>
    private static void Game()
    {
        Do("click StartGame", "wait 0.04");
        Find<EnemySpawner>("Enemy Spawner").enabled = false;
    }

    // A copy of one of the spawner's own enemy prefabs, counted as the spawner counts it.
    private static GameObject Enemy(string prefab, float x, float y)
    {
        EnemySpawner spawner = Find<EnemySpawner>("Enemy Spawner");
        // Reads the spawner's private instance field with the given name; it throws if no such
        // field exists.
        var original = (GameObject)typeof(EnemySpawner).GetField(prefab, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(spawner);
        Manager.instance.currentEnemyCount++;
        GameObject enemy = UnityEngine.Object.Instantiate(original, new Vector3(x, y), Quaternion.identity);
        // The clone is woken by Instantiate, and this one frame sends it Start and runs the
        // trigger pass. A clone placed over something it overlaps, such as the zone at (1.5, 5),
        // gets its enter message here.
        Do("wait 0.02");
        return enemy;
    }

    private static void FillZone()
    {
        // Job10 expects the fourth big enemy in the zone to show READY, so after four the zone is
        // full.
        for (int i = 0; i < 4; i++) Enemy("bigEnemy", 1.5f, 5);
    }

    private static void Merge()
    {
        FillZone();
        Put("Player 1", -1, 5);
        Put("Player 2", 1, 5);
        // Five frames with both players in the full zone; Job11 expects the merged blob at (0, 5)
        // after that.
        Do("wait 0.1");
    }

    /// <summary>
    /// The three values are compared as one tuple, so a failure shows all of them together.
    /// </summary>
    private static void AssertShown(CanvasGroup group, bool shown)
        => Assert.Equal((shown ? 1f : 0f, shown, shown), (group.alpha, group.interactable, group.blocksRaycasts));

    [Fact]
    public void Job01_StartsAtTheMainMenu()
    {
        Assert.Equal((0, 1920, 1080, true), (SceneManager.GetActiveScene().buildIndex, Screen.width, Screen.height, Screen.fullScreen));
        AssertShown(Find<CanvasGroup>("Credits"), false);
        AssertShown(Find<CanvasGroup>("Controls"), false);
    }

    [Fact]
    public void Job02_MenuOverlaysShowAndGoBack()
    {
        Do("click ShowCredits");
        AssertShown(Find<CanvasGroup>("Credits"), true);
        AssertShown(Find<CanvasGroup>("Controls"), false);
        Do("click ShowControls");
        AssertShown(Find<CanvasGroup>("Controls"), true);
        Do("click GoBack");
        AssertShown(Find<CanvasGroup>("Credits"), false);
        AssertShown(Find<CanvasGroup>("Controls"), false);
    }

    [Fact]
    public void Job03_StartGameLoadsTheGameWithScoreZero()
    {
        // A nonzero score before the start shows that starting the game resets it.
        Manager.instance.score = 700;
        Game();
        Assert.Equal((1, 0), (SceneManager.GetActiveScene().buildIndex, Manager.instance.score));
        Assert.NotNull(Find("Player 1"));
    }

    [Fact]
    public void Job04_QuitEndsTheProgram()
    {
        // The expected output never contains "scene 0", so nothing is printed for the "show" line
        // after the quit click.
        Console.SetIn(new StringReader("click QuitGame\nshow\n"));
        Program.Main();
        Assert.True(Application.quitRequested);
        Assert.DoesNotContain("scene 0", output.ToString());
    }

    [Fact]
    public void Job05_TheBestScoreShowsOnTheMenu()
    {
        // Plays the same round once with each prefab in the zone. The enemy at (-3, 0.5) ends the
        // round, and the menu is expected to show 500 both times.
        foreach (string prefab in new[] { "bigEnemy", "enemy" })
        {
            Game();
            Enemy(prefab, 1.5f, 5);
            Enemy("enemy", -3, 0.5f);
            Do("click LoadMenu", "wait 0.02");
            Assert.Equal("500", Find<TMP_Text>("Highscore").text);
        }
    }

    [Fact]
    public void Job06_KeysWalkTheirOwnPlayer()
    {
        Game();
        Do("move 1 1 0", "wait 1");
        Assert.Equal(2f, At("Player 1").x, 3);
        // Player 2 is expected to keep x 3, so keys for player 1 move only player 1.
        Assert.Equal(3f, At("Player 2").x);
        Assert.StartsWith("Player 1 walk", Find<SpriteRenderer>("Player 1").sprite.name);
        Do("move 1 0 0", "wait 0.1");
        Assert.StartsWith("Player 1 idle", Find<SpriteRenderer>("Player 1").sprite.name);
    }

    [Fact]
    public void Job07_PadsJoinInTurnAndKeysWorkWhileAPadIsIdle()
    {
        Game();
        Do("pad 1 0 1 0", "wait 1", "pad 1 0 0 0", "pad 2 0 -1 0", "wait 1", "pad 2 0 0 0");
        Assert.Equal(5f, At("Player 1").y, 3);
        Assert.Equal(-5f, At("Player 2").y, 3);
        Do("move 1 1 0", "wait 1");
        Assert.Equal(2f, At("Player 1").x, 3);
    }

    [Fact]
    public void Job08_AShoutWakesEnemiesInReachAndRecharges()
    {
        Game();
        // Only the near enemy is within the shout's reach; the far one is expected to keep
        // sleeping.
        GameObject near = Enemy("enemy", -3, 2.5f), far = Enemy("enemy", 10, -7);
        Do("distract 1 1", "wait 0.02");
        Assert.Equal("shout 1", Find<SpriteRenderer>("Distraction(Clone)").sprite.name);
        Do("move 1 -1 0", "wait 0.1");
        Assert.Equal("shout 2", Find<SpriteRenderer>("Distraction(Clone)").sprite.name);
        Assert.Equal((AnimationState.NPCChase, AnimationState.NPCSleep), (near.GetComponent<SpriteAnimator>().state, far.GetComponent<SpriteAnimator>().state));
        Assert.True(near.transform.position.y < 2.5f && near.transform.position.x < -3);
        Assert.True(Find<Image>("Charging Bar 1").fillAmount < 0.1f);
        // After two more seconds the shout is gone and the bar is partly refilled; after one more
        // it is expected back.
        Do("wait 2");
        Assert.DoesNotContain(Engine.objects, g => g.name == "Distraction(Clone)");
        Assert.InRange(Find<Image>("Charging Bar 1").fillAmount, 0.6f, 0.8f);
        Do("wait 1");
        Assert.Contains(Engine.objects, g => g.name == "Distraction(Clone)");
    }

    [Fact]
    public void Job09_EnemiesSpawnOnTheAreaUpToTheLimit()
    {
        Game();
        Put("Player 1", 100, 100);
        Put("Player 2", 100, 100);
        Manager manager = Manager.instance;
        AnimationCurve limit = manager.enemyLimit;
        // A flat curve, 3 at both ends, gives a limit of 3 wherever it is evaluated. The players
        // are moved far off so that no enemy catches them.
        manager.enemyLimit = AnimationCurve.Linear(0, 3, 1, 3);
        Find<EnemySpawner>("Enemy Spawner").enabled = true;
        try
        {
            Do("wait 20");
            var free = Engine.objects.Where(g => g.CompareTag("Enemy") && !g.GetComponent<AgentMovement>().captured).ToList();
            Assert.Equal((3, 3), (manager.currentEnemyCount, free.Count));
            Assert.All(free, e => Assert.True(Math.Abs(e.transform.position.x) <= 16 && Math.Abs(e.transform.position.y) <= 9));
        }
        finally
        {
            manager.enemyLimit = limit;
        }
    }

    [Fact]
    public void Job10_TheZoneCapturesEnemiesUntilReady()
    {
        Game();
        GameObject first = Enemy("bigEnemy", 1.5f, 5);
        Assert.Equal((500, "5/20"), (Manager.instance.score, Find<TMP_Text>("Score Popup(Clone)").text));
        Assert.True(first.GetComponent<AgentMovement>().captured);
        Assert.DoesNotContain("zone full", output.ToString());
        for (int i = 0; i < 3; i++) Enemy("bigEnemy", 1.5f, 5);
        Assert.Equal("READY", Find<TMP_Text>("Score Popup(Clone)").text);
        Assert.Contains("zone full", output.ToString());
        Do("wait 1");
        Assert.True(Find<ParticleSystem>("Capture Zone").isPlaying);
        // A captured enemy is expected to have moved to the zone's centre at (0, 5).
        Assert.Equal(new Vector3(0, 5), first.transform.position);
    }

    [Fact]
    public void Job11_BothPlayersInAFullZoneMerge()
    {
        Game();
        Merge();
        Assert.True(Find<SpriteRenderer>("Amalgamation").enabled);
        Assert.Equal(new Vector3(0, 5), At("Amalgamation"));
        // Right after the merge the scale is below 0.7; a second later it has reached 0.7, so it
        // grows over time.
        Assert.InRange(Find("Amalgamation").transform.localScale.x, 0.1f, 0.69f);
        Assert.False(Find<SpriteRenderer>("Player 1").enabled || Find<SpriteRenderer>("Player 2").enabled);
        Assert.Equal(0, Find<CaptureZone>("Capture Zone").EnemiesCaptured());
        Assert.DoesNotContain(Engine.objects, g => g.CompareTag("Enemy"));
        Assert.Equal("amalgamation music", Find<AudioSource>("Music").clip.name);
        Do("wait 1");
        Assert.Equal(0.7f, Find("Amalgamation").transform.localScale.x, 3);
    }

    [Fact]
    public void Job12_TheBlobIsSteeredByBothSticksAndEats()
    {
        Game();
        Merge();
        Do("move 1 1 0", "wait 1");
        // One stick alone leaves the blob at x 0; it moves only when both sticks push the same
        // way.
        Assert.Equal(0f, At("Amalgamation").x);
        Do("move 2 1 0", "wait 2");
        Assert.True(At("Amalgamation").x > 0.5f);
        Do("move 2 -1 0", "wait 1");
        // Opposite sticks are expected to leave the blob stuck, with the shader's _Strength
        // raised, and releasing both sticks sets it back to 0.
        Assert.Equal(AnimationState.Stuck, Find<SpriteAnimator>("Amalgamation").state);
        Assert.True(Find<SpriteRenderer>("Amalgamation").material.GetFloat("_Strength") > 0.2f);
        Do("move 1 0 0", "move 2 0 0", "wait 0.02");
        Assert.Equal(0f, Find<SpriteRenderer>("Amalgamation").material.GetFloat("_Strength"));
        Put("Amalgamation", 8, -4);
        int score = Manager.instance.score;
        GameObject eaten = Enemy("burstEnemy", 8, -4);
        Assert.Equal((score + 300, "+300"), (Manager.instance.score, Find<TMP_Text>("Score Popup(Clone)").text));
        // An eaten enemy is destroyed, and a destroyed Object converts to false.
        Assert.False(eaten);
        FillZone();
        Put("Amalgamation", 0, 5);
        // Over eleven seconds have passed since the merge, more than the ten after which Job13
        // expects a split, yet the blob is expected to still be merged here.
        Do("wait 7");
        Assert.True(Find<SpriteRenderer>("Amalgamation").enabled);
    }

    [Fact]
    public void Job13_TheBlobSplitsBackAfterItsTimer()
    {
        Game();
        Merge();
        Do("wait 10");
        Assert.False(Find<SpriteRenderer>("Amalgamation").enabled);
        Assert.True(Find<SpriteRenderer>("Player 1").enabled && Find<SpriteRenderer>("Player 2").enabled);
        // After the split, Player 1 is expected at the blob's spot and Player 2 half a unit to its
        // left.
        Assert.Equal((new Vector3(0, 5), new Vector3(-0.5f, 5)), (At("Player 1"), At("Player 2")));
        Assert.True(Find<PlayerMovement>("Player 1").isInvincible && Find<PlayerMovement>("Player 2").isInvincible);
        Assert.Equal("normal music", Find<AudioSource>("Music").clip.name);
    }

    [Fact]
    public void Job14_TheCameraFollowsZoomsAndStaysInside()
    {
        Game();
        Do("wait 1");
        Assert.Equal(0f, At("Camera").x, 2);
        Assert.Equal(0f, At("Camera").y, 2);
        float size = Find<Camera>("Camera").orthographicSize;
        Do("move 1 -1 0", "move 2 1 0", "wait 1");
        Assert.True(Find<Camera>("Camera").orthographicSize > size + 0.5f);
        Do("move 1 1 0", "wait 4");
        Camera camera = Find<Camera>("Camera");
        // The expected x is 16 minus the camera's half-width, so the view's right edge stops at x
        // 16.
        Assert.Equal(16 - camera.orthographicSize * camera.aspect, At("Camera").x, 1);
    }

    [Fact]
    public void Job15_AnEnemyCatchingAPlayerEndsTheRound()
    {
        Game();
        Enemy("bigEnemy", 1.5f, 5);
        Assert.False(Cursor.visible);
        Enemy("enemy", -3, 0.5f);
        Do("wait 0.2");
        // At game over the time scale drops to 0, the cursor shows again and the final score is
        // written.
        Assert.Equal((0f, "500", true), (Time.timeScale, Find<TMP_Text>("Game Over").text, Cursor.visible));
        AssertShown(Find<CanvasGroup>("Game Over"), true);
        Assert.Equal("game over music", Find<AudioSource>("Music").clip.name);
        Assert.Equal(500, PlayerPrefs.GetFloat(Manager.instance.highscoreKey));
    }

    [Fact]
    public void Job16_RetryOrGoBackToTheMenu()
    {
        Game();
        Enemy("bigEnemy", 1.5f, 5);
        Enemy("enemy", -3, 0.5f);
        Do("click ReloadScene", "move 1 1 0", "wait 1");
        Assert.Equal((1, 0, 1f), (SceneManager.GetActiveScene().buildIndex, Manager.instance.score, Time.timeScale));
        Assert.Equal(2f, At("Player 1").x, 3);
        Do("click LoadMenu");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void Job17_ThePlaceholderEnemyDriftsDown()
    {
        Game();
        float y = At("Placeholder Enemy").y;
        Do("wait 1");
        // The placeholder is expected to sink one unit in one second.
        Assert.Equal(y - 1, At("Placeholder Enemy").y, 3);
    }

    [Fact]
    public void GetSpriteWrapsItsIndexAndHasNoneForEmptyOrUnmappedStates()
    {
        Sprite[] idle = { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        // Set writes private fields by reflection through Engine.Set and throws if the name is
        // missing.
        AnimationSprites sprites = new AnimationSprites().Set("idleSprites", idle).Set("walkSprites", new Sprite[0]);
        Assert.Same(idle[1], sprites.GetSprite(AnimationState.Idle, 1.1f, 1));
        Assert.Null(sprites.GetSprite(AnimationState.Walk, 0, 0));
        // 99 is a value of AnimationState with no sprites mapped to it.
        Assert.Null(sprites.GetSprite((AnimationState)99, 0, 0));
    }

    [Fact]
    public void OppositeSticksCancelSoTheBlobStaysPut()
    {
        Game();
        Merge();
        Do("move 1 1 0", "move 2 -1 0", "wait 2");
        // Equal and opposite sticks are expected to cancel exactly, so the position stays (0, 5).
        Assert.Equal(new Vector3(0, 5), At("Amalgamation"));
    }

    [Fact]
    public void InvincibilityAfterASplitEndsAndThenAnEnemyCatches()
    {
        Game();
        Merge();
        Put("Amalgamation", 8, -4);
        Do("wait 10");
        // While invincible after the split, a touching enemy is expected to leave the time scale
        // at 1. Two seconds later invincibility is off, and the next enemy ends the round.
        Enemy("enemy", 8, -3.5f);
        Assert.Equal(1f, Time.timeScale);
        Do("wait 2");
        Assert.False(Find<PlayerMovement>("Player 1").isInvincible);
        Enemy("enemy", 7.5f, -4.5f);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void TheEnemyCountComesBackToZeroWhenTheGameIsLeft()
    {
        Game();
        Enemy("enemy", 10, -7);
        Enemy("bigEnemy", 1.5f, 5);
        // Two enemies were added, but the count is expected to be 1 once the big one is captured.
        Assert.Equal(1, Manager.instance.currentEnemyCount);
        Do("click LoadMenu");
        Assert.Equal(0, Manager.instance.currentEnemyCount);
    }
}
