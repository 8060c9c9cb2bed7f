/*
 * A simpler pause and game-over menu. Pausing freezes time and disables the pause button, and
 * resuming undoes both. Restart and main menu set timeScale to 1, then load the scene after a 0.1
 * s wait.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;

public class LevelMenu : MonoBehaviour
{
    [SerializeField] private GameObject gameOverPanel;
    [SerializeField] private GameObject pausePanel;
    [SerializeField] private Button pauseButton;
    
    private void Start()
    {
        gameOverPanel.SetActive(false);
        pausePanel.SetActive(false);
        pauseButton.interactable = true;
    }

    public void PauseButton()
    {
        Time.timeScale = 0.0f;
        pauseButton.interactable = false;
        pausePanel.SetActive(true);
    }

    public void BackToGameButton()
    {
        Time.timeScale = 1f;
        pausePanel.SetActive(false);
        pauseButton.interactable = true;
    }

    public void GoToMainButton()
    {
        // timeScale must be 1 before the coroutine starts, because WaitForSeconds uses scaled time
        // and would never finish at 0.
        Time.timeScale = 1f;
        StartCoroutine(BackToMainMenu());
    }

    public void RestartButton()
    {
        Time.timeScale = 1f;
        StartCoroutine(RestartLevel());
    }

    private IEnumerator RestartLevel()
    {
        yield return new WaitForSeconds(0.1f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    private IEnumerator BackToMainMenu()
    {
        yield return new WaitForSeconds(0.1f);
        SceneManager.LoadScene(0);
    }
}
