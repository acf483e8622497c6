/*
 * Grapple hook. Set must run right after instantiation to record the owner, launch along local up
 * and fetch the line renderer Update stretches from the owner's fire point. Releasing Space
 * destroys the hook; touching a trigger freezes it and attaches the owner.
 */
using UnityEngine;

public class ProjectileScript : MonoBehaviour
{
    public Rigidbody2D rb;
    public float speed = 10;
    private LineRenderer lineRenderer;
    private bool isAttached;
    private PlayerScript ps;

    public void Set(PlayerScript player)
    {
        ps = player;
        rb.velocity = transform.up * speed;
        lineRenderer = GetComponent<LineRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        lineRenderer.SetPosition(0, ps.firePoint.position);
        lineRenderer.SetPosition(1, transform.position);

        // Released before a hit, isAttached is still false, so the owner gets no release jump.
        if(!Input.GetKey(KeyCode.Space))
        {
            BreakTether();
        }
    }

    void BreakTether()
    {
        ps.BreakTether(isAttached);
        Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D hitInfo)
    {
        // Gravity off and all motion frozen make the hook a fixed anchor for the owner's joint.
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0f;
        isAttached = true;
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
        ps.Attach(gameObject);
    }
}
