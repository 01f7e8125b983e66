/*
 * Builds the game's scene in code: canvases, texts, sounds, particle emitters, three baskets and a
 * floor with trigger boxes, three fans, and a Scripts object whose behaviours get their fields
 * wired to those objects. Each AddComponent on an object in the scene sends Awake at once, so
 * fields set after it are seen only from Start, which the first Engine.Frame sends. Balls are made
 * with Engine.Prefab, outside the scene, and take part only through copies.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene that Unity would load, put in place in code: the objects the scripts look up by name or are
/// wired to, with plain values. Balls drop at x -3..3 from y 10; the floor catches what no basket does.
/// </summary>
public static class Scene
{
    static readonly Color Yellow = new Color(1, 0.9f, 0);
    static readonly Color Green = new Color(0, 0.8f, 0);
    static readonly Color Pink = new Color(1, 0.4f, 0.7f);

    public static void Build()
    {
        var mainMenu = Canvas("MainMenuCanvas", true);
        Make("MainMenu", mainMenu).AddComponent<Animator>();
        Text("MainMenuHighScore", mainMenu);
        var ui = Canvas("UI", false);
        // The only GraphicRaycaster, so Program.Drag delivers scrollbar drags only while this
        // canvas and its raycaster are enabled.
        ui.AddComponent<GraphicRaycaster>();
        var inGame = Canvas("InGameUI", false);
        Canvas("PausedMenu", false);
        var highScoreRect = Make("HighScoreRect", Canvas("HighScore", false));
        highScoreRect.AddComponent<Animator>();
        var score = Canvas("Score", false);
        score.AddComponent<Animator>();
        Text("MessageText", Canvas("MessageBox", false));
        var music = Make("BackgroundMusic").AddComponent<AudioSource>();
        Make("MainMenuSound").AddComponent<AudioSource>().clip = new AudioClip { name = "Main menu" };
        Make("GameOverSound").AddComponent<AudioSource>().clip = new AudioClip { name = "Game over" };
        Make("WrongBasketEmission", null, 0, -5).AddComponent<ParticleSystem>();
        Make("CollisionEmissions", null, 0, -5).AddComponent<ParticleSystem>();
        Basket("Yellow", -7, 2, Yellow);
        Basket("Green", -7, 6.5f, Green);
        Basket("Pink", 7, 2, Pink);
        // A box 200 wide and 2 high around (0, -1) spans y -2 to 0, so a ball at or below y 0
        // anywhere between x -100 and 100 is inside it.
        var floor = Make("Floor", null, 0, -1);
        floor.AddComponent<GameOverControl>();
        Trigger(floor, 200, 2);

        var scripts = Make("Scripts");
        scripts.AddComponent<GameNUIControl>();
        scripts.AddComponent<ScoreHolder>().ScoreTexts = new[] { Text("ScoreUI", inGame), highScoreRect.AddComponent<Text>(), Text("ScoreText", score) };
        Text("AttemptsText", inGame);
        var dropper = scripts.AddComponent<BallDropper>();
        dropper.Doors = Make("Doors", null, 0, 11).AddComponent<Animator>();
        dropper.Container = Make("Container").transform;
        dropper.YellowBall = Ball("YellowBall", Yellow);
        dropper.GreenBall = Ball("GreenBall", Green);
        dropper.PinkBall = Ball("PinkBall", Pink);
        dropper.AllBall = Ball("AllBall", new Color(1, 1, 1));
        dropper.CleaningBall = Ball("CleaningBall", new Color(0, 0.5f, 1));
        // Balls drop on the line y 10 between x -3 and 3, just under the doors at y 11.
        dropper.Y = 10;
        dropper.MinX = -3;
        dropper.MaxX = 3;
        var fans = scripts.AddComponent<FanControl>();
        fans.LeftFan = Fan("LeftFan", -10, 5);
        fans.RightFan = Fan("RightFan", 10, 5);
        fans.BaseFan = Fan("BaseFan", 0, 0.5f);
        fans.LFScroll = Make("LFScroll", ui).AddComponent<Scrollbar>();
        fans.RFScroll = Make("RFScroll", ui).AddComponent<Scrollbar>();
        fans.BFScroll = Make("BFScroll", ui).AddComponent<Scrollbar>();
        // Limits of the fans' travel; FansFollowTheirScrollbarsAndSwitches in JobTests traces how
        // scrollbar values map onto them.
        fans.MinX = -6;
        fans.MaxX = 6;
        fans.MinY = 1;
        fans.MaxY = 10;
        var force = scripts.AddComponent<FanForce>();
        force.TrashTag = "Trash";
        // Each fan has a child named Fan, so its animator is found through its own fan's
        // transform; GameObject.Find("Fan") would give the left fan's.
        force.LeftFan = fans.LeftFan.transform.Find("Fan").GetComponent<Animator>();
        force.RightFan = fans.RightFan.transform.Find("Fan").GetComponent<Animator>();
        force.BaseFan = fans.BaseFan.transform.Find("Fan").GetComponent<Animator>();
        force.EffectedX = 1.5f;
        force.EffectedY = 1.5f;
        force.RangeX = 14;
        force.RangeY = 8;
        force.SideFanForce = 35;
        force.BaseFanForce = 70;
        scripts.AddComponent<DifficultyControl>();
        var sound = scripts.AddComponent<SoundControl>();
        sound.BackgroundMusicPlayer = music;
        // Four clips named Piece 1 to Piece 4; JobTests expects each pick to differ from the index
        // saved under PrevBM.
        sound.BackgroundMusics = new AudioClip[4];
        for (var piece = 0; piece < 4; piece++)
        {
            sound.BackgroundMusics[piece] = new AudioClip { name = "Piece " + (piece + 1) };
        }
        scripts.AddComponent<AdControl>();
        scripts.AddComponent<FrameRateControl>();
    }

    /// <summary>
    /// Position is set before the parent, and the parent setter keeps the world position, so x and
    /// y are world coordinates: a child made at its parent's x and y sits at local zero.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var made = new GameObject(name);
        made.transform.position = new Vector3(x, y, 0);
        made.transform.parent = parent?.transform;
        return made;
    }

    static GameObject Canvas(string name, bool shown)
    {
        var canvas = Make(name);
        canvas.AddComponent<Canvas>().enabled = shown;
        return canvas;
    }

    static Text Text(string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

    static void Trigger(GameObject box, float width, float height)
    {
        var trigger = box.AddComponent<Collider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(width, height, 1);
    }

    static void Basket(string color, float x, float y, Color tint)
    {
        var basket = Make(color + "Basket", null, x, y);
        basket.AddComponent<BasketControl>().BasketColor = color;
        // A 3 by 3 trigger box: a ball counts as inside while it is within 1.5 of the basket's
        // centre in both x and y.
        Trigger(basket, 3, 3);
        basket.AddComponent<Animator>();
        basket.AddComponent<Renderer>().material.color = tint;
        // Each basket has a child named CleanAnimation, so only transform.Find on that basket
        // reaches the right one.
        Make("CleanAnimation", basket, x, y).AddComponent<ParticleSystem>().startColor = tint;
    }

    static GameObject Fan(string name, float x, float y)
    {
        var fan = Make(name, null, x, y);
        fan.AddComponent<Renderer>().material.color = new Color(0.5f, 0.5f, 0.5f);
        Make("Fan", fan, x, y).AddComponent<Animator>();
        return fan;
    }

    static GameObject Ball(string name, Color tint)
    {
        // Engine.Prefab keeps the ball out of the scene: it is not found by name, gets no Awake
        // and is not simulated; Object.Instantiate puts copies in.
        var ball = Engine.Prefab(name);
        // Engine.Simulate moves no kinematic body, so a copy stays where it is placed while the
        // flag holds; trigger checks still include it.
        ball.AddComponent<Rigidbody>().isKinematic = true;
        ball.AddComponent<ConstantForce>().force = new Vector3(0, -2.5f, 0);
        ball.AddComponent<Collider>();
        ball.AddComponent<Renderer>().material.color = tint;
        return ball;
    }
}
