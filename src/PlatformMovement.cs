/*
 * Moves the paddle from input, stops it at walls on layer 6, and launches the ball. Wall contacts
 * store the wall normal, and Move drops input that pushes into the wall. Before launch the ball
 * follows the paddle's x. KickBall fires the ball upward once; each later paddle hit resets the
 * ball's velocity and pushes it sideways more the farther the contact is from the paddle's centre.
 * LevelController sets IsStarted and LevelPassed.
 */
using UnityEngine;

public class PlatformMovement : MonoBehaviour
{
    [SerializeField, Range(10f, 40f)] private float speedPlatform;
    [SerializeField] private AnimationCurve curveMovement;
    [SerializeField] private GameObject ballGo;
    [SerializeField, Range(0.9f, 3f)] private float speedBallCoef;

    private Vector2 wallNormal = Vector2.zero;
    private Rigidbody2D ballRb;
    private Rigidbody2D platformRb;
    private bool isStarted;
    private bool levelPassed;

    public bool IsStarted { set { isStarted = value; } }
    public bool LevelPassed { set { levelPassed = value; } }

    private void Start()
    {
        platformRb = GetComponent<Rigidbody2D>();
        ballRb = ballGo.GetComponent<Rigidbody2D>();
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 6)
        {
            // The first contact's normal points away from the wall, toward the paddle.
            wallNormal = collision.contacts[0].normal;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 6)
        {
            wallNormal = Vector2.zero;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 6)
        {
            wallNormal = collision.contacts[0].normal;
            platformRb.velocity = Vector2.zero;
        }

        if (isStarted == true && collision.gameObject.GetComponent<DamageDealer>())
        {
            Vector2 ballPosition = collision.contacts[0].point;
            Vector2 platformPosition = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
            ballRb.velocity = Vector2.zero;
            // With the paddle at x 0, contact at x -0.5 and coefficient 1, the force is (-100,
            // 250); a hit at the centre goes straight up.
            float posDiff = (platformPosition.x - ballPosition.x);

            if (ballPosition.x < platformPosition.x)
            {
                // The branch sets the direction, so Abs removes the sign of posDiff.
                ballRb.AddForce(new Vector2(-Mathf.Abs(posDiff * 200f * speedBallCoef), 250f * speedBallCoef));
            }
            else
            {
                ballRb.AddForce(new Vector2(Mathf.Abs(posDiff * 200f * speedBallCoef), 250f * speedBallCoef));
            }
        }
    }

    public void Move(float horizontalDirection)
    {
        // A wall on the left gives a normal with positive x, so input to the left is set to 0; the
        // next check does the same for the right.
        if (wallNormal.x > 0f && horizontalDirection < 0f)
        {
            horizontalDirection = 0f;
        }

        if (wallNormal.x < 0f && horizontalDirection > 0f)
        {
            horizontalDirection = 0f;
        }

        // Input goes through curveMovement, and the vertical velocity is kept.
        platformRb.velocity = new Vector2(curveMovement.Evaluate(horizontalDirection) * speedPlatform, platformRb.velocity.y);

        if (isStarted == false)
        {
            // Before launch, the ball takes the paddle's x and keeps its own y.
            ballGo.transform.position = new Vector2(gameObject.transform.position.x, ballGo.transform.position.y);
        }
    }

    public void KickBall()
    {
        // levelPassed blocks a new launch after the win.
        if (isStarted == false && levelPassed == false)
        {
            ballRb.AddForce(new Vector2(0f, 250f * speedBallCoef));
            isStarted = true;
        }
    }

}
