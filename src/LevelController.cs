/*
 * Runs one brick-breaker level: lives, pause and menu buttons, spotting the win, and saving
 * progress. Every 2 s of game time, FixedUpdate counts the children of diceArea. When none are
 * left it resets the ball and platform, blocks a new kick, saves the best combo and the unlocked
 * level, and shows the success panel. LifeLost resets positions until the lives run out, then
 * calls GameOver. Pausing sets Time.timeScale to 0; the menu and restart buttons set it back to 1
 * before loading a scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class LevelController : MonoBehaviour
{
    [Header("Playable Elements")]
    [SerializeField] private GameObject platform;
    [SerializeField] private GameObject ball;
    [SerializeField] private GameObject diceArea;
    [Space(5)]

    [Header("Game Panels")]
    [SerializeField] private GameObject pausePanel;
    [SerializeField] private GameObject gameOverPanel;
    [SerializeField] private GameObject successPanel;
    [Space(5)]

    [Header("UI Elements")]
    [SerializeField] private Text[] MaxComboText;
    [SerializeField] private GameObject[] lifeImg;
    [SerializeField] private Button pauseButton;
    [Space(5)]

    [Header("Clips")]
    [SerializeField] private AudioSource deathClip;
    [SerializeField] private AudioSource succsessClip;
    [SerializeField] private AudioSource clickClip;
    [Space(5)]

    [Header("Scripts")]
    [SerializeField] private PlatformMovement platformMovement;

    /// <summary>
    /// The first three losses leave 2, 1 and 0 and reset the ball; the fourth gives -1 and calls
    /// GameOver.
    /// </summary>
    private int lifeCount = 3;
    private int currentLevel;
    private float timer = 2f;
    private float currentTime;
    private bool isChecking = true;
    private Vector2 ballPosition;
    private Vector2 platformPosition;

    private void Start()
    {
        currentTime = timer;
        currentLevel = SceneManager.GetActiveScene().buildIndex;
        pauseButton.interactable = true;
        pausePanel.SetActive(false);
        gameOverPanel.SetActive(false);
        successPanel.SetActive(false);
        ShowLifesUI();
        // Positions taken at Start are where LoadPositions puts the ball and platform back.
        SetPositions();
    }

    private void SetPositions()
    {
        ballPosition = ball.transform.position;
        platformPosition = platform.transform.position;
    }

    private void LoadPositions()
    {
        // Velocity is cleared before the ball is moved, so it does not keep its speed after the
        // jump; IsStarted false makes the ball follow the platform until the next kick.
        ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        ball.transform.position = ballPosition;
        platform.transform.position = platformPosition;
        platformMovement.IsStarted = false;
    }

    private void ShowLifesUI()
    {
        // With lifeCount 2 and three images, indexes 0 and 1 show and index 2 hides.
        for (int i = 0; i < lifeImg.Length; i++)
        {
            if (i < lifeCount)
            {
                lifeImg[i].SetActive(true);
                continue;
            }
            lifeImg[i].SetActive(false);
        }
    }

    public void LifeLost()
    {
        deathClip.Play();
        lifeCount -= 1;

        // The two checks cannot both be true, so a loss either resets positions or ends the game.
        if (lifeCount >= 0)
        {
            ShowLifesUI();
            LoadPositions();
        }

        if (lifeCount < 0)
        {
            GameOver();
        }
    }

    public void PausePressed()
    {
        clickClip.Play();
        pauseButton.interactable = false;
        Time.timeScale = 0f;
        pausePanel.SetActive(true);
        // Fills the pause panel's best-combo labels from the saved value.
        RefreshMaxCombo();
    }

    public void BackToGamePressed()
    {
        clickClip.Play();
        pauseButton.interactable = true;
        Time.timeScale = 1f;
        pausePanel.SetActive(false);
    }

    public void BackToMainMenuPressed()
    {
        clickClip.Play();

        if (Time.timeScale == 0f)
        {
            Time.timeScale = 1f;
        }

        SceneManager.LoadScene(0);
    }

    public void RestartLevelPressed()
    {
        clickClip.Play();

        if (Time.timeScale == 0f)
        {
            Time.timeScale = 1f;
        }

        lifeCount = 3;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void NextLevelPressed()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    private void GameOver()
    {
        lifeCount = 3;
        pauseButton.interactable = false;
        RefreshMaxCombo();
        StartCoroutine(GameOverProcess());
    }

    private void LevelPassed()
    {
        // Build index 5 does not overwrite the saved "LevelKey", nor does a level below it.
        if (SceneManager.GetActiveScene().buildIndex != 5 && SceneManager.GetActiveScene().buildIndex > PlayerPrefs.GetInt("LevelKey"))
        {
            // Stores the highest build index passed; MainMenuController shows maps up to this
            // index. GetInt returns 0 when the key is missing.
            PlayerPrefs.SetInt("LevelKey", SceneManager.GetActiveScene().buildIndex);

        }
        pauseButton.interactable = false;
        pausePanel.SetActive(false);
        successPanel.SetActive(true);
        succsessClip.Play();
        Time.timeScale = 1f;
    }

    private IEnumerator GameOverProcess()
    {
        Destroy(ball.gameObject);
        gameOverPanel.SetActive(true);
        yield return new WaitForSeconds(1f);
    }

    private void CheckArea()
    {
        int diceCount = 0;

        // Enumerating a Transform visits only its direct children, so only objects placed straight
        // under diceArea are counted.
        foreach (Transform dice in diceArea.transform)
        {
            diceCount += 1;
        }

        if (diceCount == 0)
        {
            LoadPositions();
            platformMovement.LevelPassed = true;
            // SaveMaxCombo writes PlayerPrefs before RefreshMaxCombo reads it, so the labels show
            // the final best.
            ball.GetComponent<BallController>().SaveMaxCombo();
            RefreshMaxCombo();
            // Turning off checking makes the win sequence run only once.
            isChecking = false;
            LevelPassed();
        }
    }

    private void RefreshMaxCombo()
    {
        // If the key was never saved, the labels keep their current text.
        if (PlayerPrefs.HasKey("MaxCombo" + currentLevel.ToString()))
        {
            foreach (Text label in MaxComboText)
            {
                label.text = PlayerPrefs.GetInt("MaxCombo" + currentLevel.ToString()).ToString();
            }
        }
    }

    private void FixedUpdate()
    {
        if (currentTime > 0.0f)
        {
            currentTime -= Time.deltaTime;
        }

        // The countdown restarts at timer, so CheckArea runs about every 2 s. While timeScale is
        // 0, Unity does not call FixedUpdate, so no checks run during a pause.
        if (currentTime <= 0.0f && isChecking)
        {
            currentTime = timer;
            CheckArea();
        }
    }

}
