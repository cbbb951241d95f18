/*
 * Builds the whole playable level in code and hands it to the host. Load subscribes a sceneLoaded
 * handler and requests the scene. The Engine.Frame that follows destroys the old objects at its
 * end, then runs the handler, which constructs a new Level and stores it in Current. The
 * constructor creates each object through small helpers: Box for collider objects, Prefab for
 * inactive bullets, and Bar, Hidden and Sound for UI and audio. It wires the results into the
 * fields of GameManager, the enemies, the bosses and PlayerController, and Status reads those same
 * fields back as one line of text.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does a scene's part: builds one level from the game's classes and fills their inspector fields.
/// Every build index gets this level, built again on each scene load. Along the ground, from the
/// left: the edge over the KillZ (x -6), the player (0), a WaterDot area (3), a Checkpoint (8), a
/// MovingPlatform above the ground (12 to 15), an EnemyAI (20), a shooterAI (28), a HealthPotion
/// (33), an EarthEnemy (35), the FireBoss (42) and the WaterBoss (52).
/// </summary>
public class Level
{
    /// <summary>
    /// Replaced on every scene load, after the previous level's objects have been destroyed; it is
    /// null until the first Engine.Frame in Load returns.
    /// </summary>
    public static Level Current;

    public PlayerController player;
    public CharacterController2D controller;
    public GameManager gameManager;
    public LoadLevelUtil loadLevelUtil;
    public GameObject camera;
    public MovingPlatform platform;
    public GameObject potion;
    public GameObject checkpoint;
    public EnemyAI enemy;
    public shooterAI shooter;
    public EnemyAI earthEnemy;
    public WaterBoss waterBoss;
    public FireBoss fireBoss;

    /// <summary>Loads the first scene; this level is built on it and on every later load.</summary>
    public static void Load(int buildIndex)
    {
        // The handler is never removed, so every later LoadScene, whatever its index or name,
        // builds this same level again.
        SceneManager.sceneLoaded += scene => Current = new Level();
        SceneManager.LoadScene(buildIndex);
        // The load only completes at the end of this frame, so Current is set here, but the new
        // objects' Start methods run on the next Frame, since this frame's behaviour list was
        // taken before they existed.
        Engine.Frame();
    }

    /// <summary>
    /// Objects enter Engine.objects in creation order, and Engine.Frame calls Start and Update in
    /// that order, so the managers' behaviours run before the enemies' and the player's each frame.
    /// </summary>
    Level()
    {
        var managers = new GameObject("GameManager");
        gameManager = managers.AddComponent<GameManager>();
        loadLevelUtil = managers.AddComponent<LoadLevelUtil>();
        // Solid ground spanning x -6 to 70 with its top at y 0; being non-trigger, it is what
        // CharacterController2D.move stands the player on.
        Box("Ground", "Untagged", new Vector3(32, -0.5f, 0), new Vector2(76, 1), false);
        // Trigger strip over y -9 to -7 and x -70 to 130, so anything falling off the ground's
        // left edge enters it.
        Box("KillZ", "KillZ", new Vector3(30, -8, 0), new Vector2(200, 2), true).AddComponent<KillZController>();
        Box("WaterDot", "WaterDot", new Vector3(3, 1, 0), new Vector2(2, 2), true);
        potion = Box("HealthPotion", "HealthPotion", new Vector3(33, 0.5f, 0), new Vector2(0.5f, 0.5f), true);
        potion.AddComponent<PotionScript>();
        checkpoint = Box("Checkpoint", "Checkpoint", new Vector3(8, 1, 0), new Vector2(0.5f, 2), true);
        checkpoint.AddComponent<PotionScript>();
        // A solid box over x 11 to 13 and y 1.5 to 1.7: the player, y 0 to 1, walks under it and
        // can land on its top at 1.7.
        platform = Box("MovingPlatform", "MovingPlatform", new Vector3(12, 1.6f, 0), new Vector2(2, 0.2f), false).AddComponent<MovingPlatform>();
        platform.endPosition = new Vector3(3, 0, 0);

        // One inactive bullet shared by both shooters; inactive, it takes no trigger pass and no
        // Update, while Instantiate makes active copies of it.
        var bullet = Prefab("Bullet", 0.5f);
        // Enemies are triggers, so move never blocks the player at them; contact reaches both
        // objects as OnTriggerEnter2D, then OnTriggerStay2D while they still overlap.
        enemy = Box("EnemyAI", "Enemy", new Vector3(20, 0.5f, 0), new Vector2(1, 1), true).AddComponent<EnemyAI>();
        enemy.endPosition = new Vector3(3, 0, 0);
        enemy.isShooter = true;
        enemy.bulletPrefab = bullet;
        shooter = Box("shooterAI", "Enemy", new Vector3(28, 0.5f, 0), new Vector2(1, 1), true).AddComponent<shooterAI>();
        shooter.endPosition = new Vector3(3, 0, 0);
        shooter.isShooter = true;
        shooter.bulletPrefab = bullet;
        // The same EnemyAI class as the first enemy, told apart by its EarthEnemy tag; isShooter
        // and bulletPrefab keep their defaults.
        earthEnemy = Box("EarthEnemy", "EarthEnemy", new Vector3(35, 0.5f, 0), new Vector2(1, 1), true).AddComponent<EnemyAI>();
        earthEnemy.endPosition = new Vector3(2, 0, 0);
        // A 1 by 2 box centred at y 1 spans y 0 to 2, standing on the ground's top.
        fireBoss = Box("FireBoss", "FireEnemy", new Vector3(42, 1, 0), new Vector2(1, 2), true).AddComponent<FireBoss>();
        fireBoss.bulletPrefab = Prefab("FireBossBullet", 0.5f);
        fireBoss.bigBulletPrefab = Prefab("FireBigBullet", 1);
        fireBoss.healthBar = Bar("FireBossHealthBar");
        waterBoss = Box("WaterBoss", "WaterEnemy", new Vector3(52, 1, 0), new Vector2(1, 2), true).AddComponent<WaterBoss>();
        waterBoss.bulletPrefab = Prefab("WaterBossBullet", 0.5f);
        waterBoss.bigBulletPrefab = Prefab("WaterBigBullet", 1);
        waterBoss.healthBar = Bar("WaterBossHealthBar");

        // The player's box spans y 0 to 1, its bottom on the ground's top within the controller's
        // skin, so the first move already finds it grounded.
        var body = Box("Player", "Player", new Vector3(0, 0.5f, 0), new Vector2(1, 1), true);
        controller = body.AddComponent<CharacterController2D>();
        body.AddComponent<Animator>();
        player = body.AddComponent<PlayerController>();
        var sword = Box("Sword", "Untagged", new Vector3(0.75f, 0.5f, 0), new Vector2(0.5f, 0.5f), true);
        // Setting parent keeps the world position, leaving a local offset of (0.75, 0); when the
        // player's localScale.x is -1, the sword is mirrored to x = player x - 0.75.
        sword.transform.parent = body.transform;
        sword.AddComponent<SwordAttack>();
        player.swordTrigger = sword.GetComponent<BoxCollider2D>();
        // Made after the player, so that it follows the player's position of the same frame.
        camera = new GameObject("Main Camera") { tag = "MainCamera" };
        // CameraFollow2D changes only x and y, so this z of -10 is kept for the whole level.
        camera.transform.position = new Vector3(0, 0.5f, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow2D>();
        player.camera = camera;
        player.healthBar = Bar("HealthBar");
        player.earthShieldBar = Bar("EarthShieldBar");
        player.waterShieldBar = Bar("WaterShieldBar");
        player.fireShieldBar = Bar("FireShieldBar");
        player.activeShieldText = new GameObject("ActiveShieldText").AddComponent<Text>();
        player.activeShieldText.text = "No Shield Active";
        player.earthShieldSprite = Hidden("EarthShieldSprite");
        player.waterShieldSprite = Hidden("WaterShieldSprite");
        player.fireShieldSprite = Hidden("FireShieldSprite");
        player.JumpSound = Sound("JumpSound");
        player.attackSound = Sound("AttackSound");
        player.healthPickUp = Sound("HealthPickUp");
        player.EnemyHit = Sound("EnemyHit");
        player.PlayerDamageSound = Sound("PlayerDamageSound");
        // These panels start inactive; Status lists a panel only while its activeSelf is true.
        player.DamageScreen = Hidden("DamageScreen");
        player.gameOverPanel = Hidden("GameOverPanel");
        player.PausePanel = Hidden("PausePanel");
        player.gameManager = gameManager;
        player.delayTime = 2;
    }

    /// <summary>
    /// Centres a box collider of the given size on position, so size (2, 2) at (3, 1) covers x 2 to
    /// 4 and y 0 to 2; trigger chooses between a solid that move stops at and an overlap-only
    /// trigger.
    /// </summary>
    static GameObject Box(string name, string tag, Vector3 position, Vector2 size, bool trigger)
    {
        var thing = new GameObject(name) { tag = tag };
        thing.transform.position = position;
        var box = thing.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return thing;
    }

    /// <summary>A bullet prefab: inactive, tagged with its kind.</summary>
    static GameObject Prefab(string tag, float size)
    {
        // Name and tag are both the kind; Instantiate appends (Clone) to the name but copies the
        // tag.
        var bullet = Box(tag, tag, Vector3.zero, new Vector2(size, size), true);
        bullet.AddComponent<ProjectileMovement>();
        bullet.SetActive(false);
        return bullet;
    }

    /// <summary>A UI bar, 256 by 32.</summary>
    static GameObject Bar(string name)
    {
        var bar = new GameObject(name);
        // Adding the RectTransform replaces the object's Transform, so transform is then this
        // RectTransform and Width can read its sizeDelta.
        bar.AddComponent<RectTransform>().sizeDelta = new Vector2(256, 32);
        return bar;
    }

    static GameObject Hidden(string name)
    {
        var hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    static AudioSource Sound(string name) => new GameObject(name).AddComponent<AudioSource>();

    /// <summary>One line: what the host shows of the game after a command.</summary>
    public string Status()
    {
        var position = player.transform.position;
        var panels = new[] { player.DamageScreen, player.gameOverPanel, player.PausePanel }.Where(p => p.activeSelf).Select(p => p.name);
        // != null uses Object's equality, so destroyed enemies drop out of the list.
        var enemies = new MonoBehaviour[] { enemy, shooter, earthEnemy }.Where(e => e != null)
            .Select(e => $"{e.name} x {e.transform.position.x:F2} scale {e.transform.localScale.x}");
        var sounds = new[] { player.JumpSound, player.attackSound, player.healthPickUp, player.EnemyHit, player.PlayerDamageSound }
            .Where(s => s.timesPlayed > 0).Select(s => $"{s.name} {s.timesPlayed}");
        // Boss bars are reported by localScale.x, 1.00 while untouched, whereas player bars are
        // reported by their sizeDelta width.
        var bosses = new (MonoBehaviour, GameObject)[] { (fireBoss, fireBoss.healthBar), (waterBoss, waterBoss.healthBar) }
            .Where(b => b.Item1 != null).Select(b => $"{b.Item1.name} {b.Item2.transform.localScale.x:F2}");
        var animator = player.GetComponent<Animator>();
        // A localScale.x of 0 or below reads as left; animator parameters never set read as 0 and
        // false.
        return $"{SceneManager.GetActiveScene().name} | player ({position.x:F2}, {position.y:F2}) facing {(player.transform.localScale.x > 0 ? "right" : "left")}" +
            $" grounded {controller.isGrounded} running {animator.GetFloat("Running")} jumping {animator.GetFloat("Jumping")} attacking {animator.GetBool("IsAttacking")}" +
            $" | camera ({camera.transform.position.x:F2}, {camera.transform.position.y:F2}) | health {Width(player.healthBar)}" +
            $" | {player.activeShieldText.text}: earth {Width(player.earthShieldBar)} water {Width(player.waterShieldBar)} fire {Width(player.fireShieldBar)}" +
            $" | panels [{string.Join(", ", panels)}] | checkpoint {GameManager.checkpointPosition} | time {Time.timeScale}" +
            $" | enemies [{string.Join(", ", enemies)}] | bosses [{string.Join(", ", bosses)}]" +
            $" | bullets at x [{string.Join(", ", Object.FindObjectsOfType<ProjectileMovement>().Select(b => b.transform.position.x.ToString("F2")))}] | sounds played [{string.Join(", ", sounds)}]";
    }

    /// <summary>
    /// Rounds to whole units: a width of 127.6 prints as 128.
    /// </summary>
    static string Width(GameObject bar) => bar.GetComponent<RectTransform>().sizeDelta.x.ToString("F0");
}
