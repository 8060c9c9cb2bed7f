/*
 * The main menu: shows one of three panels at a time and loads levels 1 to 4 by build index.
 * Before the level-select panel opens, CheckLevelAccess reads "LevelKey", the highest level passed
 * as saved by LevelController, and shows only the maps up to that index. NoButtonPressed calls
 * Start again to hide all panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    [SerializeField] private GameObject infoPanel;
    [SerializeField] private GameObject selectLevelPanel;
    [SerializeField] private GameObject exitPanel;
    [SerializeField] private AudioSource clickAudio;

    [SerializeField] private GameObject[] maps;

    private int levelKey;

    private void Start()
    {
        infoPanel.SetActive(false);
        selectLevelPanel.SetActive(false);
        exitPanel.SetActive(false);
    }

    public void StartGamePressed()
    {
        clickAudio.Play();
        CheckLevelAccess();
        selectLevelPanel.SetActive(true);
        infoPanel.SetActive(false);
        exitPanel.SetActive(false);
    }

    public void LevelOneSelected()
    {
        SceneManager.LoadScene(1);
    }

    public void LevelTwoSelected()
    {
        SceneManager.LoadScene(2);
    }

    public void LevelThreeSelected()
    {
        SceneManager.LoadScene(3);
    }

    public void LevelFourSelected()
    {
        SceneManager.LoadScene(4);
    }

    private void CheckLevelAccess()
    {
        if (PlayerPrefs.HasKey("LevelKey"))
        {
            levelKey = PlayerPrefs.GetInt("LevelKey");
        }
        else
        {
            // On first run levelKey is still 0, so 0 is saved and the key exists from then on.
            PlayerPrefs.SetInt("LevelKey", levelKey);
        }

        for (int i = 0; i < maps.Length; i++)
        {
            // With levelKey 2, maps 0, 1 and 2 show and the rest hide, so with nothing passed only
            // maps[0] is shown. Each child of a shown map is also activated.
            if (i <= levelKey)
            {
                maps[i].SetActive(true);

                foreach (Transform child in maps[i].transform)
                {
                    child.gameObject.SetActive(true);
                }
            }
            else
            {
                maps[i].SetActive(false);
            }
        }
    }

    public void InfoButtonPressed()
    {
        clickAudio.Play();
        selectLevelPanel.SetActive(false);
        infoPanel.SetActive(true);
        exitPanel.SetActive(false);
    }

    public void ExitGamePressed()
    {
        clickAudio.Play();
        selectLevelPanel.SetActive(false);
        infoPanel.SetActive(false);
        exitPanel.SetActive(true);
    }

    public void YesButtonPressed()
    {
        clickAudio.Play();
        // Application.Quit has no effect in the Unity Editor, only in a built player.
        Application.Quit();
    }

    public void NoButtonPressed()
    {
        clickAudio.Play();
        Start();
    }
}
