// Plays the game in a terminal: loads the first scene, turns each typed line into key, mouse or UI events,
// lets frames run on the Unity stand-in and prints what the screen shows. Ends with the input or when the game quits.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

const string usage = "usage: hold A|D SECONDS | press Space|LeftShift|Mouse0 | wait SECONDS | button NAME [true|false] | hover LABEL | leave LABEL";
Scenes.Open();
Show();
// Application.quitting is tested before each read, so a command that makes the game quit ends the
// loop at once; end of input, where ReadLine gives null, ends it too.
for (string line; !Application.quitting && (line = Console.ReadLine()) != null;)
{
    // Splitting into at most two parts keeps everything after the first space as one argument, so
    // "hover New Game" gives the label "New Game".
    var words = line.Trim().Split(' ', 2);
    var rest = words.Length > 1 ? words[1] : "";
    // Each arm is false when its argument does not parse or its object or handler is not found;
    // the && then keeps the frame from running and the usage line is printed instead. Invariant
    // culture makes "wait 0.5" read the same on every locale, and the wait is followed by one more
    // frame from Frame.
    if (!(words[0] switch
    {
        "hold" => Hold(rest.Split(' ')),
        "press" => Enum.TryParse(rest, out KeyCode key) && Frame(() => Input.Press(key)),
        "wait" => float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) && Frame(() => Engine.Run(seconds)),
        "button" => Button(rest.Split(' ')),
        "hover" => GameObject.Find(rest)?.GetComponent<IPointerEnterHandler>() is { } enter && Frame(() => enter.OnPointerEnter(new PointerEventData())),
        "leave" => GameObject.Find(rest)?.GetComponent<IPointerExitHandler>() is { } exit && Frame(() => exit.OnPointerExit(new PointerEventData())),
        _ => false,
    }))
        Console.WriteLine(usage);
    else if (!Application.quitting)
        Show();
}

// Does what the command does, then lets one frame run.
static bool Frame(Action act)
{
    // The command acts before the frame so that frame's scripts see it; a press stays only in
    // Input's pressed set until Input.EndFrame clears it.
    act();
    Engine.Frame();
    // Always true, so it can end an && chain once every test before it has passed.
    return true;
}

static bool Hold(string[] args)
{
    // Only A and D are accepted, the two keys the Horizontal axis reads; "hold D 0.5" keeps D down
    // for 0.5 seconds of game time and then lets go, with no extra frame.
    if (args.Length != 2 || !Enum.TryParse(args[0], out KeyCode key) || key is not (KeyCode.A or KeyCode.D)
        || !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) return false;
    Input.Hold(key, true);
    Engine.Run(seconds);
    Input.Hold(key, false);
    return true;
}

// What a menu button's onClick, or the settings toggle, calls.
static bool Button(string[] args)
{
    var menu = GameObject.Find("Buttons")?.GetComponent<ButtonScript>();
    var settings = GameObject.Find("SettingsMenu")?.GetComponent<SettingsScript>();
    // FullscreenSet is the one call that takes an argument, so it is matched by name here and
    // needs true or false.
    if (args.Length == 2 && args[0] == "FullscreenSet" && settings != null && bool.TryParse(args[1], out var on))
        return Frame(() => settings.FullscreenSet(on));
    // Any other name is looked up by reflection as a public ButtonScript method with no
    // parameters; a name with no such method gives null and so the usage line.
    var click = typeof(ButtonScript).GetMethod(args[0], Type.EmptyTypes);
    return args.Length == 1 && menu != null && click != null && Frame(() => click.Invoke(menu, null));
}

static void Show()
{
    var evolution = EvolutionManager.instance;
    // The evolution flags are added only while EvolutionManager.instance is set.
    Console.WriteLine($"== {SceneManager.GetActiveScene().name}  t={Engine.time:F2}s  fullScreen={Screen.fullScreen}"
        + (evolution != null ? $"  phase1Defeated={evolution.phase1Defeated} humanoidDefeated={evolution.humanoidDefeated}" : ""));
    // Inactive objects, such as the hidden menu canvases, are left out.
    foreach (var g in Engine.objects.Where(g => g.activeInHierarchy))
    {
        var text = g.GetComponent<TMP_Text>();
        var sprite = g.GetComponent<SpriteRenderer>();
        if (g.name.EndsWith("Canvas")) Console.WriteLine($"   [{g.name}]");
        // Empty texts are skipped.
        if (text != null && text.text != "") Console.WriteLine($"   {g.name}: \"{text.text}\" {text.color}");
        // Objects with a Rigidbody2D are the characters, printed by Character below instead.
        if (sprite != null && g.GetComponent<Rigidbody2D>() == null) Console.WriteLine($"   ({g.name} shown)");
    }
    // Each line appears only in a scene that has that object; the delegate reads HP from the
    // component that character type carries.
    Character("Player", g => g.GetComponent<CharacterAttack>().HP);
    Character("Phase1", g => g.GetComponent<Phase1>().HP);
    Character("Enemy", g => g.GetComponent<EnemyAi>().HP);
    var line = GameObject.Find("Enemy")?.GetComponent<LineRenderer>();
    // The enemy's laser line is shown only while its renderer is enabled and holds exactly two
    // points.
    if (line != null && line.enabled && line.positionCount == 2) Console.WriteLine($"   line {line.GetPosition(0)} -> {line.GetPosition(1)} {line.startColor}");
}

static void Character(string name, Func<GameObject, int> hp)
{
    var character = GameObject.Find(name);
    if (character == null) return;
    var sprite = character.GetComponent<SpriteRenderer>();
    // A renderer that is disabled or has no sprite prints "no sprite"; flipX set reads as facing
    // right.
    Console.WriteLine($"   {name}: HP {hp(character)} at {character.transform.position} facing {(sprite.flipX ? "right" : "left")}"
        + $" {sprite.color}{(sprite.enabled && sprite.sprite != null ? " sprite " + sprite.sprite.name : " no sprite")}");
}
