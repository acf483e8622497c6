/*
 * Fires a grapple projectile on Space, owned by the PlayerScript on the same object and limited by
 * grappleRate.
 */
using UnityEngine;

public class WeaponScript : MonoBehaviour
{
    public Transform firepoint;
    public GameObject projectilePrefab;
    public float grappleRate;
    private float lastFire;

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            Shoot();
        }
    }

    void Shoot()
    {
        // Strictly greater: with grappleRate 0.5 after a shot at 2.0 s, the next fires only after
        // 2.5 s.
        if(Time.time > lastFire + grappleRate)
        {
            Instantiate(projectilePrefab, firepoint.position, firepoint.rotation).GetComponent<ProjectileScript>().Set(GetComponent<PlayerScript>());
            lastFire = Time.time;
        }
    }
}
