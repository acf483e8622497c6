/*
 * Floor plate that, when a player's collider enters, either reports victory or switches the player
 * to this plate's temperature state.
 */
using UnityEngine;

public class PlateScript : MonoBehaviour
{
    public TempState type;
    public bool victoryPlate;
    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("Hit: " + other.name);
        if(other.gameObject.GetComponentInParent<PlayerScript>()) {

            if (victoryPlate)
            {
                other.gameObject.GetComponentInParent<PlayerScript>().Victory(); 
            }
            else
            {
                // SetState drops calls within its 2-second cooldown, so repeated contact does not
                // keep resetting the state.
                other.gameObject.GetComponentInParent<PlayerScript>().SetState(type);
            }
        }
    }


}
