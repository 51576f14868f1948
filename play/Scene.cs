// Builds the scene and its prefabs in code, wired as Unity's inspector would set them; art is a
// blank SpriteRenderer. play/ and the tests both start from here.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the two objects play/ needs that are not reachable through GameManager's fields.
/// </summary>
public class Scene
{
    public GameManager gameManager;
    public GameObject startButton;

    /// <summary>
    /// Every new GameObject registers itself in Engine.scene, and Engine.Prefab takes templates
    /// back out. So only what never goes through Prefab is live when the first frame runs.
    /// </summary>
    public static Scene Build(bool forAndroid = false)
    {
        // Empties the previous scene and resets routines, touching colliders, keys, touches, time
        // and the quit flag. This lets Build be called again for a fresh game.
        Engine.Clear();
        // playerHP is static on GameManager, so Engine.Clear leaves it as the last game set it.
        GameManager.playerHP = 3; // as at a new start of the program
        Input.mousePosition = new Vector3(960, 540, 0); // the screen's centre, over the player

        var camera = Make("Main Camera", tag: "MainCamera");
        camera.AddComponent<Camera>();
        // At 11 above the origin, turned 90 degrees about x, the camera's forward (0,0,1) becomes
        // (0,-1,0). It looks straight down on the x-z plane, with screen up along +z.
        camera.transform.position = new Vector3(0, 11, 0);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);

        // Effect returns a template already out of the scene. The other templates below leave the
        // scene through Engine.Prefab, either where they are used or in the level loop near the
        // end.
        var splash = Effect("Splash", 0.5f);
        var bullet = Make("Bullet", tag: "Bullet");
        bullet.AddComponent<BulletMovement>();
        bullet.AddComponent<BoxCollider>();
        var enemyBullet = Make("EnemyBullet", tag: "Hostile");
        enemyBullet.AddComponent<BulletMovement>();
        enemyBullet.AddComponent<BoxCollider>();

        // The player is not a template: it stays live at the origin from the first frame, and only
        // its bullet is taken out.
        var player = Make("Player", tag: "Player");
        player.AddComponent<PlayerController>().bulletPrefab = Engine.Prefab(bullet);
        player.AddComponent<BoxCollider>();
        Sprite("PlayerSprite", player.transform);
        Make("TargetPos");

        // Hostile tags the object Hostile and gives it a unit BoxCollider before adding the
        // script.
        var word = Hostile<MoveTowardsScript>("Word");
        word.splashFX = splash;
        var obstacle = Hostile<ObstacleMovement>("Obstacle");
        obstacle.splashPrefab = splash;
        var split = Hostile<BamSplitBehaviour>("SplitShot");
        var part = Hostile<BamSplitBehaviour>("SplitShotPart");
        // Overlap tests multiply half sizes by localScale, so the part's collider shrinks with it
        // to 0.6.
        part.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        foreach (var shot in new[] { split, part })
            (shot.splashFX, shot.transform.rotation) = (splash, Quaternion.Euler(0, 180, 0));
        // The level list holds only the split shot, so the part is taken out of the scene here.
        // Both children copy the same template, so each Instantiate makes a separate shot.
        split.child0 = split.child1 = Engine.Prefab(part.gameObject);

        var clock = Make("ClockBomb", tag: "Hostile");
        Sprite("ClockFace", clock.transform);
        Sprite("middlepart", clock.transform);
        var hand = Make("Hand", clock.transform, "Hostile");
        // The hand's and tip's colliders start disabled, and Engine.Frame skips disabled
        // colliders, so they hit nothing while they stay so.
        hand.AddComponent<CapsuleCollider>().enabled = false;
        hand.AddComponent<ClockBehaviour>().splashPrefab = splash;
        var tip = Make("HandTip", hand.transform, "Hostile");
        // The tip sits 2 along the hand's local z, so its world position swings at radius 2 as the
        // hand's rotation changes.
        tip.transform.localPosition = new Vector3(0, 0, 2);
        tip.AddComponent<BoxCollider>().enabled = false;
        Sprite("HandSprite", tip.transform);

        var fairy = Make("Fairy");
        // The only template with a Rigidbody, so the engine moves the fairy by its velocity every
        // frame.
        fairy.AddComponent<Rigidbody>();
        fairy.AddComponent<BoxCollider>();
        fairy.AddComponent<FairyBehaviour>().bubbleFXred = Effect("RedBubble", 1);
        Sprite("FairySprite", fairy.transform);

        var gun = Make("Gun");
        gun.AddComponent<GunBehaviour>().bulletPrefab = Engine.Prefab(enemyBullet);

        var squash = Make("Squash");
        squash.AddComponent<SquashBehaviour>();
        foreach (var x in new[] { -2, 2 })
        {
            // Two halves at x -2 and 2 from the Squash's centre, each with its own collider tagged
            // Hostile. The Squash root itself is untagged and has no collider.
            var half = Make(x < 0 ? "SquashLeft" : "SquashRight", squash.transform, "Hostile");
            half.transform.localPosition = new Vector3(x, 0, 0);
            half.AddComponent<BoxCollider>();
            Sprite("HalfSprite", half.transform);
        }

        var notes = Make("NoteSpawner");
        notes.AddComponent<NoteSpawner>().notePrefab = Effect("Note", 2);

        var gate = Make("WarpGate");
        gate.transform.rotation = Quaternion.Euler(90, 0, 0);
        gate.AddComponent<SpriteRenderer>();
        gate.AddComponent<FadeIn>();
        gate.AddComponent<BoxCollider>();
        gate.AddComponent<WarpGate>().whiteCurtain = Effect("WhiteCurtain", 2);

        var prepare = Make("PrepareLightSpeed");
        // The three Stopper objects differ only in their flags: none set, starter, or starter2.
        prepare.AddComponent<Stopper>();
        var go = Make("LightSpeedGo");
        go.AddComponent<Stopper>().starter = true;
        var endScreens = Make("EndScreens");
        endScreens.AddComponent<Stopper>().starter2 = true;

        var boss = Hostile<ClockBoss>("ClockBoss");
        boss.splashFX = splash;
        // The boss's box is 6 wide in x, 1 high and 2 deep, against the unit boxes of the other
        // hostiles.
        boss.GetComponent<BoxCollider>().size = new Vector3(6, 1, 2);
        Sprite("BossFace", boss.transform);
        boss.numbers = Enumerable.Range(1, 12).Select(n =>
        {
            var number = Sprite("Number" + n, boss.transform);
            // Number n is 3 from the face's centre at 30n degrees about y. Number3 at 90 degrees
            // sits at (3,0,0), and Number12 at 360 degrees at (0,0,3).
            number.transform.localPosition = Quaternion.Euler(0, 30 * n, 0) * new Vector3(0, 0, 3);
            number.AddComponent<NumberShot>();
            number.AddComponent<BoxCollider>();
            var selfDestruct = number.AddComponent<SelfDestruct>();
            (selfDestruct.timer, selfDestruct.enabled) = (3, false);
            return number;
        }).ToArray();
        foreach (var name in new[] { "Eyes", "Pupils", "Heart" })
            Sprite(name, boss.transform);

        var ender = Make("GameEnder");
        ender.AddComponent<SpriteRenderer>();
        ender.AddComponent<GameEnder>();

        var tonAn = Fading("TonAn");
        tonAn.AddComponent<PositionCorrection>().desiredPos = new Vector3(0, 0, 8);

        var background = Make("Background");
        background.AddComponent<Renderer>();
        var startButton = Make("StartButton");
        var manager = Make("GameManager");
        manager.AddComponent<AudioSource>();
        var gm = manager.AddComponent<GameManager>();
        (gm.backGroundObject, gm.bubblePrefab, gm.shootingInterval, gm.forAndroid) = (background, Effect("Bubble", 1), 0.25f, forAndroid);
        gm.tonAnSprite = Engine.Prefab(tonAn);
        // Three lanes at x -3, 0 and 3, all at z 20, well up the screen from the player at the
        // origin.
        gm.spawnPositions = new[] { new Vector3(-3, 0, 20), new Vector3(0, 0, 20), new Vector3(3, 0, 20) };
        (gm.restartButton, gm.quitButton) = (Make("RestartButton", active: false), Make("QuitButton", active: false));
        (gm.pauseButton, gm.continueButton) = (Make("PauseButton"), Make("ContinueButton", active: false));
        // Three health segments, one per starting point of playerHP, each with a HealthFill child.
        gm.healthBar = Enumerable.Range(1, 3).Select(n => Make("Health" + n)).ToArray();
        foreach (var segment in gm.healthBar)
            Make("HealthFill", segment.transform);
        // One fading template per entry of gm.scores, in the same order, so scoreSprites[i] goes
        // with scores[i].
        gm.scoreSprites = gm.scores.Select(score => Engine.Prefab(Fading("Score" + score))).ToArray();
        gm.scoreText = Make("ScoreText").AddComponent<Text>();

        // The level: each kind in turn, a second round, the end screens, the gun again for the boss, the game ender.
        GameObject w = word.gameObject, o = obstacle.gameObject, s = split.gameObject;
        // 35 entries, indices 0 to 34: the end screens are 30, the boss 32, the ender 33, and
        // index 34 is null.
        gm.correspondingObject = new[] { w, o, s, clock, fairy, gun, squash, notes, gate, prepare, go,
            w, o, s, w, o, gun, clock, s, fairy, squash, w, o, s, gun, w, o, notes, s, w,
            endScreens, go, boss.gameObject, ender, null };
        // Entry i is due at 2 + 3i seconds of 44100 samples, with 32 seconds more after index 32.
        // Index 0 gives 88200 (2 s), the boss at 32 gives 44100 × 98 = 4321800, and index 33 gives
        // 44100 × 133 = 5865300.
        gm.WEBGLSamplePositions = gm.correspondingObject.Select((_, i) => 44100 * (2 + 3 * i + (i > 32 ? 32 : 0))).ToArray();
        // Each Android position is 22050 samples, half a second, later than the WebGL one.
        gm.ANDROIDSamplePositions = gm.WEBGLSamplePositions.Select(sample => sample + 22050).ToArray();
        // Kinds listed more than once are taken out again, and Remove of an absent object changes
        // nothing.
        foreach (var prefab in gm.correspondingObject.Where(p => p != null))
            Engine.Prefab(prefab);

        // A zero-length frame: every enabled live script gets Start, then Update, with Time.time
        // still 0.
        Engine.Frame(0); // the scene loads
        return new Scene { gameManager = gm, startButton = startButton };
    }

    // Runs frames at 60 a second until the time is up or the game quits.
    public void Run(float seconds)
    {
        // Frames count real seconds: "wait 1" runs 60 frames even when Time.timeScale is 0 and
        // game time stands still. A negative time runs none.
        for (int frame = 0; frame < Math.Round(seconds * 60) && !Application.quitCalled; frame++)
            Engine.Frame(1 / 60f);
    }

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", bool active = true)
    {
        var made = new GameObject(name) { tag = tag };
        // Every parent here is still at the origin and unturned when its children are made.
        // Because the parent setter keeps world position, each child's local position starts at
        // zero too.
        made.transform.parent = parent;
        // An inactive object is still in Engine.scene, but Live() and so every frame skip it.
        made.SetActive(active);
        return made;
    }

    static GameObject Sprite(string name, Transform parent = null)
    {
        var sprite = Make(name, parent);
        sprite.AddComponent<SpriteRenderer>();
        return sprite;
    }

    static GameObject Effect(string name, float timer)
    {
        var effect = Sprite(name);
        // Every effect is a sprite with a SelfDestruct timer, returned already out of the scene.
        effect.AddComponent<SelfDestruct>().timer = timer;
        return Engine.Prefab(effect);
    }

    /// <summary>
    /// Unlike Effect, this leaves the object in the scene; TonAn and the score sprites are passed
    /// to Engine.Prefab by their callers.
    /// </summary>
    static GameObject Fading(string name)
    {
        var fading = Sprite(name);
        fading.AddComponent<FadeIn>().setTimer = true;
        return fading;
    }

    static T Hostile<T>(string name) where T : MonoBehaviour, new()
    {
        var hostile = Make(name, tag: "Hostile");
        hostile.AddComponent<BoxCollider>();
        return hostile.AddComponent<T>();
    }
}
