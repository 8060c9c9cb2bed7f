/*
 * A bonus block that freezes the ball for two seconds when hit, blasts along one axis, then
 * releases the ball at its old velocity and destroys itself. OnCollisionEnter2D stores the ball's
 * velocity, starts the countdown and disables the block's collider. ApplyBonus casts rays both
 * ways along the chosen axis and calls GotBonus on each DiceController they hit. FixedUpdate holds
 * the ball still while the countdown runs, then lets it go.
 */
using UnityEngine;
public class BonusController : MonoBehaviour
{
    [SerializeField] private AudioSource[] hitClip;
    [SerializeField] private AudioSource bonusClip;
    /// <summary>
    /// Length of each ray, measured from the block's position.
    /// </summary>
    [SerializeField] private float distance;
    [SerializeField] private GameObject horizontalPS;
    [SerializeField] private GameObject verticalPS;
    /// <summary>
    /// True casts rays left and right; false casts them up and down.
    /// </summary>
    [SerializeField] private bool isHorizontal;
    private EdgeCollider2D diceCollider;
    private SpriteRenderer spriteRenderer;
    private Animator animator;
    private Rigidbody2D ballRb;
    private bool damageAble = true;
    private Vector2 ballDirection = Vector2.zero;
    private Vector2 directionLeftView = Vector2.left;
    private Vector2 directionRightView = Vector2.right;
    private Vector2 directionUpView = Vector2.up;
    private Vector2 directionDownView = Vector2.down;
    /// <summary>
    /// Seconds left in the freeze; it stays 0 until the first hit, so FixedUpdate does nothing
    /// before then.
    /// </summary>
    private float currentTime;
    private float delay = 2f;
    private System.Random random;

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        diceCollider = GetComponent<EdgeCollider2D>();
        horizontalPS.SetActive(false);
        verticalPS.SetActive(false);
        random = new System.Random();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<DamageDealer>() && damageAble)
        {
            // Random.Next excludes its upper bound, so any clip index can be picked; an empty
            // array gives an index out of range.
            hitClip[random.Next(0, hitClip.Length)].Play();
            ballRb = collision.gameObject.GetComponent<Rigidbody2D>();
            // The velocity is copied before it is zeroed, so FixedUpdate can give it back to the
            // ball later.
            ballDirection = ballRb.velocity;
            currentTime = delay;
            collision.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            damageAble = false;
            // Disabling the collider here, before ApplyBonus, stops the ball from hitting the
            // block again, and the rays pass over the disabled collider.
            diceCollider.enabled = false;
            ApplyBonus();
        }
    }

    private void ApplyBonus()
    {
        animator.SetTrigger("Kick");

        if (isHorizontal)
        {
            // RaycastAll returns every collider along the ray, so all dice within distance in a
            // row are hit, not just the nearest.
            RaycastHit2D[] hitArrayLeftView = Physics2D.RaycastAll(transform.position, directionLeftView, distance);
            RaycastHit2D[] hitArrayRightView = Physics2D.RaycastAll(transform.position, directionRightView, distance);
            horizontalPS.SetActive(true);

            for (int i = 0; i < hitArrayLeftView.Length; i++)
            {
                if (hitArrayLeftView[i].transform.gameObject.GetComponent<DiceController>())
                {
                    hitArrayLeftView[i].transform.gameObject.GetComponent<DiceController>().GotBonus();
                }
            }

            for (int i = 0; i < hitArrayRightView.Length; i++)
            {
                if (hitArrayRightView[i].transform.gameObject.GetComponent<DiceController>())
                {
                    hitArrayRightView[i].transform.gameObject.GetComponent<DiceController>().GotBonus();
                }
            }

            // Returning here skips the vertical rays below.
            return;
        }

        RaycastHit2D[] hitArrayUpView = Physics2D.RaycastAll(transform.position, directionUpView, distance);
        RaycastHit2D[] hitArrayDownView = Physics2D.RaycastAll(transform.position, directionDownView, distance);
        verticalPS.SetActive(true);

        for (int i = 0; i < hitArrayUpView.Length; i++)
        {
            if (hitArrayUpView[i].transform.gameObject.GetComponent<DiceController>())
            {
                hitArrayUpView[i].transform.gameObject.GetComponent<DiceController>().GotBonus();
            }
        }

        for (int i = 0; i < hitArrayDownView.Length; i++)
        {
            if (hitArrayDownView[i].transform.gameObject.GetComponent<DiceController>())
            {
                hitArrayDownView[i].transform.gameObject.GetComponent<DiceController>().GotBonus();
            }
        }
    }

    private void DestroyBonus()
    {
        Destroy(gameObject);
    }

    public void BonusPlay()
    {
        bonusClip.Play();
    }

    private void FixedUpdate()
    {
        if (currentTime > 0.0f)
        {
            // Inside FixedUpdate, Time.deltaTime gives the fixed step, so the 2 s delay runs in
            // game time.
            currentTime -= Time.deltaTime;
            ballRb.isKinematic = true;
            ballRb.velocity = Vector2.zero;
        }
        else if (currentTime <= 0.0f && ballRb != null)
        {
            ballRb.isKinematic = false;
            ballRb.velocity = ballDirection;
            // Destroying the block ends FixedUpdate, so the release runs only once.
            DestroyBonus();
        }
    }

}
