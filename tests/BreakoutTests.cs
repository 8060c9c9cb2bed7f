/*
 * Breakout scene checks that drive a loaded level through simulated input, fake 2D contacts and
 * timed engine steps, then read back velocities, animator states, UI text, sounds and saved prefs.
 * The private helpers wrap the common gestures: serving, hitting a named object, bouncing off the
 * paddle at an offset, and dropping into the death area. Each test begins with Load, which clears
 * prefs and input first, so streaks, lives and saved keys never carry over between tests.
 * Assertions compare against fixed speeds (paddle 20, serve 5) that the level's own code sets.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BreakoutTests : SceneTest
{
    private static Vector2 BallVelocity()
    {
        return Get<Rigidbody2D>("Ball").velocity;
    }

    /// <summary>
    /// Presses Jump and advances one 0.02 s step so the launch is applied before a velocity is
    /// read.
    /// </summary>
    private static void Launch()
    {
        Input.PressButton("Jump");
        Engine.Run(0.02f);
    }

    /// <summary>
    /// Begins a contact at the target's own position with a downward normal and ends it at once, so
    /// each call registers as exactly one hit; a Touch without Part would let later touches be
    /// ignored.
    /// </summary>
    private static void Hit(string name)
    {
        Physics2D.Touch(Get("Ball"), Get(name), Get(name).transform.position, Vector2.down);
        Physics2D.Part(Get("Ball"), Get(name));
    }

    /// <summary>
    /// Contact point sits at the paddle's x plus offset, at y -3.8, with an upward normal; the
    /// tests read the bounce's sideways push from this offset.
    /// </summary>
    private static void HitPaddle(float offset)
    {
        Vector2 point = new Vector2(Get("Paddle").transform.position.x + offset, -3.8f);
        Physics2D.Touch(Get("Ball"), Get("Paddle"), point, Vector2.up);
        Physics2D.Part(Get("Ball"), Get("Paddle"));
    }

    private static void Fall()
    {
        Physics2D.Trigger(Get("Ball"), Get("DeathArea"));
    }

    /// <summary>
    /// The animator's State integer is what these tests read as a dice's remaining health, e.g. 3
    /// for DiceC before any hit.
    /// </summary>
    private static int State(string dice)
    {
        return Get<Animator>(dice).GetInteger("State");
    }

    /// <summary>
    /// Counts the life icons still active, so a full set reads 3 and each lost ball removes one.
    /// </summary>
    private static int Lives()
    {
        return new[] { "Life0", "Life1", "Life2" }.Count(Active);
    }

    /// <summary>
    /// Children are destroyed rather than hit so no streak or damage changes; the 2.1 s run lets
    /// the deferred Destroy take effect and gives the level time to notice the empty area and show
    /// its result.
    /// </summary>
    private static void EmptyDiceArea()
    {
        foreach (Transform dice in Get("DiceArea").transform)
        {
            Object.Destroy(dice.gameObject);
        }
        Engine.Run(2.1f);
    }

    [Fact]
    public void AxisMovesThePaddleAndTheServedBallFollows()
    {
        Load(1);
        // Full right axis; the paddle is expected to move at 20 units/s and the unserved ball to
        // track its x exactly.
        Input.SetAxis("Horizontal", 1f);

        Engine.Run(0.1f);

        Assert.Equal(20f, Get<Rigidbody2D>("Paddle").velocity.x);
        Assert.True(Get("Paddle").transform.position.x > 0f);
        Assert.Equal(Get("Paddle").transform.position.x, Get("Ball").transform.position.x);
    }

    [Fact]
    public void WallStopsMotionIntoItNotAwayUntilThePaddleLeavesIt()
    {
        Load(1);
        // The same three steps run against each wall, with side flipping every sign: pushing into
        // a touched wall gives 0, pushing away gives -20 * side, and after the contact is parted
        // the push into it gives 20 * side again.
        foreach ((string wall, float side) in new[] { ("RightWall", 1f), ("LeftWall", -1f) })
        {
            Physics2D.Touch(Get("Paddle"), Get(wall), new Vector2(8f * side, -4f), new Vector2(-side, 0f));
            Input.SetAxis("Horizontal", side);
            Engine.Run(0.02f);
            Assert.Equal(0f, Get<Rigidbody2D>("Paddle").velocity.x);

            Input.SetAxis("Horizontal", -side);
            Engine.Run(0.02f);
            Assert.Equal(-20f * side, Get<Rigidbody2D>("Paddle").velocity.x);

            Physics2D.Part(Get("Paddle"), Get(wall));
            Input.SetAxis("Horizontal", side);
            Engine.Run(0.02f);
            Assert.Equal(20f * side, Get<Rigidbody2D>("Paddle").velocity.x);
        }
    }

    [Fact]
    public void JumpLaunchesTheBallOncePerServe()
    {
        Load(1);

        Launch();
        Assert.Equal(5f, BallVelocity().y, 3);

        // A second Jump must not add speed: y stays at 5 rather than rising, since the ball is
        // already served.
        Launch();
        Assert.Equal(5f, BallVelocity().y, 3);
    }

    [Fact]
    public void PaddleBounceResetsTheSpeedAndPushesToTheSideOfTheHit()
    {
        Load(1);
        // Before the serve a paddle contact must leave the ball still, so y stays 0.
        HitPaddle(0.5f);
        Assert.Equal(0f, BallVelocity().y);
        Launch();

        // Worked numbers: offset 0.5 gives x 2 and offset -1 gives x -4, so the sideways speed is
        // four times the offset while y is reset to 5 on every bounce.
        HitPaddle(0.5f);
        Assert.Equal(2f, BallVelocity().x, 3);
        Assert.Equal(5f, BallVelocity().y, 3);

        HitPaddle(-1f);
        Assert.Equal(-4f, BallVelocity().x, 3);
        Assert.Equal(5f, BallVelocity().y, 3);
    }

    [Fact]
    public void DiceLosesTheBallsDamageAndDiesAtZero()
    {
        Load(1);
        Assert.Equal(3, State("DiceC"));

        Hit("DiceC");
        Assert.Equal(2, State("DiceC"));
        // Either hit clip may be chosen, so the check accepts whichever one is playing.
        Assert.True(Get<AudioSource>("HitSound0").isPlaying || Get<AudioSource>("HitSound1").isPlaying);
        Assert.True(Get<AudioSource>("RollSound").isPlaying);

        Hit("DiceC");
        Hit("DiceC");
        Assert.Null(Get("DiceC"));
        // After DiceC is gone three dice remain as children of DiceArea.
        Assert.Equal(3, Get("DiceArea").transform.Cast<Transform>().Count());
    }

    [Fact]
    public void DiceHealthComesFromTheSpriteDigitAndOneHitCountsPerContact()
    {
        Load(1);
        Hit("DiceB");
        Assert.Null(Get("DiceB"));

        // Two touches with no Part in between are one contact, so DiceC drops only from 3 to 2;
        // the second hit counts only after Part.
        Physics2D.Touch(Get("Ball"), Get("DiceC"), new Vector2(2f, 1.6f), Vector2.down);
        Physics2D.Touch(Get("Ball"), Get("DiceC"), new Vector2(2f, 1.6f), Vector2.down);
        Assert.Equal(2, State("DiceC"));

        Physics2D.Part(Get("Ball"), Get("DiceC"));
        Hit("DiceC");
        Assert.Equal(1, State("DiceC"));
    }

    [Fact]
    public void StreakRaisesTheDamageAtFiveAndTenAndThePaddleSavesTheBest()
    {
        Load(1);
        int[] damage = new int[11];
        // Hits 1 to 7 land on DiceA and 8 to 10 on DiceD, so the ten-hit streak outlasts each
        // single dice.
        for (int hit = 1; hit <= 10; hit++)
        {
            Hit(hit <= 7 ? "DiceA" : "DiceD");
            damage[hit] = Get<DamageDealer>("Ball").DamageValue;
            if (hit == 5)
            {
                Assert.Equal("ball_1", Get<SpriteRenderer>("Ball").sprite.name);
                Assert.True(Get<AudioSource>("UpSound").isPlaying);
                Assert.True(Get<ParticleSystem>("SlideEffect").isPlaying);
            }
        }
        // Damage is 1 up to hit 4, becomes 2 at hit 5, and becomes 3 at hit 10; the ball sprite
        // moves from ball_1 to ball_2 at the same steps.
        Assert.Equal(new[] { 1, 2, 2, 3 }, new[] { damage[4], damage[5], damage[9], damage[10] });
        Assert.Equal("10", Get<Text>("ComboText").text);
        Assert.Equal("ball_2", Get<SpriteRenderer>("Ball").sprite.name);

        // A paddle bounce ends the streak: counter to 0, damage and sprite back to their base, and
        // the best of 10 saved under MaxCombo1 for scene 1.
        HitPaddle(0f);

        Assert.Equal("0", Get<Text>("ComboText").text);
        Assert.Equal(1, Get<DamageDealer>("Ball").DamageValue);
        Assert.Equal("ball_0", Get<SpriteRenderer>("Ball").sprite.name);
        Assert.Equal(10, PlayerPrefs.GetInt("MaxCombo1"));
        Assert.Equal("10", Get<Text>("MaxComboText").text);
    }

    [Fact]
    public void DeathAreaEndsTheStreakAndKeepsAnUnbeatenBest()
    {
        Load(1);
        for (int hit = 0; hit < 5; hit++)
        {
            Hit("DiceA");
        }
        // Falling ends the streak like a paddle bounce and saves its 5 as the best.
        Fall();
        Assert.Equal("0", Get<Text>("ComboText").text);
        Assert.Equal(1, Get<DamageDealer>("Ball").DamageValue);
        Assert.Equal(5, PlayerPrefs.GetInt("MaxCombo1"));

        Hit("DiceA");
        // A new streak of 1 ended by the paddle must leave the saved best of 5 and its text
        // unchanged.
        HitPaddle(0f);
        Assert.Equal(5, PlayerPrefs.GetInt("MaxCombo1"));
        Assert.Equal("5", Get<Text>("MaxComboText").text);
    }

    [Fact]
    public void BonusBlockFreezesTheBallAndTakesAPointOffTheDiceInItsRowOnce()
    {
        Load(1);
        Launch();

        // The bonus is touched twice without parting, yet its effect must apply once: DiceB falls,
        // DiceC loses one point, and DiceA and DiceD keep state 10.
        Physics2D.Touch(Get("Ball"), Get("Bonus"), new Vector2(4f, 1.6f), Vector2.down);
        Physics2D.Touch(Get("Ball"), Get("Bonus"), new Vector2(4f, 1.6f), Vector2.down);

        Assert.Null(Get("DiceB"));
        Assert.Equal(2, State("DiceC"));
        Assert.Equal(10, State("DiceA"));
        Assert.Equal(10, State("DiceD"));
        Assert.True(Get<AudioSource>("BonusSound").isPlaying);
        // The ball stays kinematic with no vertical speed at 1.9 s and is released at y 5, with
        // the bonus removed, by 2.1 s.
        Engine.Run(1.9f);
        Assert.True(Get<Rigidbody2D>("Ball").isKinematic);
        Assert.Equal(0f, BallVelocity().y);
        Assert.NotNull(Get("Bonus"));

        Engine.Run(0.2f);
        Assert.False(Get<Rigidbody2D>("Ball").isKinematic);
        Assert.Equal(5f, BallVelocity().y, 3);
        Assert.Null(Get("Bonus"));
    }

    [Fact]
    public void LostBallCostsALifeAndPutsTheBallBackOnThePaddle()
    {
        Load(1);
        Launch();
        Input.SetAxis("Horizontal", 1f);
        // Moves the paddle right for 0.2 s so the respawned ball's x visibly follows a paddle away
        // from the centre.
        Engine.Run(0.2f);

        Fall();

        Assert.Equal(2, Lives());
        Assert.True(Get<AudioSource>("DeathSound").isPlaying);
        // The ball is reset to y -3.5 with no speed; its x matches the paddle only after one more
        // step.
        Assert.Equal(-3.5f, Get("Ball").transform.position.y);
        Assert.Equal(0f, BallVelocity().y);
        Engine.Run(0.02f);
        Assert.Equal(Get("Paddle").transform.position.x, Get("Ball").transform.position.x);
        Launch();
        Assert.Equal(5f, BallVelocity().y, 3);
    }

    [Fact]
    public void TheFourthLostBallEndsTheGame()
    {
        Load(1);
        // Each of the first three falls removes one icon (2, 1, 0 left) without ending the game;
        // the fourth shows GameOverPanel, removes the ball and disables pausing.
        for (int lost = 1; lost <= 3; lost++)
        {
            Fall();
            Assert.Equal(3 - lost, Lives());
            Assert.False(Active("GameOverPanel"));
        }

        Fall();

        Assert.True(Active("GameOverPanel"));
        Assert.Null(Get("Ball"));
        Assert.False(Get<Button>("PauseButton").interactable);
    }

    [Fact]
    public void EmptyDiceAreaWinsSavesTheLevelAndStopsLaunches()
    {
        Load(2);
        // Builds a best streak of 2: one hit ended by the paddle, then two hits after a fresh
        // serve that are still open when the level is won.
        Hit("DiceA");
        HitPaddle(0f);
        Launch();
        Hit("DiceA");
        Hit("DiceA");

        EmptyDiceArea();

        Assert.True(Active("SuccessPanel"));
        Assert.True(Get<AudioSource>("SuccessSound").isPlaying);
        // Winning scene 2 saves 2 as LevelKey and the open streak of 2 as both shown and saved
        // best.
        Assert.Equal(2, PlayerPrefs.GetInt("LevelKey"));
        Assert.Equal("2", Get<Text>("SuccessBest").text);
        Assert.Equal(2, PlayerPrefs.GetInt("MaxCombo2"));
        Assert.Equal(-3.5f, Get("Ball").transform.position.y);
        // After a win the ball is parked at y -3.5 and Jump no longer serves it.
        Launch();
        Assert.Equal(0f, BallVelocity().y);

        Get<LevelController>("LevelController").BackToMainMenuPressed();
        Get<MainMenuController>("MainMenu").LevelOneSelected();
        // Winning scene 1 afterwards must not lower the saved LevelKey from 2.
        EmptyDiceArea();
        Assert.True(Active("SuccessPanel"));
        Assert.Equal(2, PlayerPrefs.GetInt("LevelKey"));
    }

    [Fact]
    public void WinInSceneFiveKeepsTheSavedKey()
    {
        // The key is set after Load because Load clears all prefs; a win in scene 5 must leave
        // that 3 untouched.
        Load(5);
        PlayerPrefs.SetInt("LevelKey", 3);

        EmptyDiceArea();

        Assert.True(Active("SuccessPanel"));
        Assert.Equal(3, PlayerPrefs.GetInt("LevelKey"));
    }

    [Fact]
    public void PauseMenuStopsTimeAndItsButtonsLeaveOrReload()
    {
        Load(2);
        Hit("DiceA");
        HitPaddle(0f);

        Get<LevelController>("LevelController").PausePressed();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("PausePanel"));
        // The pause panel shows the best of 1 from the streak ended at the paddle just before.
        Assert.Equal("1", Get<Text>("PauseBest").text);

        Get<LevelController>("LevelController").BackToGamePressed();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("PausePanel"));

        GameObject ball = Get("Ball");
        Get<LevelController>("LevelController").RestartLevelPressed();
        Assert.Equal(2, ActiveScene());
        // A restart reloads scene 2 with fresh objects, so the old ball reference no longer
        // matches.
        Assert.NotSame(ball, Get("Ball"));

        Get<LevelController>("LevelController").NextLevelPressed();
        Assert.Equal(3, ActiveScene());

        Get<LevelController>("LevelController").PausePressed();
        Get<LevelController>("LevelController").BackToMainMenuPressed();
        // Leaving from the pause menu must restore time scale 1, not keep the paused 0.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, ActiveScene());
    }
}
