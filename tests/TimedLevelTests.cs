/*
 * Checks for the timed 3D level in scene 6: its pause menu, countdown, end areas and player
 * sounds. Each test steps the engine by set amounts and reads time scale, panels, timer fill,
 * scene index and audio state. The delays asserted (about 0.1 s before leaving, 2 s after success,
 * a pause between hit sounds) come from bracketing: one run falls short of the change and the next
 * passes it.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

public class TimedLevelTests : SceneTest
{
    [Fact]
    public void LevelMenuPausesResumesAndLeavesAfterATenthOfASecond()
    {
        Load(6);
        Get<LevelMenu>("LevelMenu").PauseButton();
        Engine.Run(1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("PausePanel"));
        // While paused a full second of running must leave the timer untouched at a fill of 1.
        Assert.Equal(1f, Get<Image>("TimerImage").fillAmount);

        Get<LevelMenu>("LevelMenu").BackToGameButton();
        Engine.Run(1f);
        Assert.False(Active("PausePanel"));
        Assert.True(Get<Image>("TimerImage").fillAmount < 1f);

        GameObject player = Get("Player");
        Get<LevelMenu>("LevelMenu").RestartButton();
        Engine.Run(0.12f);
        Assert.Equal(6, ActiveScene());
        Assert.NotSame(player, Get("Player"));

        Get<LevelMenu>("LevelMenu").PauseButton();
        // Time scale is restored at once, but the scene is still 6 after 0.06 s and is 0 by 0.12
        // s.
        Get<LevelMenu>("LevelMenu").GoToMainButton();
        Assert.Equal(1f, Time.timeScale);
        Engine.Run(0.06f);
        Assert.Equal(6, ActiveScene());
        Engine.Run(0.06f);
        Assert.Equal(0, ActiveScene());
    }

    [Fact]
    public void CountdownShowsTheTimeLeftAndEndsInGameOver()
    {
        Load(6);

        Engine.Run(15f);
        // Worked numbers: 15 s into the countdown the text reads 45 and the fill 0.75, which is 45
        // of 60 seconds left.
        Assert.Equal("45", Get<Text>("TimerText").text);
        Assert.Equal(0.75f, Get<Image>("TimerImage").fillAmount, 3);
        Assert.False(Active("GameOverPanel"));

        // 60.1 s in total passes the end of the countdown, which shows game over, plays the
        // timeline and disables pausing.
        Engine.Run(45.1f);
        Assert.True(Active("GameOverPanel"));
        Assert.True(Get<PlayableDirector>("Timeline").isPlaying);
        Assert.True(Get<AudioSource>("GameOverSound").isPlaying);
        Assert.False(Get<Button>("PauseButton").interactable);
    }

    [Fact]
    public void DeathAreaEndsTheGameAndSuccessAreaLoadsTheMenuTwoSecondsLater()
    {
        Load(6);
        Physics.Trigger(Get("Player"), Get("DeathArea"));
        Assert.True(Active("GameOverPanel"));

        Load(6);
        Physics.Trigger(Get("Player"), Get("SuccessArea"));
        // Reaching success switches off the death area, and the menu loads between 1.9 and 2.1 s
        // later.
        Assert.False(Active("DeathArea"));
        Assert.True(Get<AudioSource>("SuccessSound").isPlaying);
        Engine.Run(1.9f);
        Assert.Equal(6, ActiveScene());
        Engine.Run(0.2f);
        Assert.Equal(0, ActiveScene());
    }

    [Fact]
    public void RollingFollowsTheSpeedHitsWaitAndSoundsStopAtTheEnd()
    {
        Load(6);
        Get<Rigidbody>("Player").velocity = new Vector3(1f, 0f, 0f);
        Engine.Run(0.02f);
        // Rolling volume is 0.06 at speed 1 and 0.3 at speed 10.
        Assert.Equal(0.06f, Get<AudioSource>("RollingSound").volume, 3);
        Get<Rigidbody>("Player").velocity = new Vector3(10f, 0f, 0f);
        Engine.Run(0.02f);
        Assert.Equal(0.3f, Get<AudioSource>("RollingSound").volume, 3);

        Engine.Run(1f);
        Physics.Touch(Get("Player"), Get("Obstacle"));
        Assert.True(Get<AudioSource>("HitSound").isPlaying);
        Get<AudioSource>("HitSound").Stop();
        // A touch 0.5 s after a hit makes no sound, but one 1.1 s after it does, so hits must be
        // spaced between those two gaps.
        Engine.Run(0.5f);
        Physics.Touch(Get("Player"), Get("Obstacle"));
        Assert.False(Get<AudioSource>("HitSound").isPlaying);
        Engine.Run(0.6f);
        Physics.Touch(Get("Player"), Get("Obstacle"));
        Assert.True(Get<AudioSource>("HitSound").isPlaying);

        Get<MusicController>("Player").OnClickPlay();
        Assert.True(Get<AudioSource>("ClickSound").isPlaying);

        Physics.Trigger(Get("Player"), Get("DeathArea"));
        Engine.Run(0.02f);
        // Dying stops both the rolling and ticking sounds within one step.
        Assert.False(Get<AudioSource>("RollingSound").isPlaying);
        Assert.False(Get<AudioSource>("TickSound").isPlaying);
    }
}
