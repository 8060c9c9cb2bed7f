/*
 * Sounds for a 3D rolling player: it loops the rolling and ticking sounds, sets the rolling volume
 * from speed, limits how often the hit sound plays, and offers one-shot sounds that LevelProgress
 * calls. It must sit on an object with a Rigidbody, which Start fetches.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    [SerializeField] private LevelProgress levelProgress;
    [SerializeField] private AudioSource gameOver;
    [SerializeField] private AudioSource success;
    [SerializeField] private AudioSource stoneHit;
    [SerializeField] private AudioSource stoneRolling;
    [SerializeField] private AudioSource clickButton;
    [SerializeField] private AudioSource tickTackAudio;

    [Space(10)]
    [SerializeField, Range(0.01f, 0.4f)] private float maxVolume;
    [SerializeField, Range(1f, 6f)] private float maxSpeed;
    [SerializeField] private float timerAudioHit = 1f;

    [Space(10)]
    private float percents = 100f;

    private float volumeRolling;
    private float currentTime;
    private bool isStarting;
    private Rigidbody playerBody;

    private void Start()
    {
        playerBody = GetComponent<Rigidbody>();
        stoneRolling.Play();
        tickTackAudio.Play();
        currentTime = timerAudioHit;
    }

    private void OnCollisionEnter(Collision col)
    {
        // The hit sound needs currentTime below 0; Update counts it down from timerAudioHit.
        if (col.gameObject.GetComponent<Animator>() && currentTime < 0.0f)
        {
            stoneHit.Play();
            currentTime = timerAudioHit;

        }
    }

    public void OnClickPlay()
    {
        clickButton.Play();
    }

    public void GameOverPlay()
    {
        gameOver.Play();
    }

    public void SuccessPlay()
    {
        success.Play();
    }

    private void Update()
    {
        currentTime -= Time.deltaTime;
        // With maxSpeed 4 and speed 2, volumeRolling is 50 and the volume is half of maxVolume;
        // speeds above maxSpeed are capped at maxVolume.
        volumeRolling = playerBody.velocity.magnitude / maxSpeed * percents;
        stoneRolling.volume = Mathf.Min(maxVolume * volumeRolling / percents, maxVolume);

        // Once the level ends, both loops are stopped every frame.
        if (levelProgress.LevelComplete)
        {
            stoneRolling.Stop();
            tickTackAudio.Stop();
        }
    }
}
