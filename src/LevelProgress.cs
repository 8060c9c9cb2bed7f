/*
 * Countdown and finish logic for a 3D level, decided by what this object's trigger touches. Update
 * runs TimerCount until LevelComplete is set. The timer running out or a "DeathArea" tag calls
 * GameOver. A "SuccessArea" tag disables the death area, plays the timeline and success sound, and
 * after 2 s loads the next scene, or scene 0 from build index 4 upward. MusicController reads the
 * public LevelComplete flag to stop its loops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Playables;

public class LevelProgress : MonoBehaviour
{
    [SerializeField] private PlayableDirector GameOverTimeLine;
    [SerializeField] private MusicController musicController;
    [SerializeField] private GameObject gameOverPanel;
    [SerializeField] private GameObject deathArea;

    [Space(10)]
    [SerializeField] private Text timerText;
    [SerializeField] private Image timerImage;
    [SerializeField] private Button pauseButton;
    [SerializeField] private float timer;

    private float currentTime;
    private bool isStarting;
    public bool LevelComplete;

    private void Start()
    {
        currentTime = timer;
        isStarting = false;
        LevelComplete = false;
    }

    private void OnTriggerEnter(Collider area)
    {

        if (area.CompareTag("DeathArea"))
        {
            GameOver();
        }

        if (area.CompareTag("SuccessArea"))
        {
            // Deactivating the death area stops a later DeathArea contact from turning the success
            // into a game over.
            deathArea.SetActive(false);
            GameOverTimeLine.Play();
            musicController.SuccessPlay();
            StartCoroutine(NextLevel());
        }
    }

    private void GameOver()
    {
        GameOverTimeLine.Play();
        LevelComplete = true;
        musicController.GameOverPlay();
        gameOverPanel.SetActive(true);
        pauseButton.interactable = false;
    }

    private IEnumerator NextLevel()
    {
        // The flag is set before the wait, so the timer stops during the 2 s delay.
        LevelComplete = true;
        yield return new WaitForSeconds(2f);

        if (SceneManager.GetActiveScene().buildIndex < 4)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        else
        {
            SceneManager.LoadScene(0);
        }
    }

    private void TimerCount()
    {
        currentTime -= Time.deltaTime;
        // The "00" format rounds to whole seconds, so 9.6 shows as "10".
        timerText.text = currentTime.ToString("00");
        // The fill is the fraction of time left; with timer 60 and 30 s left it is 0.5.
        timerImage.fillAmount = currentTime / timer;

        if (timerImage.fillAmount <= 0)
        {
            // GameOver sets LevelComplete, so Update stops calling this and the game over runs
            // once from the timer.
            GameOver();
        }
    }

    private void Update()
    {
        if (!LevelComplete)
        {
            TimerCount();
        }
    }
}
