// The game's scenes, built in code as the Unity editor's scene files (not here) would build them:
// each object has the name, components and inspector values that the scripts look up. Art and sound are blank placeholders.
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    /// <summary>
    /// Layer numbers for GameObject.layer; masks are built as 1 &lt;&lt; layer, so EnemyLayer gives
    /// 64 and PlayerLayer 128, which is what Physics2D tests each object's layer bit against.
    /// </summary>
    public const int EnemyLayer = 6, PlayerLayer = 7;

    // An empty world that loads the first scene, as the game starts.
    public static void Open(string first = "Main Menu")
    {
        // The world is emptied first; Build is handed to the engine before the load by name, and
        // one frame runs before the host prints.
        Engine.Reset();
        Engine.build = Build;
        SceneManager.LoadScene(first);
        Engine.Frame();
    }

    static void Build(string scene)
    {
        // The scene name picks the builder: "fight 4" gives day 4; a name matching none builds
        // nothing, and a "fight " name without a number makes int.Parse throw.
        if (scene == "Main Menu") Menu();
        else if (scene == "SampleScene") new GameObject("EvolutionManager").AddComponent<EvolutionManager>();
        else if (scene.StartsWith("Cutscene ")) Dialogue();
        else if (scene.StartsWith("fight ")) Fight(int.Parse(scene.Substring("fight ".Length)));
    }

    static void Menu()
    {
        var primary = new GameObject("PrimaryCanvas");
        // Each label becomes a button under PrimaryCanvas named by its label, with a child text
        // named label + " Text"; the hover and leave commands find the button by that label.
        foreach (var label in new[] { "New Game", "Credits", "Controls", "Settings", "Quit" })
        {
            var button = Child(label, primary, 0, 0);
            Child(label + " Text", button, 0, 0).AddComponent<TextMeshProUGUI>().text = label;
            button.AddComponent<TextHoverScript>();
        }
        // Buttons and SettingsMenu are the names the host's button command looks up; the three
        // other canvases start inactive, so they are not printed until something activates them.
        var buttons = new GameObject("Buttons").AddComponent<ButtonScript>();
        buttons.primaryCanvas = primary;
        buttons.creditsCanvas = Hidden("CreditsCanvas");
        buttons.controlsCanvas = Hidden("ControlsCanvas");
        buttons.settingsCanvas = Hidden("SettingsCanvas");
        new GameObject("SettingsMenu").AddComponent<SettingsScript>();
    }

    // The texts come first: DialogueManager looks them up as it wakes.
    static void Dialogue()
    {
        new GameObject("PlayerText").AddComponent<TextMeshProUGUI>();
        new GameObject("EnemyText").AddComponent<TextMeshProUGUI>();
        new GameObject("DialogueManager").AddComponent<DialogueManager>();
    }

    // An arena 40 wide between two walls, the player on the left and the enemy of the day on the right.
    static void Fight(int day)
    {
        // Fight scenes also carry the dialogue texts and manager.
        Dialogue();
        // The MainCamera tag lets Camera.main find this camera.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        new GameObject("WarningText").AddComponent<TextMeshProUGUI>();
        // Ground is centred at y -0.5 and 1 high, so its top is at y 0; the walls are 1 wide at x
        // ±20.5, leaving inner faces at ±20, and the 44-wide ground runs under them to ±22.
        Solid("Ground", 0, -0.5f, 44, 1);
        Solid("Left Wall", -20.5f, 5, 1, 10).tag = "Wall";
        Solid("Right Wall", 20.5f, 5, 1, 10).tag = "Wall";

        var player = Body("Player", -8, PlayerLayer);
        var attackPos = Child("AttackPos", player, 1, 0);
        Child("AttackShowed", player, 1, 0).AddComponent<SpriteRenderer>().sprite = Art<Sprite>("slash");
        // GroundCheck sits 1 below the player's centre, at the bottom of its 2-high box; its
        // collider is a trigger, so Physics2D.Step leaves it out of the solids and sends
        // OnTriggerStay2D to GroundCheckScript for each collider it overlaps, the ground included.
        var groundCheck = Child("GroundCheck", player, 0, -1);
        var feet = groundCheck.AddComponent<BoxCollider2D>();
        feet.isTrigger = true;
        feet.size = new Vector2(0.8f, 0.2f);
        groundCheck.AddComponent<GroundCheckScript>();
        var movement = player.AddComponent<CharacterMovement>();
        movement.jumpSound = Art<AudioClip>("jump");
        movement.dashSound = Art<AudioClip>("dash");
        var attack = player.AddComponent<CharacterAttack>();
        attack.attackPos = attackPos;
        // A mask, not a layer number: 1 << 6 is 64.
        attack.enemyLayer = 1 << EnemyLayer;
        attack.baseColor = Color.white;
        attack.invincibleColor = new Color(1, 1, 1, 0.3f);
        attack.getHitSound = Art<AudioClip>("player hit");
        attack.freeSlash = Art<AudioClip>("slash");
        attack.deathSound = Art<AudioClip>("player death");

        // One hidden cadaver at the enemy's spot, x 8, is given to whichever enemy the day brings.
        var cadaver = new GameObject("Cadaver");
        cadaver.transform.position = new Vector3(8, 0.5f);
        cadaver.AddComponent<SpriteRenderer>().sprite = Art<Sprite>("cadaver");
        cadaver.SetActive(false);
        // Days up to 3 bring the robot named Phase1 and later days the humanoid named Enemy, so
        // "fight 3" and "fight 4" differ; the host prints each by these names.
        if (day <= 3)
        {
            var robot = Body("Phase1", 8, EnemyLayer).AddComponent<Phase1>();
            robot.cadaver = cadaver;
            robot.colorOnHit = Color.red;
            // normalSprite is the placeholder Body gave the robot, named Phase1, and cadaverSprite
            // is the cadaver's own.
            robot.normalSprite = robot.GetComponent<SpriteRenderer>().sprite;
            robot.rushSprite = Art<Sprite>("rush");
            robot.cadaverSprite = cadaver.GetComponent<SpriteRenderer>().sprite;
            robot.getStruck = Art<AudioClip>("struck");
            robot.finalStrike = Art<AudioClip>("final strike");
        }
        else
        {
            var body = Body("Enemy", 8, EnemyLayer);
            // The line renderer starts with no points; the host prints it only once it has two.
            body.AddComponent<LineRenderer>();
            // LaserOrig is 1.2 in front of the centre, just past the edge of the 2-wide body.
            Child("LaserOrig", body, 1.2f, 0);
            var humanoid = body.AddComponent<EnemyAi>();
            humanoid.cadaver = cadaver;
            humanoid.colorOnHit = Color.red;
            // 1 << 7, that is 128.
            humanoid.playerLayer = 1 << PlayerLayer;
            humanoid.laserSound = Art<AudioClip>("laser");
            humanoid.fistSound = Art<AudioClip>("fist");
            humanoid.getStruck = Art<AudioClip>("struck");
            humanoid.finalStrike = Art<AudioClip>("final strike");
        }
    }

    static GameObject Child(string name, GameObject parent, float x, float y)
    {
        var child = new GameObject(name);
        // The parent is set before localPosition, so the offset is taken from the parent and the
        // child follows it.
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(x, y);
        return child;
    }

    static GameObject Hidden(string name)
    {
        var hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    static GameObject Solid(string name, float x, float y, float width, float height)
    {
        var solid = new GameObject(name);
        solid.transform.position = new Vector3(x, y);
        // With no Rigidbody2D this collider counts as solid in Physics2D.Step, so bodies stop on
        // it.
        solid.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return solid;
    }

    // A character 2 high standing on the ground, with its sprite, body and collider.
    static GameObject Body(string name, float x, int layer)
    {
        var body = new GameObject(name) { layer = layer };
        // At y 1 a 2-high box has its bottom at y 0, the top of the ground.
        body.transform.position = new Vector3(x, 1);
        body.AddComponent<SpriteRenderer>().sprite = Art<Sprite>(name);
        // The Rigidbody2D makes Step move this object under gravity and keeps its collider out of
        // the solids.
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        return body;
    }

    /// <summary>
    /// A blank asset with only a name, which is what AudioSource.PlayOneShot prints.
    /// </summary>
    static T Art<T>(string name) where T : Object, new() => new T { name = name };
}
