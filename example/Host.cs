/*
 * Reads commands from standard input until input ends or Application.quitting fires, and passes
 * each line to Run, which splits it into words and dispatches on the first. Time moves only in
 * wait, click and key, through Engine.Step with one fixed frame length. The mouse, press and
 * release commands only change Input state, which the next frame will see. Objects are looked up
 * by name among active ones, and any failure becomes one printed line, so a bad command never ends
 * the loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of Unity: builds the named scene, runs frames of 0.02 s and turns typed lines
/// into the pointer, buttons, UI drags, UI button clicks and contacts that Unity would deliver.
/// </summary>
public static class Host
{
    /// <summary>
    /// Every frame the host runs is this long, so "wait 1" becomes Math.Round(1 / 0.02) = 50 steps.
    /// </summary>
    const float Frame = 0.02f;
    static bool quit;

    public static void Main(string[] args)
    {
        if (args.Length == 0 || !Scenes.Build(args[0]))
        {
            Console.WriteLine("Usage: dotnet run --project example -- <" + string.Join("|", Scenes.Names) + ">");
            return;
        }
        // The flag is checked before the next line is read, so a script that quits stops the loop
        // after the current command.
        Application.quitting += () => quit = true;
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>Carries out one typed command; whatever goes wrong is printed on one line.</summary>
    public static void Run(string line)
    {
        // Repeated spaces give no empty words, so "  mouse  1 2" reads the same as "mouse 1 2".
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            Command(words);
        }
        catch (KeyNotFoundException e)
        {
            // Only Find throws this, and its message already names the object, so the type name is
            // left off.
            Console.WriteLine(e.Message);
        }
        catch (Exception e)
        {
            // A command with too few words lands here, as IndexOutOfRangeException from words[1].
            // A number that does not parse lands here as FormatException.
            Console.WriteLine($"{e.GetType().Name}: {e.Message}");
        }
    }

    static void Command(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                // A zero or negative time rounds to no steps at all. For example, 0.1 / 0.02 gives
                // 5 steps.
                for (int i = (int)Math.Round(Number(words[1]) / Frame); i > 0; i--) Engine.Step(Frame);
                break;
            case "mouse":
                Input.mousePosition = Point(words, 1);
                break;
            case "press":
                Input.PressMouse();
                break;
            case "release":
                Input.ReleaseMouse();
                break;
            // The press is held for exactly one frame and the release is seen in the next one, so
            // scripts that poll Input each frame get both edges in separate frames.
            case "click":
                Input.mousePosition = Point(words, 1);
                Input.PressMouse();
                Engine.Step(Frame);
                Input.ReleaseMouse();
                Engine.Step(Frame);
                break;
            case "key":
                // The optional count defaults to 1. "key Jump 3" gives three presses, each
                // followed by its own frame.
                for (int i = words.Length > 2 ? int.Parse(words[2]) : 1; i > 0; i--)
                {
                    Input.PressButton(words[1]);
                    Engine.Step(Frame);
                }
                break;
            // The three handlers run back to back with no frame between them and share one empty
            // event data. A piece that lacks a handler simply skips that call.
            case "drag":
                var piece = Find(words[1]);
                var data = new PointerEventData();
                piece.GetComponent<IBeginDragHandler>()?.OnBeginDrag(data);
                Input.mousePosition = Point(words, 2);
                piece.GetComponent<IDragHandler>()?.OnDrag(data);
                piece.GetComponent<IEndDragHandler>()?.OnEndDrag(data);
                break;
            case "touch":
                // Triggers receive the other object's Collider2D, which is null when the other has
                // none.
                Contact(words, "OnTriggerEnter2D", other => other.GetComponent<Collider2D>());
                break;
            case "leave":
                Contact(words, "OnTriggerExit2D", other => other.GetComponent<Collider2D>());
                break;
            case "hit":
                // Collisions receive a Collision2D that carries only the other GameObject.
                Contact(words, "OnCollisionEnter2D", other => new Collision2D { gameObject = other });
                break;
            case "call":
                Find(words[1]).SendMessage(words[2]);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine($"Unknown command: {words[0]}");
                break;
        }
    }

    /// <summary>Each of the two objects gets the message with what it touches of the other.</summary>
    static void Contact(string[] words, string message, Func<GameObject, object> of)
    {
        // Both names are resolved before any message is sent, so a missing name throws before
        // either object is told anything.
        GameObject first = Find(words[1]), second = Find(words[2]);
        first.SendMessage(message, of(second));
        second.SendMessage(message, of(first));
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>The typed X Y that start at that word, as a pointer position.</summary>
    static Vector3 Point(string[] words, int at) => new Vector3(Number(words[at]), Number(words[at + 1]), 0);

    /// <summary>
    /// Inactive objects, such as prefabs, never match. When two active objects share a name, the
    /// first one in Engine.Objects wins.
    /// </summary>
    public static GameObject Find(string name) =>
        Engine.Objects.FirstOrDefault(o => o.activeSelf && o.name == name) ?? throw new KeyNotFoundException($"No object named {name}");

    static void Show()
    {
        foreach (var gameObject in Engine.Objects.Where(o => o.activeSelf))
        {
            var text = $"{gameObject.name} {gameObject.transform.position}";
            var renderer = gameObject.GetComponent<SpriteRenderer>();
            if (renderer?.sprite != null) text += $" sprite={renderer.sprite.name}";
            // Alpha is printed for any SpriteRenderer, even one without a sprite.
            if (renderer != null) text += $" alpha={renderer.color.a:0.##}";
            var image = gameObject.GetComponent<Image>();
            if (image != null) text += $" alpha={image.color.a:0.##}";
            var animator = gameObject.GetComponent<Animator>();
            if (animator?.state != null) text += $" animation={animator.state}";
            var body = gameObject.GetComponent<Rigidbody2D>();
            if (body != null) text += $" velocity={body.velocity} gravity={body.gravityScale}";
            Console.WriteLine(text);
        }
        // This relies on PlayerManager.instance, which Scenes.Build sets when it adds the Managers
        // object.
        Console.WriteLine($"scene={SceneManager.GetActiveScene().name} lifes={PlayerManager.instance.lifes} lastLevelResult={PlayerManager.instance.lastLevelResult}");
    }
}
