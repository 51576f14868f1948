// The start: builds the scene, then plays the engine's host part from typed commands (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Any "--android" argument, in any position, sets the manager's forAndroid flag. Build also runs
// the first frame.
var scene = Scene.Build(args.Contains("--android"));
var gm = scene.gameManager;
string line;
// One command is read per line until input ends or Application.Quit is called. Nothing runs
// between commands, because frames advance only on wait.
while (!Application.quitCalled && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // The invariant culture makes '.' the decimal point whatever the locale. A missing word throws
    // IndexOutOfRangeException and a bad number throws FormatException, and the catch below
    // handles both.
    float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
    try
    {
        // An empty line gives null here, which reaches default and prints the help.
        switch (words.FirstOrDefault())
        {
            case "start": Press(scene.startButton, () => gm.OnStartButtonPress(scene.startButton)); break;
            // Presses whichever of pause and continue is showing. Both go to the same PauseButton
            // handler.
            case "pause": Press(gm.pauseButton.activeSelf ? gm.pauseButton : gm.continueButton, gm.PauseButton); break;
            case "restart": Press(gm.restartButton, () => gm.OnRestartButtonPress(gm.restartButton)); break;
            case "quit": Press(gm.quitButton, gm.OnQuitButtonPress); break;
            case "mouse": Input.mousePosition = new Vector3(Number(1), Number(2), 0); break;
            case "touch":
                // A bare "touch" lifts every finger. Otherwise the one finger stays down across
                // frames until the next touch command.
                Input.touches = words.Length == 1 ? new Touch[0] : new[] { new Touch { position = new Vector2(Number(1), Number(2)) } };
                break;
            // Engine.Frame clears keysDown at the end of every frame, so the key is seen only
            // during the first frame of the next wait.
            case "key": Input.keysDown.Add(words[1]); break;
            case "wait": scene.Run(Number(1)); Show(); break;
            // Unknown commands throw so that the one catch below prints the help.
            default: throw new FormatException();
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("commands: start, pause, restart, quit, mouse X Y, touch X Y, touch, key K, wait S");
    }
}
// quitCalled is set only through Application.Quit. Scene.Run also stops its frames early once it
// is set.
if (Application.quitCalled)
    Console.WriteLine("The game has quit.");

void Press(GameObject button, Action press)
{
    // Only the button's own activeSelf is checked, so a button under a hidden parent still counts
    // as showing.
    if (button.activeSelf)
        press();
    else
        Console.WriteLine($"The {button.name} is not showing.");
}

void Show()
{
    var buttons = new[] { scene.startButton, gm.pauseButton, gm.continueButton, gm.restartButton, gm.quitButton };
    // timeSamples is the music position. It advances 44100 a second of scaled time while the
    // AudioSource plays.
    Console.WriteLine($"time {Time.time:0.00}  samples {gm.GetComponent<AudioSource>().timeSamples}  score \"{gm.scoreText.text}\"  hp {GameManager.playerHP}  "
        + "showing: " + string.Join(", ", buttons.Where(b => b.activeSelf).Select(b => b.name)));
    // Only active root objects are listed; children such as the clock's hand move with their root.
    foreach (var shown in Engine.Live().Where(g => g.transform.parent == null))
    {
        var sprite = shown.GetComponentInChildren<SpriteRenderer>();
        var renderer = shown.GetComponent<Renderer>();
        // Scale, colour, and a plain Renderer's offset and gloss (the Background's) print only
        // when they differ from the default. Colour comes from the first active SpriteRenderer in
        // the object or its children.
        Console.WriteLine($"  {shown.name} {shown.transform.position}"
            + (shown.transform.localScale != new Vector3(1, 1, 1) ? $" scale {shown.transform.localScale}" : "")
            + (sprite != null && sprite.color != Color.white ? $" {sprite.color}" : "")
            + (renderer != null && !(renderer is SpriteRenderer)
                ? $" offset {renderer.material.mainTextureOffset.y:0.00} gloss {renderer.material.GetFloat("_Glossiness"):0.00}" : ""));
    }
}
