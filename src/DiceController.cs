/*
 * A die whose hit points come from the last character of its starting sprite name, plus one; its
 * animator "State" follows the hits left. A ball hit subtracts the ball's DamageValue once per
 * contact, and GotBonus subtracts 1. At 0 or below it disables its collider and triggers "IsDead".
 * DestroyDice and RollPlay are public and only destroy the object or play the roll clip.
 */
using UnityEngine;

public class DiceController : MonoBehaviour
{
    [SerializeField] private AudioSource[] hitClip;
    [SerializeField] private AudioSource rollClip;

    private int health;
    private int currentSprite;
    private bool damageAble = true;
    private EdgeCollider2D diceCollider;
    private SpriteRenderer spriteRenderer;
    private Animator animator;
    private System.Random random;

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        diceCollider = GetComponent<EdgeCollider2D>();
        random = new System.Random();

        string spriteName = spriteRenderer.sprite.name;
        // A name ending in "2" gives health 3. A last character that is not a digit makes
        // Convert.ToInt32 throw FormatException.
        string spriteID = spriteName.Substring(spriteName.Length - 1);

        health = System.Convert.ToInt32(spriteID) + 1;
        // currentSprite falls by the same amounts as health, so the animator state matches the
        // hits left.
        currentSprite = health;
        animator.SetInteger("State", currentSprite);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<DamageDealer>() && damageAble)
        {
            ApplyDamage(collision.gameObject.GetComponent<DamageDealer>().DamageValue);
            // The flag stays false until OnCollisionExit2D, so one contact deals damage only once.
            damageAble = false;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<DamageDealer>() && !damageAble)
        {
            damageAble = true;
        }
    }

    private void ApplyDamage(int damageValue)
    {
        // Damage can overshoot: 3 damage on health 2 leaves -1, and the die still takes the death
        // branch.
        health -= damageValue;
        currentSprite -= damageValue;
        hitClip[random.Next(0, hitClip.Length)].Play();

        if (health > 0)
        {
            animator.SetTrigger("Roll");
            animator.SetInteger("State", currentSprite);
        }
        else
        {
            diceCollider.enabled = false;
            animator.SetTrigger("IsDead");
        }
    }

    public void GotBonus()
    {
        health -= 1;
        currentSprite -= 1;
        animator.SetTrigger("GotBonus");

        if (health > 0)
        {
            animator.SetInteger("State", currentSprite);
        }
        else
        {
            diceCollider.enabled = false;
            animator.SetTrigger("IsDead");
        }
    }

    public void DestroyDice()
    {
        Destroy(gameObject);
    }

    public void RollPlay()
    {
        rollClip.Play();
    }
}
