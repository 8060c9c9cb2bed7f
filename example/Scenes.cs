/*
 * Builds each scene's objects the way a loaded scene file would: it creates objects and
 * components, places them, and fills the scripts' private serialized fields by name through Set.
 * Register ties build index 0 to the menu, 1 to 5 to one shared breakout layout and 6 to the timed
 * level. SceneManager.LoadScene clears the old objects, calls the builder, then runs Awake and
 * Start, so every field set here is in place before those messages. Names matter, since Program.cs
 * reads state back with GameObject.Find, which returns the first object of a name.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of the scene files: each builder creates a scene's objects and sets the scripts'
/// [SerializeField] fields, as Unity would load the scene; Register lists them by build index.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Registering an index again replaces its builder.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register(0, MainMenu);
        // Levels 1 to 5 all get the identical layout.
        for (int i = 1; i <= 5; i++)
        {
            SceneManager.Register(i, Breakout);
        }
        SceneManager.Register(6, TimedLevel);
    }

    /// <summary>
    /// Setting parent adds the transform to the parent's children, which is how DiceArea later
    /// enumerates its dice; a null parent leaves the object at the root.
    /// </summary>
    private static GameObject Place(string name, float x, float y, GameObject parent = null)
    {
        GameObject placed = new GameObject(name);
        placed.transform.position = new Vector2(x, y);
        placed.transform.parent = parent?.transform;
        return placed;
    }

    /// <summary>
    /// Each call makes a separate object at the origin holding a Transform and one T, the component
    /// taking the object's name.
    /// </summary>
    private static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        return Place(name, 0f, 0f, parent).AddComponent<T>();
    }

    private static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    private static void MainMenu()
    {
        // Each map gets a child button object; the panels below start active, since a new object's
        // activeSelf is true.
        GameObject[] maps = new GameObject[4];
        for (int i = 0; i < maps.Length; i++)
        {
            maps[i] = new GameObject("Map" + i);
            Place("Map" + i + "Button", 0f, 0f, maps[i]);
        }
        // Set finds the field by its exact name through reflection and returns the component so
        // calls chain; a name with no matching field makes the lookup give null and SetValue
        // throw.
        Add<MainMenuController>("MainMenu")
            .Set("infoPanel", new GameObject("InfoPanel"))
            .Set("selectLevelPanel", new GameObject("SelectLevelPanel"))
            .Set("exitPanel", new GameObject("ExitPanel"))
            .Set("clickAudio", Add<AudioSource>("ClickSound"))
            .Set("maps", maps);
    }

    /// <summary>
    /// One layout for levels 1 to 5. Dice B and C lie in the bonus block's row within its distance,
    /// dice A in that row beyond it, dice D in its column.
    /// </summary>
    private static void Breakout()
    {
        // The ball starts 0.5 above the paddle's centre.
        GameObject paddle = Place("Paddle", 0f, -4f);
        paddle.AddComponent<Rigidbody2D>();
        paddle.AddComponent<Collider2D>();
        GameObject ball = Place("Ball", 0f, -3.5f);
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<Collider2D>();
        ball.AddComponent<SpriteRenderer>();
        ball.AddComponent<DamageDealer>().Set("damageValue", 1);
        // The curve maps x in [-1, 1] to itself and clamps outside it: Evaluate(0.5) gives 0.5,
        // Evaluate(2) gives 1.
        PlatformMovement platformMovement = paddle.AddComponent<PlatformMovement>()
            .Set("speedPlatform", 20f)
            .Set("curveMovement", AnimationCurve.Linear(-1f, -1f, 1f, 1f))
            .Set("ballGo", ball)
            .Set("speedBallCoef", 1f);
        paddle.AddComponent<PlayerInput>();
        // Both walls go on layer 6; every other object here keeps the default layer 0.
        Place("LeftWall", -8f, 0f).AddComponent<Collider2D>().gameObject.layer = 6;
        Place("RightWall", 8f, 0f).AddComponent<Collider2D>().gameObject.layer = 6;

        // The two hit sounds are shared by every dice and the bonus, the roll sound by every dice.
        AudioSource[] hitClips = { Add<AudioSource>("HitSound0"), Add<AudioSource>("HitSound1") };
        AudioSource rollClip = Add<AudioSource>("RollSound");
        GameObject diceArea = new GameObject("DiceArea");
        // Parenting each dice to DiceArea makes it one of that object's children, in creation
        // order A to D. Setting the Roll trigger calls RollPlay and IsDead calls DestroyDice on
        // the dice's behaviours.
        void Dice(string name, string sprite, float x, float y)
        {
            GameObject dice = Place(name, x, y, diceArea);
            dice.AddComponent<SpriteRenderer>().sprite = Art(sprite);
            Animator animator = dice.AddComponent<Animator>();
            animator.AddEvent("Roll", "RollPlay");
            animator.AddEvent("IsDead", "DestroyDice");
            dice.AddComponent<EdgeCollider2D>();
            dice.AddComponent<DiceController>().Set("hitClip", hitClips).Set("rollClip", rollClip);
        }
        // From the bonus at (4, 2) with distance 5: C is 2 away, B 4 and A 10, while D sits 2
        // above it.
        Dice("DiceA", "dice_9", -6f, 2f);
        Dice("DiceB", "dice_0", 0f, 2f);
        Dice("DiceC", "dice_2", 2f, 2f);
        Dice("DiceD", "dice_9", 4f, 4f);

        GameObject bonus = Place("Bonus", 4f, 2f);
        bonus.AddComponent<SpriteRenderer>().sprite = Art("bonus_0");
        bonus.AddComponent<Animator>().AddEvent("Kick", "BonusPlay");
        bonus.AddComponent<EdgeCollider2D>();
        bonus.AddComponent<BonusController>()
            .Set("hitClip", hitClips)
            .Set("bonusClip", Add<AudioSource>("BonusSound"))
            .Set("distance", 5f)
            .Set("horizontalPS", new GameObject("HorizontalEffect"))
            .Set("verticalPS", new GameObject("VerticalEffect"))
            .Set("isHorizontal", true);

        GameObject pausePanel = new GameObject("PausePanel");
        GameObject gameOverPanel = new GameObject("GameOverPanel");
        GameObject successPanel = new GameObject("SuccessPanel");
        // Field names such as MaxComboText and succsessClip are passed exactly as declared, case
        // and spelling included, since Set matches them literally.
        LevelController levelController = Add<LevelController>("LevelController")
            .Set("platform", paddle)
            .Set("ball", ball)
            .Set("diceArea", diceArea)
            .Set("pausePanel", pausePanel)
            .Set("gameOverPanel", gameOverPanel)
            .Set("successPanel", successPanel)
            .Set("MaxComboText", new[] { Add<Text>("PauseBest", pausePanel), Add<Text>("GameOverBest", gameOverPanel), Add<Text>("SuccessBest", successPanel) })
            .Set("lifeImg", new[] { new GameObject("Life0"), new GameObject("Life1"), new GameObject("Life2") })
            .Set("pauseButton", Add<Button>("PauseButton"))
            .Set("deathClip", Add<AudioSource>("DeathSound"))
            .Set("succsessClip", Add<AudioSource>("SuccessSound"))
            .Set("clickClip", Add<AudioSource>("ClickSound"))
            .Set("platformMovement", platformMovement);

        ball.AddComponent<BallController>()
            .Set("maxComboText", Add<Text>("MaxComboText"))
            .Set("currentComboText", Add<Text>("ComboText"))
            .Set("currentDamageText", Add<Text>("DamageText"))
            .Set("particleSlide", Add<ParticleSystem>("SlideEffect"))
            .Set("diceUpped", new GameObject("DiceUpped"))
            .Set("ballSprite", new[] { Art("ball_0"), Art("ball_1"), Art("ball_2") })
            .Set("ballUppedClip", Add<AudioSource>("UpSound"))
            .Set("levelController", levelController);

        // The death area lies 2 below the paddle.
        GameObject deathArea = Place("DeathArea", 0f, -6f);
        deathArea.AddComponent<Collider2D>();
        deathArea.AddComponent<DeathAreaManager>().Set("levelController", levelController);
    }

    /// <summary>
    /// The tag equals the name, and the collider is the 3D kind, so these areas answer the 3D
    /// Physics calls, not Physics2D.
    /// </summary>
    private static GameObject Area(string tag)
    {
        GameObject area = new GameObject(tag);
        area.tag = tag;
        area.AddComponent<Collider>();
        return area;
    }

    private static void TimedLevel()
    {
        GameObject player = new GameObject("Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        GameObject deathArea = Area("DeathArea");
        Area("SuccessArea");
        Area("Obstacle").AddComponent<Animator>();
        GameObject gameOverPanel = new GameObject("GameOverPanel");
        // One pause button is shared by LevelProgress and LevelMenu.
        Button pauseButton = Add<Button>("PauseButton");

        // LevelProgress is added first and filled once MusicController exists, since each refers
        // to the other; both are set before LoadScene runs Awake.
        LevelProgress levelProgress = player.AddComponent<LevelProgress>();
        MusicController musicController = player.AddComponent<MusicController>()
            .Set("levelProgress", levelProgress)
            .Set("gameOver", Add<AudioSource>("GameOverSound"))
            .Set("success", Add<AudioSource>("SuccessSound"))
            .Set("stoneHit", Add<AudioSource>("HitSound"))
            .Set("stoneRolling", Add<AudioSource>("RollingSound"))
            .Set("clickButton", Add<AudioSource>("ClickSound"))
            .Set("tickTackAudio", Add<AudioSource>("TickSound"))
            .Set("maxVolume", 0.3f)
            .Set("maxSpeed", 5f)
            .Set("timerAudioHit", 1f);
        // The timer starts at 60; Program's loop advances 15 seconds per pass until the game over
        // panel shows.
        levelProgress
            .Set("GameOverTimeLine", Add<PlayableDirector>("Timeline"))
            .Set("musicController", musicController)
            .Set("gameOverPanel", gameOverPanel)
            .Set("deathArea", deathArea)
            .Set("timerText", Add<Text>("TimerText"))
            .Set("timerImage", Add<Image>("TimerImage"))
            .Set("pauseButton", pauseButton)
            .Set("timer", 60f);

        Add<LevelMenu>("LevelMenu")
            .Set("gameOverPanel", gameOverPanel)
            .Set("pausePanel", new GameObject("PausePanel"))
            .Set("pauseButton", pauseButton);
    }
}
