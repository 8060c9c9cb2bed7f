/*
 * Tracks the ball's streak of hits on dice, turns it into a damage tier shown on screen, and keeps
 * a best streak per level in PlayerPrefs. A hit on a die raises the combo. Touching the platform
 * or entering the death area ends the streak, and saves it first if it beats the best. After each
 * change, SetDamageUI sets damage 1, 2 or 3 and the matching sprite on the DamageDealer of the
 * same object, and dice read that value when hit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BallController : MonoBehaviour
{
    [SerializeField] private Text maxComboText;
    [SerializeField] private Text currentComboText;
    [SerializeField] private Text currentDamageText;
    [SerializeField] private ParticleSystem particleSlide;
    [SerializeField] private GameObject diceUpped;
    /// <summary>
    /// Needs at least three sprites, because SetDamageUI uses indexes 0, 1 and 2.
    /// </summary>
    [SerializeField] private Sprite[] ballSprite;
    [SerializeField] private AudioSource ballUppedClip;
    [SerializeField] private LevelController levelController;

    private int currentLevel;

    private DamageDealer damageDealer;
    private SpriteRenderer ballSpriteRenderer;

    private int currentCombo;
    private int maxCombo;

    private void Start()
    {
        // The build index keys the saved best per level, so scene 3 reads and writes "MaxCombo3".
        currentLevel = SceneManager.GetActiveScene().buildIndex;
        ballSpriteRenderer = GetComponent<SpriteRenderer>();
        damageDealer = GetComponent<DamageDealer>();
        currentCombo = 0;

        if (PlayerPrefs.HasKey("MaxCombo" + currentLevel.ToString()))
        {
            LoadMaxComboUI();
        }
        else
        {
            // With no saved key maxCombo is still 0, so this writes 0 under the key and
            // RefreshMaxCombo in LevelController can then find it.
            SetMaxComboUI();
        }
        ballSpriteRenderer.sprite = ballSprite[0];
        SetDamageUI();
    }

    private void SetMaxComboUI()
    {
        maxComboText.text = maxCombo.ToString();
        PlayerPrefs.SetInt("MaxCombo" + currentLevel.ToString(), maxCombo);
    }

    private void LoadMaxComboUI()
    {
        maxCombo = PlayerPrefs.GetInt("MaxCombo" + currentLevel.ToString());
        SetMaxComboUI();
    }

    /// <summary>
    /// Saves a running streak that beats the best; LevelController calls it when the level is won.
    /// </summary>
    public void SaveMaxCombo()
    {
        // Unlike the platform and death-area paths, this keeps currentCombo as it is.
        if (currentCombo > maxCombo)
        {
            maxCombo = currentCombo;
            SetMaxComboUI();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<DiceController>())
        {
            currentCombo++;
            currentComboText.text = currentCombo.ToString();
            SetDamageUI();
        }

        if (collision.gameObject.GetComponent<PlatformMovement>())
        {
            // The best is compared and saved before the reset below, or the streak would be lost.
            if (currentCombo > maxCombo)
            {
                maxCombo = currentCombo;
                SetMaxComboUI();
            }

            currentCombo = 0;
            currentComboText.text = currentCombo.ToString();
            SetDamageUI();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<DeathAreaManager>())
        {
            if (currentCombo > maxCombo)
            {
                maxCombo = currentCombo;
                SetMaxComboUI();
            }

            currentCombo = 0;
            currentComboText.text = currentCombo.ToString();
            SetDamageUI();
        }

    }

    private void SetDamageUI()
    {
        // The equality tests fire the power-up effects only on the hit that brings the streak to 5
        // or to 10. Switching diceUpped off and on re-enables it even if it was still active, so
        // whatever it does on enable runs again.
        if (currentCombo == 5 || currentCombo == 10)
        {
            diceUpped.SetActive(false);
            diceUpped.SetActive(true);
            ballUppedClip.Play();
            particleSlide.Play();
        }

        // Tiers: a combo of 5 to 9 gives damage 2 and sprite 1, and a combo of 10 or more gives
        // damage 3 and sprite 2. For example, a combo of 7 returns here and skips the reset below.
        if (currentCombo > 4 && currentCombo < 10)
        {
            damageDealer.DamageValue = 2;
            currentDamageText.text = damageDealer.DamageValue.ToString();
            ballSpriteRenderer.sprite = ballSprite[1];
            return;
        }
        else if (currentCombo > 9)
        {
            damageDealer.DamageValue = 3;
            currentDamageText.text = damageDealer.DamageValue.ToString();
            ballSpriteRenderer.sprite = ballSprite[2];
            return;
        }

        // Reached only for a combo of 0 to 4: it restores the base sprite and damage 1, and stops
        // the slide particles started at 5.
        ballSpriteRenderer.sprite = ballSprite[0];
        currentDamageText.text = "1";
        particleSlide.Stop();
        damageDealer.DamageValue = 1;
    }
}
