/*
 * Plays one scripted run of the game: registers the scene builders, loads scene 0, calls menu and
 * level methods directly, sets input, advances frames and reports contacts and triggers, printing
 * one line per step through Say. Scenes.Register must come first, since LoadScene looks each
 * builder up by its index. The helpers read state by object name with GameObject.Find, which also
 * finds inactive objects, so Active, Maps and Lives can test hidden ones.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: the host loads the scenes, runs frames and says when objects touch, as the engine's
// physics would, while one run is played as a player would; each step prints what the game shows.
Scenes.Register();
SceneManager.LoadScene(0);
Find<MainMenuController>("MainMenu").StartGamePressed();
Say("Start game", "maps open: " + Maps());
Find<MainMenuController>("MainMenu").LevelOneSelected();
Say("Level one", "lives " + Lives());

// The axis stays at 1 for Math.Round(0.2 / 0.02) = 10 frames, then one more frame runs with it at
// 0.
Input.SetAxis("Horizontal", 1f);
Engine.Run(0.2f);
Input.SetAxis("Horizontal", 0f);
Engine.Run(0.02f);
Say("Paddle moved right", $"paddle x {X("Paddle")}, ball x {X("Ball")}");
// A pressed button is seen only until the end of the next frame, when Input.EndFrame clears it, so
// exactly one 0.02 s frame is run for it.
Input.PressButton("Jump");
Engine.Run(0.02f);
Say("Jump", "ball velocity " + Velocity());

Hit("DiceC");
Say("Ball hits DiceC", $"DiceC state {Find<Animator>("DiceC").GetInteger("State")}, {Streak()}");
Bounce(0.5f);
Say("Ball hits the paddle right of centre", $"ball velocity {Velocity()}, {Streak()}");
// Unlike Hit, no Part follows, so the pair stays touching and OnCollisionStay2D is raised every
// fixed step until one of the two is destroyed; the point lies 0.4 below the bonus at (4, 2).
Physics2D.Touch(Ball(), GameObject.Find("Bonus"), new Vector2(4f, 1.6f), Vector2.down);
Say("Ball hits the bonus block", $"ball velocity {Velocity()}, DiceB there: {(bool)GameObject.Find("DiceB")}, DiceC state {Find<Animator>("DiceC").GetInteger("State")}");
Engine.Run(2.1f);
Say("Two seconds later", $"ball velocity {Velocity()}, bonus there: {(bool)GameObject.Find("Bonus")}");
Physics2D.Trigger(Ball(), GameObject.Find("DeathArea"));
Say("Ball falls into the death area", $"lives {Lives()}, ball at x {X("Ball")} y {Ball().transform.position.y}, ball velocity {Velocity()}");
Input.PressButton("Jump");
Engine.Run(0.02f);
Say("Jump", "ball velocity " + Velocity());

// Enumerating a Transform walks a copy of its children, so removing dice inside the loop does not
// disturb it; each dice is hit until its object is removed, which the flush after each raised
// contact lets happen inside Hit.
foreach (Transform dice in GameObject.Find("DiceArea").transform)
{
    while (dice)
    {
        Hit(dice.gameObject.name);
        Say("Ball hits " + dice.gameObject.name, $"state {dice.GetComponent<Animator>().GetInteger("State")}, there: {(bool)dice}, {Streak()}");
    }
}
Bounce(0f);
Say("Ball back on the paddle", Streak());
Engine.Run(2.1f);
Say("Dice area empty", $"success panel {Active("SuccessPanel")}, LevelKey {PlayerPrefs.GetInt("LevelKey")}, best streak shown {Find<Text>("SuccessBest").text}");

Find<LevelController>("LevelController").BackToMainMenuPressed();
Say("Main menu", "");
Find<MainMenuController>("MainMenu").StartGamePressed();
Say("Start game", "maps open: " + Maps());

// Scene 6 is reached by "Next level" from scene 5; the host opens it here.
SceneManager.LoadScene(6);
Say("Timed level", $"game over panel {Active("GameOverPanel")}");
while (!Active("GameOverPanel"))
{
    Engine.Run(15f);
    Say("15 seconds on", $"timer {Find<Text>("TimerText").text}, fill {Find<Image>("TimerImage").fillAmount:0.00}, game over panel {Active("GameOverPanel")}, pause button on {Find<Button>("PauseButton").interactable}");
}
Find<LevelMenu>("LevelMenu").GoToMainButton();
Engine.Run(0.2f);
Say("Go to main", "");
Find<MainMenuController>("MainMenu").ExitGamePressed();
Say("Exit", $"exit panel {Active("ExitPanel")}");
Find<MainMenuController>("MainMenu").YesButtonPressed();
Say("Yes", $"quit asked {Application.quitRequested}");

// GameObject.Find gives null for a name not in the scene, so the chained call then throws.
static T Find<T>(string name)
{
    return GameObject.Find(name).GetComponent<T>();
}

static bool Active(string name)
{
    return GameObject.Find(name).activeSelf;
}

static GameObject Ball()
{
    return GameObject.Find("Ball");
}

static float X(string name)
{
    return GameObject.Find(name).transform.position.x;
}

static string Velocity()
{
    Vector2 velocity = Ball().GetComponent<Rigidbody2D>().velocity;
    return $"({velocity.x:0.##}, {velocity.y:0.##})";
}

static string Maps()
{
    // Lists the indexes of active Map objects, e.g. "0 1" when only Map0 and Map1 are active, and
    // an empty string when none are.
    return string.Join(" ", Enumerable.Range(0, 4).Where(i => Active("Map" + i)));
}

static int Lives()
{
    return Enumerable.Range(0, 3).Count(i => Active("Life" + i));
}

static string Streak()
{
    return $"combo {Find<Text>("ComboText").text}, damage {Find<Text>("DamageText").text}";
}

static void Hit(string name)
{
    GameObject target = GameObject.Find(name);
    // Touch then Part in one call raises OnCollisionEnter2D and OnCollisionExit2D before any frame
    // runs, so no Stay is raised; the ball sees the normal pointing down.
    Physics2D.Touch(Ball(), target, target.transform.position, Vector2.down);
    Physics2D.Part(Ball(), target);
}

static void Bounce(float offset)
{
    GameObject paddle = GameObject.Find("Paddle");
    // With the paddle at x 0, offset 0.5 puts the contact at (0.5, -3.8), between the paddle at y
    // -4 and the ball's start at -3.5; the ball sees the normal up.
    Physics2D.Touch(Ball(), paddle, new Vector2(paddle.transform.position.x + offset, -3.8f), Vector2.up);
    Physics2D.Part(Ball(), paddle);
}

static void Say(string step, string shown)
{
    // An empty shown drops the last separator: step "Go" in scene 0 prints "scene 0 | Go".
    Console.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex} | {step}" + (shown == "" ? "" : " | " + shown));
}
