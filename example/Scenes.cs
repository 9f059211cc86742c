/*
 * Maps each scene name to a builder and rebuilds the engine from empty for the chosen one. Objects
 * are created active, so each behaviour's Awake and OnEnable run as soon as AddComponent adds it.
 * Fields that a scene file would fill are assigned right after, either directly or through
 * reflection for private ones. Prefabs are made inactive before their components are added, so
 * those components stay asleep until they are instantiated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code, as its scene file would: the LevelController first, the Managers
/// object, a camera, then the game's own objects. Sprites and clips are named blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// MainMenu builds only a Menu object on top of the common objects that Build always adds.
    /// </summary>
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>
    {
        ["MainMenu"] = () => Make("Menu").AddComponent<MainMenuController>(),
        ["DragAndDrop"] = DragAndDropScene,
        ["Mole"] = MoleScene,
        ["Palette"] = PaletteScene,
        ["Platformer"] = PlatformerScene,
        ["PressFast"] = PressFastScene,
        ["Simon"] = SimonScene,
        ["ThrowBall"] = ThrowBallScene,
        ["Trillero"] = TrilleroScene,
    };

    public static IEnumerable<string> Names => scenes.Keys;

    /// <summary>Empties the engine and builds the named scene; false when there is none.</summary>
    public static bool Build(string name)
    {
        // An unknown name returns before Engine.Reset, so the running scene is left untouched.
        if (!scenes.TryGetValue(name, out var build)) return false;
        Engine.Reset();
        // This only records the active scene name, which Show and the tests read back.
        SceneManager.LoadScene(name);
        // The level object is added before any game object, and every game object comes later from
        // build(), so each game's OnEnable has run before the first frame starts the level.
        Make("Level").AddComponent<LevelController>();
        var managers = Make("Managers");
        managers.AddComponent<PlayerManager>();
        // PlayerManager's Awake has already run at this point, so instance is set and lifes is
        // full before the settings are wired.
        var settings = managers.AddComponent<SettingsController>();
        settings.audioSource = managers.AddComponent<AudioSource>();
        settings.winSound = Named<AudioClip>("win");
        settings.bubblePop = Named<AudioClip>("pop");
        managers.AddComponent<ScenesManager>();
        Make("Camera").AddComponent<Camera>();
        // The game's own objects come last, after the shared managers already exist.
        build();
        return true;
    }

    static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged")
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }

    /// <summary>An inactive object, as a prefab is: never found, updated or woken.</summary>
    static GameObject Prefab(string name, string tag = "Untagged")
    {
        var prefab = Make(name, 0, 0, tag);
        prefab.SetActive(false);
        return prefab;
    }

    /// <summary>
    /// Clips and sprites carry only a name, which the printed sound lines and the tests compare
    /// against.
    /// </summary>
    static T Named<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    /// <summary>A private [SerializeField] value, set the way a scene file would.</summary>
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    static void DragAndDropScene()
    {
        Make("Controller").AddComponent<DragAndDropController>();
        // Two red pieces and one blue piece sit at y 100, each with an 80 by 80 box. The tuple
        // also names the private flag that marks each piece's colour.
        foreach (var (name, x, tag, flag) in new[] { ("Red1", 100, "RedPiece", "_redPiece"), ("Red2", 200, "RedPiece", "_redPiece"), ("Blue1", 300, "BluePiece", "_bluePiece") })
        {
            var piece = Make(name, x, 100, tag);
            piece.AddComponent<Image>();
            piece.AddComponent<BoxCollider2D>().size = new Vector2(80, 80);
            // Set finds the private field by reflection. A misspelled field name makes GetField
            // return null, and the call then throws NullReferenceException.
            Set(piece.AddComponent<DragAndDrop>(), flag, true);
        }
        // The zones sit at y 400 with 200 by 200 boxes, centred at x 100 and x 400.
        foreach (var (name, x, flag) in new[] { ("RedZone", 100, "_redZone"), ("BlueZone", 400, "_blueZone") })
        {
            var zone = Make(name, x, 400);
            zone.AddComponent<BoxCollider2D>().size = new Vector2(200, 200);
            Set(zone.AddComponent<MatchZone>(), flag, true);
        }
    }

    static void MoleScene()
    {
        Make("Moles").AddComponent<MoleController>();
        for (int i = 1; i <= 3; i++)
        {
            var mole = Make("Mole" + i);
            // The holes are at x = i * 3 - 6, which gives -3, 0 and 3, all at y -1.
            mole.transform.parent = Make("Hole" + i, i * 3 - 6, -1).transform;
            // Each mole starts 2.56 below its hole, at world y -3.56. The tests treat a
            // localPosition.y of 0 as risen.
            mole.transform.localPosition = new Vector3(0, -2.56f, 0);
            mole.AddComponent<SpriteRenderer>();
            mole.AddComponent<BoxCollider2D>();
            var animator = mole.AddComponent<Animator>();
            var script = mole.AddComponent<Mole>();
            script.animator = animator;
            script.allySprite = Named<Sprite>("ally");
            script.enemySprite = Named<Sprite>("enemy");
            script.allySpriteExplode = Named<Sprite>("explode");
        }
    }

    static void PaletteScene()
    {
        // The palette is an inactive template, so its PaletteController never wakes until it is
        // cloned.
        var palette = Prefab("Palette");
        palette.AddComponent<PaletteController>();
        palette.AddComponent<BoxCollider2D>().size = new Vector2(2, 0.5f);
        Make("PaletteReference").AddComponent<PaletteReferenceController>().palettePrefab = palette;
        // The ball starts at (0, 5) with the BouncingBall tag and only a body, with no collider.
        Make("Ball", 0, 5, "BouncingBall").AddComponent<Rigidbody2D>();
    }

    static void PlatformerScene()
    {
        var player = Make("Player");
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<LineRenderer>();
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<PlatformerThrowable>().sticky = Named<AudioClip>("sticky");
        // Umbrella, Spikes and WinZone differ only in position and tag, and Spikes alone also
        // carries a Pincho script.
        Make("Umbrella", 4, 2, "Sticky").AddComponent<BoxCollider2D>();
        var spikes = Make("Spikes", 0, -4, "Pinchito");
        spikes.AddComponent<BoxCollider2D>();
        spikes.AddComponent<Pincho>();
        Make("WinZone", 8, 4, "WinZone").AddComponent<BoxCollider2D>();
    }

    static void PressFastScene()
    {
        var runner = Make("Runner");
        runner.AddComponent<SpriteRenderer>();
        var controller = Make("PressFast").AddComponent<PressFastController>();
        controller.player = runner;
        controller.animator = runner.AddComponent<Animator>();
        // maxPosition is read after AddComponent has woken the controller, so the finish line goes
        // wherever the controller's initialised value puts it.
        controller.finishLine = Make("FinishLine", controller.maxPosition, 0).transform;
    }

    static void SimonScene()
    {
        var simon = Make("Simon").AddComponent<SimonGame2D>();
        simon.clin = Named<AudioClip>("clin");
        // The four pieces sit at the corners (±2, ±2). The array holds their SpriteRenderers in
        // the order Green, Red, Yellow, Blue.
        simon.pieces = new[] { ("Green", -2, 2), ("Red", 2, 2), ("Yellow", -2, -2), ("Blue", 2, -2) }.Select(spot =>
        {
            var piece = Make(spot.Item1, spot.Item2, spot.Item3);
            piece.AddComponent<BoxCollider2D>();
            piece.AddComponent<SimonPiece>();
            return piece.AddComponent<SpriteRenderer>();
        }).ToArray();
    }

    static void ThrowBallScene()
    {
        Make("ThrowBall").AddComponent<ThrowBallController>();
        foreach (var (name, x) in new[] { ("Target1", -3), ("Target2", 3) })
        {
            var target = Make(name, x, 4);
            target.AddComponent<BoxCollider2D>();
            var controller = target.AddComponent<TargetController>();
            controller.spriteRenderer = target.AddComponent<SpriteRenderer>();
            controller.spriteRenderer.sprite = Named<Sprite>("target");
            controller.brokenSprite = Named<Sprite>("broken");
        }
        // The bubble template is tagged ThrowableBubble and stays inactive. The spawner clones it.
        var bubble = Prefab("Bubble", "ThrowableBubble");
        bubble.AddComponent<Rigidbody2D>();
        bubble.AddComponent<LineRenderer>();
        bubble.AddComponent<BoxCollider2D>();
        bubble.AddComponent<Throwable>();
        var spawner = Make("BallSpawner").AddComponent<BallSpawner>();
        spawner.prefab = bubble;
        spawner.position = new Vector3(0, -3, 0);
        // Spawn runs once during the build, before any frame.
        spawner.Spawn();
    }

    static void TrilleroScene()
    {
        var trillero = Make("Trillero").AddComponent<TrilleroController>();
        trillero.ball = Make("Ball");
        trillero.ball.AddComponent<SpriteRenderer>();
        trillero.cups = new GameObject[3];
        trillero.spawns = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // Each spawn point and its cup share x = i * 3 - 3, which gives -3, 0 and 3.
            trillero.spawns[i] = Make("Spawn" + (i + 1), i * 3 - 3, 0).transform;
            trillero.cups[i] = Make("Cup" + (i + 1), i * 3 - 3, 0);
            trillero.cups[i].AddComponent<BoxCollider2D>();
        }
    }
}
