// The host's part: builds the scene on the stand-in engine of stubs/ and runs frames from typed commands.
// Art, particles and sounds are blank placeholders.
using System.Globalization;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Program
{
    static readonly string[] spikeTriggers = "SpikeQ Spike2 Spike3 Spike4 Spike5 Spike6".Split();
    /// <summary>
    /// Game time until which each lane's spike stays up; the zeros start every spike lowered.
    /// </summary>
    static readonly float[] raisedUntil = new float[6];

    static void Main()
    {
        Load();
        for (string line; (line = Console.ReadLine()?.Trim()) != null;)
        {
            if (float.TryParse(line, CultureInfo.InvariantCulture, out var seconds))
            {
                Run(seconds);
            }
            else if (Enum.TryParse(line, true, out KeyCode key) && Enum.IsDefined(key))
            {
                // Key names match in any case; IsDefined turns away numeric text such as "42",
                // which Enum.TryParse would accept.
                Press(key);
            }
            else
            {
                Console.WriteLine($"'{line}' is not a command");
                continue;
            }
            Console.WriteLine(Status());
        }
    }

    public static void Load()
    {
        // A fixed seed makes the spawner's random choices repeat between runs.
        Random.InitState(1);
        Time.timeScale = 1;
        Engine.scenes = new Action[] { Build };
        Engine.Load(0);
    }

    public static void Run(float seconds)
    {
        // Rounds seconds × 50 to a count of 0.02 s frames: 0.1 gives 5 frames, and anything under
        // 0.01 gives none.
        for (int i = 0; i < Math.Round(seconds * 50); i++)
        {
            Frame();
        }
    }

    public static void Press(KeyCode key)
    {
        // The key counts as down for this one frame only, since the engine clears keys at the
        // frame's end.
        Engine.Press(key);
        Frame();
    }

    static void Frame()
    {
        Engine.Frame(0.02f);
        // The spikes' clip: each trigger raises its spike into its lane for half a second.
        var spikes = All<ActionButtonAkar>()[0]._anim;
        for (int i = 0; i < 6; i++)
        {
            // Removing the trigger consumes it; a fresh trigger while the spike is raised keeps it
            // up until 0.5 s after that trigger.
            if (spikes[i].triggers.Remove(spikeTriggers[i]))
            {
                raisedUntil[i] = Time.time + 0.5f;
            }
            // Raised, a spike sits at height 0 six units out; lowered to -10, its 2.5 half height
            // cannot reach an enemy's 0.5 box at height 0, as 2.5 + 0.5 < 10.
            spikes[i].transform.position = Lane(i, 6, Time.time < raisedUntil[i] ? 0 : -10);
        }
    }

    static string Status()
    {
        var ui = UIManager.Instance;
        var shown = new[] { ui.skillHotkey, ui.hurtScreen, ui.deadScreen }.Where(s => s.activeSelf).Select(s => " " + s.name);
        var enemies = All<EnemyBehaviour>().Select(e => $" {LaneOf(e.transform.position)} {e.transform.position.magnitude:0.0}");
        var boss = All<BossBehaviour>().Select(b => $" | boss {b.hpBar.fillAmount:0.00}");
        return $"{Time.time:0.00}s | {string.Join(" | ", All<TMP_Text>().Select(t => t.text))} | hp {ui.hpBar.fillAmount:0.00} mp {ui.skillBar.fillAmount:0.00} | shown:{string.Concat(shown)} | enemies:{string.Concat(enemies)}{string.Concat(boss)}";
    }

    /// <summary>
    /// Finds only components on scene objects whose whole parent chain is active, so prefabs and
    /// hidden screens are skipped.
    /// </summary>
    public static T[] All<T>() => Object.FindObjectsOfType<T>();

    /// <summary>
    /// Rounds the angle from +z toward +x to sixths of a turn, adding 6 before the modulo so
    /// negatives land in 0–5; a point at -60° gives -1, then 5, read as D.
    /// </summary>
    public static KeyCode LaneOf(Vector3 p) => (KeyCode)(((int)Math.Round(Math.Atan2(p.x, p.z) / (Math.PI / 3)) + 6) % 6);

    /// <summary>
    /// The inverse of LaneOf: lane i lies i × 60° from +z toward +x, so Lane(0, 9) is (0, y, 9).
    /// </summary>
    static Vector3 Lane(int i, float distance, float y = 0) => new(distance * (float)Math.Sin(i * Math.PI / 3), y, distance * (float)Math.Cos(i * Math.PI / 3));

    static GameObject Obj(string name, GameObject parent = null, Vector3 position = default, bool active = true)
    {
        var go = new GameObject(name);
        // Parenting first makes the next line set a world position under the new parent.
        go.transform.parent = parent?.transform;
        go.transform.position = position;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Adds a component with its fields set as a scene file would: name, value, name, value...
    /// </summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        var c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            // Looks the field up on T, public or not; a misspelt name gives null and throws, and a
            // mistyped value makes SetValue throw. Values land before the object joins the scene,
            // so Awake sees them.
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
        }
        return c;
    }

    static GameObject Box(GameObject go, string tag, float x, float y)
    {
        go.tag = tag;
        Add<Collider>(go, "extents", new Vector3(x, y, x));
        return go;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static GameObject DeadBody(GameObject parent)
    {
        // Active only when standing alone: the enemy's body is an out-of-scene prefab, while the
        // boss's body starts hidden under the boss.
        var body = Obj("DeadBody", parent, default, parent == null);
        Add<BodyDead>(body, "_rigidbodies", new[] { Add<Rigidbody>(Obj("Head", body)), Add<Rigidbody>(Obj("Legs", body)) }, "upSpeed", 5f);
        return body;
    }

    /// <summary>
    /// Scene 0. Objects left out of the scene are prefabs.
    /// </summary>
    static void Build()
    {
        var tree = Box(Obj("Tree"), "Player", 1, 4);
        var manager = Obj("GameManager", null, Lane(0, 9));
        var lanes = Obj("Lanes");
        var canvas = Obj("Canvas");
        var audio = Obj("Audio");
        // Status prints the texts, and the tests read them, in this order.
        var texts = new[] { "Score", "HighScore", "Multiplier" }.Select(n => Add<TextMeshProUGUI>(Obj(n, canvas))).ToArray();
        var space = Obj("space", canvas, default, false);
        var gm = Add<GameManager>(manager, "anim", Add<Animator>(Obj("Combo", canvas)), "scoreText", texts[0], "hiScoreText", texts[1], "multiplierText", texts[2],
            "maxMp", 5f, "pressSpaceText", space, "ultimateSkillParticle", Obj("UltimateParticle", tree, default, false),
            "ultimateRoot", Obj("UltimateRoot", tree, default, false), "UltimateSkill", new UnityEvent(), "treePlayer", tree.transform);

        var blood = Obj("Blood");
        // Enemy, bullet, boss and blood never reach Engine.Add, so they stay out of the scene as
        // prefabs for Instantiate to copy.
        var enemy = Box(Obj("Enemy"), "Enemy", 0.5f, 0.5f);
        Add<EnemyBehaviour>(enemy, "speed", 5f, "rotationSpeed", 5f, "player", tree.transform, "deadBody", DeadBody(null), "bloodParticle", blood);
        var bullet = Box(Obj("Bullet"), "BulletDamage", 0.25f, 0.25f);
        Add<BulletProjectile>(bullet, "speed", 10f);
        var bossRoot = Obj("Boss");
        var boss = Box(Obj("BossBody", bossRoot), "Boss", 1.5f, 1.5f);
        Add<Animator>(boss);
        // The bullet point sits three units above the boss body, in the boss's clones as well.
        var bossBehaviour = Add<BossBehaviour>(boss, "hp", 20f, "maxHp", 20f, "bulletPoint", Obj("BulletPoint", boss, new Vector3(0, 3, 0)).transform,
            "hpBar", Add<Image>(Obj("HpBar", boss)), "bulletPrefab", bullet, "deadBody", DeadBody(boss), "realBody", Obj("RealBody", boss),
            "bossMusic", Clip("boss"), "bloodParticle", blood);
        var model = Obj("Model", boss);
        Add<BossAnimationEvent>(model, "bossBehaviour", bossBehaviour);
        // Every 2 seconds the model's Animator calls ResetJustGotAttacked, then Attack, on the
        // model's behaviours.
        Add<Animator>(model, "length", 2f, "events", new[] { "ResetJustGotAttacked", "Attack" });

        var spawners = Enumerable.Range(0, 6).Select(i => Obj("Spawner", lanes, Lane(i, 30))).ToArray();
        Add<EnemySpawner>(manager, "spawners", spawners, "enemy", enemy, "coolDown", 2f, "bossPrefab", bossRoot, "bossSpawnCoolDown", 15f);
        var spikes = Enumerable.Range(0, 6).Select(i => Box(Obj("Spike", lanes, Lane(i, 6, -10)), "Spike", 2.5f, 2.5f)).ToArray();
        // Each spike's Animator is kept in lane order, so Frame and the tests can index _anim by
        // lane.
        Add<ActionButtonAkar>(manager, "_anim", spikes.Select(s => { Add<Spike>(s, "gm", gm); return Add<Animator>(s); }).ToArray());
        Add<Debugging>(manager, "player", tree);
        Add<PlayerBehaviour>(tree, "maxHp", 100f, "gm", gm);
        Add<AudioManager>(audio, "audioSource", Add<AudioSource>(audio, "clip", Clip("theme")), "clip", new[] { Clip("hurt"), Clip("ultimate") });
        Add<UIManager>(canvas, "hpBar", Add<Image>(Obj("HpBar", canvas)), "skillBar", Add<Image>(Obj("SkillBar", canvas)), "deadScreen", Obj("dead", canvas, default, false),
            "skillHotkey", space, "hurtScreen", Obj("hurt", canvas, default, false), "scoreText", texts[0], "hiScoreText", texts[1]);
        // Only these roots are added; Engine.Add brings their children in with them.
        Array.ForEach(new[] { manager, tree, lanes, canvas, audio }, Engine.Add);
    }
}
