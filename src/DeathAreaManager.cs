/*
 * A trigger zone that calls LevelController.LifeLost when an object with a DamageDealer enters it.
 */
using UnityEngine;

public class DeathAreaManager : MonoBehaviour
{
    [SerializeField] LevelController levelController;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<DamageDealer>())
        {
            levelController.LifeLost();
        }
    }
}
