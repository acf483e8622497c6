/*
 * Reloads the level named by the player's GameController whenever a collider on a player or its
 * children enters this trigger.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.GetComponentInParent<PlayerScript>())
        {
            string scene = other.gameObject.GetComponentInParent<PlayerScript>().gameController.currentLevel;
            other.gameObject.GetComponentInParent<PlayerScript>().gameController.LoadScene(scene);
        }
    }
}
