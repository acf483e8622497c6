/*
 * Debris sprite spawned by the player: an Initialize overload must be called after instantiation
 * to give it a push, random spin, size and facing, a tint, and destruction after lifeTime seconds.
 * The two-argument form scatters in a random direction; the directional form aims along a given
 * vector and uses a larger size range.
 */
using UnityEngine;

public class ParticleFX : MonoBehaviour
{
    public Rigidbody2D rb;
    public SpriteRenderer sprite;
    public float lifeTime;
    public float torque;

    public void Initialize(Color color, float force)
    {
        // A normalized point from the unit circle is a random unit direction, so the push
        // magnitude equals force.
        rb.AddForce(force * Random.insideUnitCircle.normalized);
        rb.AddTorque(Random.Range(-torque, torque));
        transform.localScale = Vector3.one * Random.Range(0.35f, 0.6f);
        // The integer overload of Random.Range gives whole degrees from 0 to 359.
        transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
        sprite.color = color;
        Destroy(gameObject, lifeTime);
    }
    
    public void Initialize(Color color, float force, Vector2 direction)
    {
        rb.AddForce(force * (direction.normalized));
        // An extra random push at 1/2.5 (40%) of the force scatters particles around direction.
        rb.AddForce(force * Random.insideUnitCircle.normalized / 2.5f);
        rb.AddTorque(Random.Range(-torque, torque));
        transform.localScale = Vector3.one * Random.Range(0.45f, 0.8f);
        transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
        sprite.color = color;
        Destroy(gameObject, lifeTime);
    }
}
