/*
 * Drives the example scene the way a player would, through Program.Command, and checks the game's
 * behaviour for each job. The constructor deletes the saved preferences file and rebuilds the
 * scene, so every test begins with three attempts and no high score. Helpers drop, move and wait
 * for balls; Catch and Floor place a ball inside a basket's or the floor's trigger box and run
 * frames until a fixed step notices it. Game state in static fields outside Engine is reset by
 * hand in Start.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/jobs.md, through the example's scene; each test starts the game anew.
/// </summary>
public class JobTests
{
    public JobTests()
    {
        File.Delete("PlayerPrefs.txt");
        Start();
    }

    static void Start()
    {
        Engine.Reset();
        // Engine.Reset leaves the game's own static fields alone, so they are cleared here before
        // the scene is rebuilt.
        GameNUIControl.GameRunning = GameNUIControl.GameOver = GameNUIControl.TutorialMode = false;
        ScoreHolder.Score = 0;
        Scene.Build();
        // One frame sends Start to every enabled behaviour, as Program.Main does before its first
        // screen.
        Engine.Frame();
    }

    /// <summary>
    /// Engine.Reset nulls the in-memory values, so the next read reloads the file just saved;
    /// StartWithAttempts(0) thus makes the first lost ball end the run.
    /// </summary>
    static void StartWithAttempts(int attempts)
    {
        PlayerPrefs.SetInt("Attempts", attempts);
        PlayerPrefs.Save();
        Start();
    }

    /// <summary>
    /// Every successful command returns an empty string, so any message, such as an unknown method
    /// or an undelivered drag, fails the test.
    /// </summary>
    static void Do(string command) => Assert.Equal("", Program.Command(command));
    static void Wait(float seconds) => Engine.Run(seconds);
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static string Text(string name) => Get<Text>(name).text;
    static bool Shown(string name) => Get<Canvas>(name).enabled;
    /// <summary>
    /// Falling balls carry the tag Trash; a caught ball is retagged "In &lt;colour&gt; Basket",
    /// which is how tests count basket contents.
    /// </summary>
    static GameObject[] Balls(string tag = "Trash") => GameObject.FindGameObjectsWithTag(tag);
    static BallDropper Dropper => Get<BallDropper>("Scripts");

    static GameObject Survival()
    {
        Do("Scripts PlaySurvival");
        // 1.7 s covers the menu's closing and the first drop; SurvivalOpensARun finds the in-game
        // canvases on and one AllBall by 1.65 s.
        return Next(1.7f);
    }

    static GameObject Next(float seconds)
    {
        Wait(seconds);
        return Assert.Single(Balls());
    }

    static void Catch(GameObject ball, string basket)
    {
        // Engine.Simulate checks every body, kinematic or not, so a ball that has not started
        // falling is caught too; 0.03 s at 120 frames a second is four frames, enough for at least
        // one 0.02 s fixed step.
        ball.transform.position = GameObject.Find(basket).transform.position;
        Wait(0.03f);
    }

    static void Floor(GameObject ball)
    {
        // Inside the floor's box, which spans y -2 to 0, and outside every basket.
        ball.transform.position = new Vector3(1, -0.5f, 0);
        Wait(0.03f);
    }

    [Fact]
    public void StartShowsTheMainMenu()
    {
        Assert.Equal("ATTEMPTS: 3", Text("AttemptsText"));
        Assert.Equal("HIGH SCORE: 0", Text("MainMenuHighScore"));
        Assert.True(Get<AudioSource>("MainMenuSound").isPlaying);
        Assert.Equal(120, Application.targetFrameRate);
    }

    [Fact]
    public void BackgroundPieceNeverRepeatsTheLastOne()
    {
        var sound = Get<SoundControl>("Scripts");
        for (var pick = 0; pick < 20; pick++)
        {
            // Start is called directly twenty times; each pick is checked against the index saved
            // under PrevBM before it.
            var last = sound.BackgroundMusics[PlayerPrefs.GetInt("PrevBM", 0)];
            sound.Start();
            Assert.NotSame(last, sound.BackgroundMusicPlayer.clip);
            Assert.Same(sound.BackgroundMusics[PlayerPrefs.GetInt("PrevBM", 0)], sound.BackgroundMusicPlayer.clip);
        }
    }

    [Fact]
    public void SurvivalOpensARun()
    {
        Do("Scripts PlaySurvival");
        Assert.True(Get<Animator>("MainMenu").GetBool("Play"));
        // At 1.05 s the menu sound has stopped but the menu is still shown; by 1.65 s it is hidden
        // and the run has begun.
        Wait(1.05f);
        Assert.False(Get<AudioSource>("MainMenuSound").isPlaying);
        Assert.True(Shown("MainMenuCanvas"));
        Wait(0.6f);
        Assert.False(Shown("MainMenuCanvas"));
        Assert.True(Shown("UI") && Shown("InGameUI") && GameNUIControl.GameRunning);
        Assert.True(Get<AudioSource>("BackgroundMusic").isPlaying);
        Assert.Equal("AllBall", Assert.Single(Balls()).name);
    }

    [Fact]
    public void DroppedBallFallsFromTheDoors()
    {
        for (var drop = 0; drop < 30; drop++)
        {
            Dropper.DropColorBall();
        }
        Assert.All(Balls(), ball =>
        {
            Assert.Equal(Get<Renderer>(ball.name + "Basket").material.color, ball.GetComponent<Renderer>().material.color);
            // Every drop starts at y 10 with x in -3..3, under Container, coloured like the basket
            // its name points to.
            Assert.Equal(10, ball.transform.position.y);
            Assert.InRange(ball.transform.position.x, -3, 3);
            Assert.Same(Dropper.Container, ball.transform.parent);
        });
        var fallen = Balls()[0];
        Assert.True(Dropper.Doors.GetBool("Open"));
        Wait(2.05f);
        Assert.False(Dropper.Doors.GetBool("Open"));
        Assert.InRange(fallen.transform.position.y, 0, 6);
    }

    [Fact]
    public void NextBallIsAColourBallTwiceAsOftenAsAnAllBall()
    {
        for (var drop = 0; drop < 600; drop++)
        {
            Dropper.DropNextBall();
        }
        Wait(0.15f);
        Assert.Equal(600, Balls().Length);
        // One in three would give about 200 AllBalls of 600; the range 140 to 260 allows for
        // chance.
        Assert.InRange(Balls().Count(b => b.name == "AllBall"), 140, 260);
    }

    [Fact]
    public void BallsScoreInTheirOwnBasketOrAnyForAnAllBall()
    {
        Catch(Survival(), "GreenBasket");
        Dropper.DropColorBall();
        var ball = Balls().Last();
        Catch(ball, ball.name + "Basket");
        Assert.Equal("In " + ball.name + " Basket", ball.tag);
        // The first AllBall caught in the green basket and the colour ball caught in its own
        // basket give 10 points each.
        Assert.Equal(20, ScoreHolder.Score);
        var basket = Get<Animator>(ball.name + "Basket");
        Assert.True(basket.GetBool("Play"));
        Wait(1);
        Assert.False(basket.GetBool("Play"));
        Assert.Equal(2, Balls().Length);
    }

    [Fact]
    public void BallInAWrongBasketCostsAnAttempt()
    {
        Survival();
        Dropper.DropColorBall();
        var ball = Balls().Last();
        // Yellow for a pink ball and pink for any other, so the basket is always wrong.
        var basket = ball.name == "Pink" ? "YellowBasket" : "PinkBasket";
        Catch(ball, basket);
        var emission = Get<ParticleSystem>("WrongBasketEmission");
        Assert.True(emission.isPlaying && Get<AudioSource>("GameOverSound").isPlaying);
        Assert.Equal(GameObject.Find(basket).transform.position, emission.transform.position);
        Assert.Equal(Get<Renderer>(basket).material.color, emission.startColor);
        // The attempt is taken only after a delay: still 3 at once, 2 after 1.1 s.
        Assert.Equal(3, GameNUIControl.Attempts);
        Wait(1.1f);
        Assert.Equal(2, GameNUIControl.Attempts);
        Assert.Equal(0, ScoreHolder.Score);
    }

    [Fact]
    public void ThirdBallBringsACleaningBallThatEmptiesOnlyItsBasket()
    {
        Catch(Survival(), "PinkBasket");
        for (var caught = 0; caught < 3; caught++)
        {
            Dropper.DropAllBall();
            Catch(Balls().Last(), "YellowBasket");
        }
        Wait(0.15f);
        Catch(Balls().Single(b => b.name == "CleaningBall"), "YellowBasket");
        Assert.True(GameObject.Find("YellowBasket").transform.Find("CleanAnimation").GetComponent<ParticleSystem>().isPlaying);
        Assert.Empty(Balls("In Yellow Basket"));
        Assert.Single(Balls("In Pink Basket"));
        // 10 for the first ball in the pink basket, 30 for three AllBalls in the yellow one and 10
        // for the cleaning ball, which empties the yellow basket but leaves the pink one.
        Assert.Equal(50, ScoreHolder.Score);
    }

    [Fact]
    public void BallOnTheFloorCostsAnAttemptUnlessItIsInABasket()
    {
        Catch(Survival(), "YellowBasket");
        // A caught ball that reaches the floor costs nothing and stays in its basket; only the
        // second ball's loss counts, taking attempts from 3 to 2.
        Floor(Balls("In Yellow Basket").Single());
        Dropper.DropColorBall();
        var ball = Balls().Last();
        var at = new Vector3(1, -0.5f, 0);
        Floor(ball);
        Assert.DoesNotContain(ball, Engine.Objects);
        var emission = Get<ParticleSystem>("CollisionEmissions");
        Assert.True(emission.isPlaying && Get<AudioSource>("GameOverSound").isPlaying);
        Assert.Equal(at.x, emission.transform.position.x);
        Assert.Equal(ball.GetComponent<Renderer>().material.color, emission.startColor);
        Wait(1.1f);
        Assert.Equal(2, GameNUIControl.Attempts);
        Assert.Single(Balls("In Yellow Basket"));
    }

    [Fact]
    public void AttemptsCountDownToTheEndOfASurvivalRun()
    {
        var ball = Survival();
        for (var attempts = 2; attempts >= 0; attempts--)
        {
            Floor(ball);
            // After each of three losses a new ball comes within 1.2 s and attempts fall to 2, 1
            // and 0; the fourth loss ends the run with the score screen, not the high score one.
            ball = Next(1.2f);
            Assert.Equal(attempts, GameNUIControl.Attempts);
        }
        Floor(ball);
        Wait(1.1f);
        Assert.Empty(Balls());
        Assert.True(Shown("Score") && Get<Animator>("Score").GetBool("Show"));
        Assert.False(Shown("HighScore") || Shown("InGameUI") || GameNUIControl.GameRunning);
        Assert.False(Get<AudioSource>("BackgroundMusic").isPlaying);
    }

    [Fact]
    public void NewHighScoreShowsItsScreenAndTheMainMenuComesBackWithIt()
    {
        // With no attempts left, one caught ball (10 points) and then a loss end the run with a
        // new high score of 10, saved to PlayerPrefs.
        StartWithAttempts(0);
        Catch(Survival(), "PinkBasket");
        Floor(Next(0.15f));
        Wait(1);
        Assert.True(Shown("HighScore") && Get<Animator>("HighScoreRect").GetBool("Show"));
        Assert.False(Shown("Score") || Shown("InGameUI"));
        Assert.Equal(10, PlayerPrefs.GetInt("HighScore", 0));
        Do("Scripts PauseORPlay");
        Do("Scripts GoToMainMenu");
        // Going to the main menu from the pause restores time scale 1 and resets the score; one
        // frame later the caught ball is gone.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("HIGH SCORE: 10", Text("MainMenuHighScore"));
        Assert.True(Shown("MainMenuCanvas") && Get<AudioSource>("MainMenuSound").isPlaying);
        Assert.False(Shown("UI") || Shown("InGameUI") || Shown("PausedMenu") || Shown("Score") || Shown("HighScore"));
        Assert.False(Get<Animator>("MainMenu").GetBool("Play"));
        Assert.Equal(0, ScoreHolder.Score);
        Wait(0.02f);
        Assert.Empty(Balls("In Pink Basket"));
        // The game is then left from the tutorial, from a finished survival run and from a
        // replayed one, and each time survival starts again.
        Do("Scripts PlayTutorial");
        Wait(3.05f);
        Do("Scripts F1On");
        Do("Scripts F2On");
        Do("Scripts F3On");
        Wait(0.15f);
        Do("Scripts PauseORPlay");
        Do("Scripts GoToMainMenu");
        Catch(Survival(), "PinkBasket");
        Floor(Next(0.15f));
        Wait(7);
        Assert.Empty(Balls());
        Assert.Equal("10", Text("ScoreUI"));
        Do("Scripts Replay");
        Floor(Next(1.7f));
        Do("Scripts PauseORPlay");
        Do("Scripts GoToMainMenu");
        Wait(1.1f);
        Assert.False(Shown("Score"));
        Survival();
        Assert.True(GameNUIControl.GameRunning);
    }

    [Fact]
    public void FansFollowTheirScrollbarsAndSwitches()
    {
        Survival();
        Do("LFScroll 0.25");
        Do("BFScroll 1");
        Wait(0.02f);
        var fans = Get<FanControl>("Scripts");
        // MinY 1 and MaxY 10 put the left fan at y 1 + 0.25 × 9 = 3.25; MinX -6 and MaxX 6 put the
        // base fan at x -6 + 1 × 12 = 6.
        Assert.Equal(new Vector3(-10, 3.25f, 0), fans.LeftFan.transform.position);
        Assert.Equal(new Vector3(6, 0.5f, 0), fans.BaseFan.transform.position);
        foreach (var side in new[] { "Left", "Right", "Base" })
        {
            var fan = GameObject.Find(side + "Fan").transform.Find("Fan").GetComponent<Animator>();
            Do("Scripts TurnOn" + side + "Fan");
            Assert.True(fan.GetBool("Run"));
            Do("Scripts TurnOff" + side + "Fan");
            Assert.False(fan.GetBool("Run"));
        }
        Do("Scripts ResetFanPositions");
        Wait(0.02f);
        // ResetFanPositions gives the middle of each range: y 5.5 and x 0.
        Assert.Equal(new Vector3(-10, 5.5f, 0), fans.LeftFan.transform.position);
        Assert.Equal(new Vector3(0, 0.5f, 0), fans.BaseFan.transform.position);
    }

    [Fact]
    public void RunningFansPushBallsInTheirBandAndRangeHarderWhenNearer()
    {
        Dropper.DropAllBall();
        var body = Balls().Single().GetComponent<Rigidbody>();
        // Push places the ball, lets it settle for 0.05 s, zeroes its velocity and returns what
        // 0.1 s of forces adds; gravity alone acts over five fixed steps, 5 × 0.02 × -2.5 = -0.25
        // in y.
        Vector3 Push(float x, float y)
        {
            body.transform.position = new Vector3(x, y, 0);
            Wait(0.05f);
            body.velocity = Vector3.zero;
            Wait(0.1f);
            return body.velocity;
        }
        Assert.Equal(0, Push(0, 5.5f).x);
        Do("Scripts TurnOnLeftFan");
        // The left fan pushes harder at x -5 than at x 0, but not at y 7.5 or at x 5.
        Assert.True(Push(-5, 5.5f).x > Push(0, 5.5f).x && Push(0, 5.5f).x > 0);
        Assert.Equal(0, Push(0, 7.5f).x);
        Assert.Equal(0, Push(5, 5.5f).x);
        Do("Scripts TurnOffLeftFan");
        Do("Scripts TurnOnRightFan");
        Assert.True(Push(0, 5.5f).x < 0);
        Do("Scripts TurnOffRightFan");
        Do("Scripts TurnOnBaseFan");
        Assert.True(Push(0, 3).y > 0);
        Assert.True(Push(2, 3).y < 0);
        Assert.InRange(Push(0, 9).y, -0.35f, 0);
    }

    [Fact]
    public void DifficultyRisesEveryFiftyPoints()
    {
        Wait(2.5f);
        Dropper.DropAllBall();
        for (var caught = 0; caught < 12; caught++)
        {
            ScoreHolder.IncreaseScore();
        }
        // Twelve catches make 120 points, past 50 and 100: the dropped ball's constant force goes
        // from -2.5 to -7.5 and the fan forces from 35 and 70 to 45 and 90.
        Wait(0.6f);
        Assert.Equal(new Vector3(0, -7.5f, 0), Balls().Single().GetComponent<ConstantForce>().force);
        Assert.Equal(45, Get<FanForce>("Scripts").SideFanForce);
        Assert.Equal(90, Get<FanForce>("Scripts").BaseFanForce);
    }

    [Fact]
    public void ScoreTextsFollowTheScoreWhileScoreHolderIsEnabled()
    {
        ScoreHolder.IncreaseScore();
        Wait(0.03f);
        Assert.All(Get<ScoreHolder>("Scripts").ScoreTexts, text => Assert.Equal("10", text.text));
        // Engine sends no Update to a disabled behaviour; the texts stay at 10 though the static
        // score rises.
        Get<ScoreHolder>("Scripts").enabled = false;
        ScoreHolder.IncreaseScore();
        Wait(0.03f);
        Assert.Equal("10", Text("ScoreUI"));
    }

    [Fact]
    public void TutorialWalksThroughItsStepsToTheMainMenu()
    {
        Do("Scripts PlayTutorial");
        Assert.Equal("STARTING\nTUTORIAL", Text("ScoreUI"));
        Assert.False(Get<Text>("AttemptsText").enabled);
        // The UI canvas is still hidden, so the drag is refused; 3.05 s later it is delivered.
        Assert.Contains("not delivered", Program.Command("LFScroll 0.2"));
        Wait(3.05f);
        Do("LFScroll 0.2");
        Do("Scripts F1On");
        Do("Scripts F2On");
        Wait(1);
        Assert.Equal("CHECK OUT THE FANS BY\nCLICK AND DRAGGING", Text("ScoreUI"));
        Do("Scripts F3On");
        Wait(0.15f);
        Assert.Equal("WOW!", Text("ScoreUI"));
        // Each tutorial ball comes within 8.1 s; the first is caught in its own basket.
        var ball = Next(8.1f);
        Catch(ball, ball.name + "Basket");
        Wait(0.15f);
        Assert.Equal("GREAT YOU GOT\n10 SCORES!", Text("ScoreUI"));
        Assert.Empty(Balls());
        Catch(Next(8.1f), "GreenBasket");
        Wait(0.15f);
        Assert.Equal("AWESOME JOB\n20 SCORES!", Text("ScoreUI"));
        ball = Next(8.1f);
        Assert.Equal("CleaningBall", ball.name);
        Dropper.DropAllBall();
        Balls().Last().transform.position = GameObject.Find("PinkBasket").transform.position;
        Catch(ball, "YellowBasket");
        Wait(0.15f);
        Assert.Equal("AWESOME JOB\nYOU PASSED THE TUTORIAL!", Text("ScoreUI"));
        Wait(3);
        Assert.True(Shown("MainMenuCanvas"));
    }

    [Fact]
    public void PauseHoldsBallsTimersAndRoutinesUntilResumed()
    {
        var ball = Survival();
        Catch(ball, "YellowBasket");
        Do("Scripts PauseORPlay");
        var at = ball.transform.position;
        Wait(2);
        Assert.Equal(at, ball.transform.position);
        Assert.Empty(Balls());
        // Paused, no ball moves and none drops in 2 s, and the basket's Play flag stays on; all
        // resume after the second PauseORPlay.
        Assert.True(Get<Animator>("YellowBasket").GetBool("Play") && Shown("PausedMenu"));
        Assert.False(Shown("UI") || Shown("InGameUI") || Get<AudioSource>("BackgroundMusic").isPlaying);
        Do("Scripts PauseORPlay");
        Wait(1);
        Assert.Single(Balls());
        Assert.False(Get<Animator>("YellowBasket").GetBool("Play") || Shown("PausedMenu"));
        Assert.True(Shown("UI") && Shown("InGameUI") && Get<AudioSource>("BackgroundMusic").isPlaying);
    }

    [Fact]
    public void ReplayRestartsTheTutorialWithOneBallEachStep()
    {
        Do("Scripts PlayTutorial");
        Wait(3.05f);
        Do("Scripts F1On");
        Do("Scripts F2On");
        Do("Scripts F3On");
        var ball = Next(8.25f);
        // A wrong basket ends the tutorial run with the score screen; Replay starts the tutorial
        // over.
        Catch(ball, ball.name == "Pink" ? "YellowBasket" : "PinkBasket");
        Wait(1);
        Assert.True(Shown("Score") && !GameNUIControl.GameRunning);
        Do("Scripts Replay");
        Assert.False(Shown("Score"));
        Assert.Equal("STARTING\nTUTORIAL", Text("ScoreUI"));
        Wait(3.05f);
        Do("Scripts F1On");
        Do("Scripts F2On");
        Do("Scripts F3On");
        ball = Next(8.25f);
        Catch(ball, ball.name + "Basket");
        Assert.Equal("AllBall", Next(8.25f).name);
    }

    [Fact]
    public void ReplayRestartsSurvivalAndEveryThirdShowsAnAdvertisement()
    {
        StartWithAttempts(0);
        Floor(Survival());
        for (var replay = 1; replay <= 2; replay++)
        {
            Wait(1);
            Assert.True(Shown("Score"));
            Do("Scripts Replay");
            Assert.False(Shown("Score"));
            Floor(Next(1.7f));
        }
        Wait(1);
        Do("Scripts Replay");
        // Advertisement.shown counts Show calls: the third replay shows one.
        Assert.Equal(1, Advertisement.shown);
        Wait(1.7f);
        Assert.True(Shown("Score"));
        Assert.Empty(Balls());
    }

    [Fact]
    public void ExitSavesTheAttemptsThatTheNextStartReads()
    {
        Floor(Survival());
        Wait(1);
        // Exit quits the game, so the next frame returns false; Start keeps the file, so the lost
        // ball's saved 2 attempts are read back.
        Do("Scripts Exit");
        Assert.False(Engine.Frame());
        Start();
        Assert.Equal("ATTEMPTS: 2", Text("AttemptsText"));
    }

    [Fact]
    public void MessageBoxShowsItsText()
    {
        // The two words after the method reach MessageBox as one argument.
        Do("Scripts MessageBox HELLO THERE");
        Assert.True(Shown("MessageBox"));
        Assert.Equal("HELLO THERE", Text("MessageText"));
    }
}
