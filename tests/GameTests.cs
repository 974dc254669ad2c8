/*
 * Drives the game through Program's Load, Run and Press under xUnit and checks its scene, UI and
 * console output. xUnit builds a new GameTests for each test, so each test starts by deleting the
 * saved prefs file, capturing console output and loading scene 0 afresh. Tests run one at a time
 * because the engine's state and the console are shared. Until, Lasts and Kill step the game in
 * 0.02 s frames, and the assertions read state through the singletons, All and reflection on
 * non-public fields.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly StringWriter output = new();
    /// <summary>
    /// Counts Kill calls within one test, so a test whose loop never ends fails after 30 kills.
    /// </summary>
    int kills;

    public GameTests()
    {
        File.Delete(PlayerPrefs.path);
        Console.SetOut(output);
        // Load reseeds Random and rebuilds the scene, so spawns repeat from test to test.
        Load();
    }

    static GameManager Gm => GameManager.singleton;

    static UIManager Ui => UIManager.Instance;

    static BossBehaviour Boss => All<BossBehaviour>().FirstOrDefault();

    /// <summary>
    /// Picks an enemy 3 to 8 units from the tree, inside the reach of a raised spike six units out,
    /// whose box spans 3.5 to 8.5 along lane 0.
    /// </summary>
    static EnemyBehaviour Near => All<EnemyBehaviour>().FirstOrDefault(e => e.transform.position.magnitude is > 3 and < 8);

    /// <summary>
    /// Reads non-public fields only; a public field gives null, and the GetValue call then throws.
    /// </summary>
    static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    static void Until(Func<bool> done)
    {
        for (int frame = 0; !done(); frame++)
        {
            // Caps the wait at 3000 frames, which is 60 seconds of game time at normal speed.
            Assert.True(frame < 3000);
            Run(0.02f);
        }
    }

    // Shown for about that long, then no longer.
    static void Lasts(Func<bool> shown, float seconds)
    {
        // For 0.4 seconds, it checks that the item is shown at 0.3 and gone at 0.5.
        Run(seconds - 0.1f);
        Assert.True(shown());
        Run(0.2f);
        Assert.False(shown());
    }

    // Raises the spike of the first enemy that comes within its reach.
    void Kill()
    {
        Assert.True(kills++ < 30);
        Until(() => Near != null);
        Press(LaneOf(Near.transform.position));
        // Gives the raised spike five frames to touch the enemy.
        Run(0.1f);
    }

    [Fact]
    public void KeysPrintAndRaiseTheirLanesSpikeWhichKillsEnemies()
    {
        foreach (var key in Enum.GetValues<KeyCode>().Take(6))
        {
            Press(key);
            // Each key press prints the key's name on its own line.
            Assert.EndsWith(key + "\n", output.ToString());
            // A raised spike sits at height 0 right after its key's frame.
            Assert.Equal(0, All<ActionButtonAkar>()[0]._anim[(int)key].transform.position.y);
        }
        Kill();
        Assert.Equal(1, Gm.score);
    }

    [Fact]
    public void AnEnemyComesAtARandomSpawnerAtTheStartThenEveryShrinkingCoolDown()
    {
        Run(0.02f);
        Assert.Equal(30, All<EnemyBehaviour>().Single().transform.position.magnitude);
        Run(1.98f);
        Assert.Single(All<EnemyBehaviour>());
        Run(4);
        Assert.True(All<EnemyBehaviour>().Select(e => LaneOf(e.transform.position)).Distinct().Count() > 1);
        Assert.Equal(1.94f, (float)Field(Gm.enemySpawner, "coolDown"), 3);
    }

    [Fact]
    public void EnemiesWalkStraightAtTheTreeTurningToFaceIt()
    {
        Run(1);
        var enemy = All<EnemyBehaviour>()[0].transform;
        var start = enemy.position;
        Run(1);
        // At speed 5, one second brings the enemy five units closer along the same line.
        Assert.Equal(start.magnitude - 5, enemy.position.magnitude, 3);
        Assert.Equal(0, (start.normalized - enemy.position.normalized).magnitude, 3);
        Assert.Equal(Quaternion.LookRotation(start * -1).value.Y, enemy.rotation.value.Y, 3);
    }

    [Fact]
    public void EachKillScoresTheRaisedMultiplierGivesMpPopsTheComboAndLeavesABody()
    {
        Kill();
        var (mp, body) = (Gm.mp, All<BodyDead>().Single());
        Assert.InRange(mp, 0.3f, 1);
        Assert.All(All<Rigidbody>(), r => Assert.Equal(5, r.velocity.y));
        Lasts(() => All<BodyDead>().Contains(body), 1.42f);
        Kill();
        // A score of 3 after two kills means 1 then 2: the second kill scores at the raised
        // multiplier.
        Assert.Equal((3f, 2), (Gm.score, Gm.multiplier));
        Assert.InRange(Gm.mp - mp, 0.3f, 1);
        Assert.Equal(new[] { "pop", "pop" }, ((Animator)Field(Gm, "anim")).triggers);
    }

    [Fact]
    public void AReachingEnemyCostsTenHpShowsTheHurtScreenAndResetsTheMultiplier()
    {
        Kill();
        Until(() => Ui.hpBar.fillAmount < 1);
        // A fill of 0.9 means 10 of the tree's 100 maxHp are gone.
        Assert.Equal((0.9f, 0), (Ui.hpBar.fillAmount, Gm.multiplier));
        Assert.EndsWith("sound: hurt\n", output.ToString());
        Assert.DoesNotContain(All<EnemyBehaviour>(), e => e.transform.position.magnitude < 2);
        Lasts(() => Ui.hurtScreen.activeSelf, 0.4f);
        Kill();
        Assert.Equal(2, Gm.score);
    }

    [Fact]
    public void AtZeroHpTheDeadScreenShowsTimeSlowsAndOnlyThenEscapeReloads()
    {
        var gm = Gm;
        Press(KeyCode.Escape);
        Assert.Same(gm, Gm);
        Until(() => Ui.deadScreen.activeSelf);
        Run(1);
        Assert.InRange(Time.timeScale, 0.4f, 0.8f);
        Press(KeyCode.Escape);
        Assert.NotSame(gm, Gm);
        Assert.Equal((1f, false), (Time.timeScale, Ui.deadScreen.activeSelf));
    }

    [Fact]
    public void TextsFollowTheGameAndTheHighScoreIsKeptAcrossARestart()
    {
        Run(0.02f);
        Assert.Equal("High Score : 0", Ui.hiScoreText.text);
        Kill();
        Assert.Equal(new[] { "Score : 1", "High Score : 1", "1x" }, All<TMP_Text>().Select(t => t.text));
        Assert.Equal(Gm.mp / Gm.maxMp, Ui.skillBar.fillAmount);
        // Load rebuilds the scene, but the high score survives in the prefs file.
        Load();
        Run(0.02f);
        Assert.Equal("High Score : 1", Ui.hiScoreText.text);
    }

    [Fact]
    public void AtFullMpSpaceKillsEveryEnemyShowsTheRootsAndEmptiesMp()
    {
        Run(3);
        Press(KeyCode.Space);
        // After 3 seconds two enemies are out, and Space below full mp leaves both of them alive.
        Assert.Equal(2, All<EnemyBehaviour>().Length);
        while (!Ui.skillHotkey.activeSelf)
        {
            Kill();
        }
        var (enemies, multiplier) = (All<EnemyBehaviour>(), Gm.multiplier);
        Press(KeyCode.Space);
        Assert.DoesNotContain(All<EnemyBehaviour>(), enemies.Contains);
        Assert.Equal(multiplier + enemies.Length, Gm.multiplier);
        Assert.Equal((0f, false), (Gm.mp, Ui.skillHotkey.activeSelf));
        Assert.EndsWith("sound: ultimate\n", output.ToString());
        var roots = (GameObject)Field(Gm, "ultimateRoot");
        Lasts(() => roots.activeSelf, 4);
    }

    [Fact]
    public void ABossLandsAfterTheCoolDownThenFacesTheTreeAndShootsAfterAWindUp()
    {
        Run(15);
        Assert.Null(Boss);
        Run(0.06f);
        Assert.EndsWith("music: boss\n", output.ToString());
        Run(0.76f);
        Assert.Equal((BossState.LANDING, Quaternion.identity), (Boss.bossState, Boss.transform.rotation));
        Run(0.1f);
        // A Y of 1 is a half turn about the vertical axis, facing -z.
        Assert.Equal((BossState.FIGHTING, 1f), (Boss.bossState, Boss.transform.rotation.value.Y));
        Run(1.6f);
        Assert.Empty(All<BulletProjectile>());
        Run(0.1f);
        Assert.Single(All<BulletProjectile>());
    }

    [Fact]
    public void AHitDuringTheWindUpCancelsTheShot()
    {
        // 17.1 seconds falls in the boss's wind-up before its first shot.
        Run(17.1f);
        Press(KeyCode.Q);
        Run(0.6f);
        Assert.Empty(All<BulletProjectile>());
    }

    [Fact]
    public void SpikeTouchesCostTheBoss5To9HpUntilItDiesThenTheNextComes()
    {
        Run(15.1f);
        var boss = Boss;
        while (boss.hp > 0)
        {
            var hp = boss.hp;
            Press(KeyCode.Q);
            Run(0.6f);
            Assert.InRange(hp - boss.hp, 5, 9);
            Assert.Equal(boss.hp / boss.maxHp, boss.hpBar.fillAmount);
        }
        Assert.Equal(1, Gm.score);
        Assert.Null(Boss);
        Assert.Contains("music: theme", output.ToString());
        var (body, died) = (boss.deadBody.GetComponent<BodyDead>(), Time.time);
        Lasts(() => All<BodyDead>().Contains(body), 2.42f);
        while (Boss == null)
        {
            Kill();
        }
        Assert.InRange(Time.time - died, 15, 17);
    }

    [Fact]
    public void ABulletHomesOnAPointAboveTheTreeAndHurtsIt()
    {
        Run(17.6f);
        var bullet = All<BulletProjectile>().Single().transform;
        Run(0.3f);
        Assert.Equal((0, 3), (bullet.position.x, bullet.position.y));
        var hp = Ui.hpBar.fillAmount;
        Until(() => All<BulletProjectile>().Length == 0);
        Assert.Equal(hp - 0.1f, Ui.hpBar.fillAmount, 3);
        Assert.True(Ui.hurtScreen.activeSelf);
    }

    [Fact]
    public void DebuggingDrawsALineToTheTreeEveryFrame()
    {
        Run(0.04f);
        // The single line drawn this frame runs from the GameManager's object to the tree.
        Assert.Equal((Gm.transform.position, Gm.treePlayer.position), Debug.lines.Single());
    }
}
