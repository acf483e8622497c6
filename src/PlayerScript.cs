/*
 * Player controller: horizontal input pushes a Rigidbody2D, a nozzle tilts with speed, and Space
 * triggers an ability chosen by the temperature state. Each state sets physics material, color,
 * acceleration, idle animation speed and which of three music tracks is audible. The Medium
 * ability launches a grapple that calls Attach and BreakTether back to drive a DistanceJoint2D;
 * Hot gives a recoil boost with particles. Collisions spray particles in the state color, and
 * Victory is passed on to the GameController.
 */
using UnityEngine;

/// <summary>
/// Switches below map each state by name to its material, color and tuning values.
/// </summary>
public enum TempState
{
    Medium,
    Hot,
    Cold
}

public class PlayerScript : MonoBehaviour
{
    [Header("References")]
    public GameController gameController;
    public Transform body;
    public Transform nozzle;
    public Transform firePoint;
    public Animator anim;
    public SpriteRenderer sprite;
    public AudioSource medBGM;
    public AudioSource hotBGM;
    public AudioSource colBGM;

    /// <summary>
    /// Must carry ProjectileScript; the Medium ability instantiates it at firePoint.
    /// </summary>
    public GameObject grapple;
    /// <summary>
    /// Prefabs must carry ParticleFX, and the array must not be empty since a random index is taken
    /// from it.
    /// </summary>
    public GameObject[] goo;

    private Rigidbody2D rb;
    private DistanceJoint2D dj;

    [Header("Player Stats")]
    public TempState state;
    /// <summary>
    /// Overwritten by SetState with medAccel, hotAccel or colAccel.
    /// </summary>
    public float accel;
    public float maxVelocity;
    public float nozzleAngle;

    [Header("States")]
    public PhysicsMaterial2D medMaterial;
    public PhysicsMaterial2D hotMaterial;
    public PhysicsMaterial2D colMaterial;
    public Color medColor;
    public Color hotColor;
    public Color colColor;
    /// <summary>
    /// Cooldowns written into nextFire: medCD when a tether breaks, hotCD after a boost, colCD
    /// after the Cold ability.
    /// </summary>
    public float medCD;
    public float hotCD;
    public float colCD;
    /// <summary>
    /// medJump is the upward force added when an attached grapple is released; hotJump is the boost
    /// force magnitude.
    /// </summary>
    public float medJump;
    public float hotJump;
    public float medAccel;
    public float hotAccel;
    public float colAccel;


    /// <summary>
    /// Space triggers no ability before this time.
    /// </summary>
    private float nextFire;
    /// <summary>
    /// End of SetState's 2-second lockout.
    /// </summary>
    private float nextState;
    private bool isTethered;
    private Vector3 attachPoint;
    private float tetherLength;
    private float startTime;
    /// <summary>
    /// Last time speed exceeded 0.1, used to delay the stopped state.
    /// </summary>
    private float lastMove;

    private void Start()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
        dj = gameObject.GetComponent<DistanceJoint2D>();
        // Starts the player falling at 5 units per second.
        rb.velocity = new Vector2(0, -5);
        startTime = Time.time;
        // nextState starts at 0, so this first call applies, but it also opens the 2-second
        // lockout: plate changes in the first 2 seconds are ignored.
        SetState(state);
    }

    private void Update()
    {
        // Movement, aiming and abilities stay off until Time.time passes startTime + 1.
        if(Time.time <= startTime + 1.0f)
        {
            return;
        }
        MoveChar();
        MoveNozzle();

        if(Input.GetKeyDown(KeyCode.Space))
        {
            // Rolling is set by MoveNozzle from current speed, so abilities fire only while the
            // player moves.
            if(anim.GetBool("Rolling"))
            {
                // The Medium case sets no cooldown itself; its cooldown starts when the tether
                // breaks.
                if (Time.time >= nextFire)
                {
                    UseAbility();
                }
            }
        }
    }

    private void MoveChar()
    {
        float horizontal = Input.GetAxis("Horizontal");

        // Scaling by deltaTime keeps the push per second independent of frame rate. For example, horizontal
        // = 1 with accel 2 adds 2000 units of force per second.
        rb.AddForce(new Vector2(horizontal * 1000 * accel * Time.deltaTime, 0));

        // Zero input leaves the facing unchanged.
        if (horizontal < 0)
        {
            FlipBody(false);
        }
        else if (horizontal > 0)
        {
            FlipBody(true);
        }

        // Only horizontal speed is capped; vertical speed from gravity, jumps and boosts is left
        // alone.
        rb.velocity = new Vector2(Mathf.Clamp(rb.velocity.x, -maxVelocity, maxVelocity), rb.velocity.y);
    }

    private void MoveNozzle()
    {
        // Stopping needs both low speed and 0.05 s since the last movement, so a brief dip below
        // 0.1, such as when reversing, does not hide the nozzle.
        if(rb.velocity.magnitude <= 0.1f && Time.time >= lastMove + 0.05f)
        {
            nozzleAngle = 0;
            nozzle.gameObject.SetActive(false);
            anim.SetBool("Rolling", false);
        }
        else if(rb.velocity.magnitude > 0.1f)
        {
            lastMove = Time.time;
            nozzle.gameObject.SetActive(true);
            anim.SetBool("Rolling", true);
        }


        
        // Tilt follows horizontal speed: vx = maxVelocity / 2 gives 22.5 degrees, capped at 45
        // either way.
        nozzleAngle = Mathf.Clamp((45f * (rb.velocity.x / maxVelocity)), -45, 45);
        if(state == TempState.Hot)
        {
            // Hot turns the nozzle half a turn, so vx = maxVelocity gives 225 degrees.
            nozzleAngle += 180;
        }

        if (isTethered)
        {
            nozzle.rotation = Quaternion.LookRotation((attachPoint - transform.position));
        }
        else
        {
            // The angle is negated on z, so moving right tilts the nozzle clockwise.
            nozzle.rotation = Quaternion.Euler(new Vector3(nozzle.rotation.eulerAngles.x, nozzle.rotation.eulerAngles.y, -nozzleAngle));
        }
    }

    private void UseAbility()
    {
        switch(state)
        {
            case TempState.Medium:
                // The projectile receives this player so it can call Attach and BreakTether back.
                ProjectileScript chain = Instantiate(grapple, firePoint.position, firePoint.rotation).GetComponent<ProjectileScript>();
                chain.Set(this);
                break;
            case TempState.Hot:
                // hot boost
                Vector3 direction = hotJump * (new Vector3(firePoint.position.x - body.position.x, firePoint.position.y - body.position.y, 0f)).normalized;
                // Force goes opposite the body-to-firePoint direction, so the player recoils away
                // from the nozzle while the particles below fly along it.
                rb.AddForce(-direction);
                nextFire = Time.time + hotCD;
                // The integer Random.Range excludes the maximum, giving 4 to 6 particles.
                int num = Random.Range(4, 7);
                for(int i = 0; i < num; i ++)
                {
                    Instantiate(goo[Random.Range(0, goo.Length)], transform.position, Random.rotation).GetComponent<ParticleFX>().Initialize(hotColor, 100, direction);
                }
                break;
            case TempState.Cold:
                Debug.LogWarning("Cold ability not yet implimented!");
                nextFire = Time.time + colCD;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called by the grapple on a hit; the joint length starts at the current distance and links to
    /// the grapple's Rigidbody2D, which the grapple freezes in place.
    /// </summary>
    public void Attach(GameObject obj)
    {
        isTethered = true;
        attachPoint = obj.transform.position;
        dj.enabled = true;
        dj.distance = Vector2.Distance(transform.position, attachPoint);
        dj.connectedBody = obj.GetComponent<Rigidbody2D>();
        anim.SetBool("Swinging", true);
    }

    /// <summary>
    /// Called as the grapple is destroyed; jump is true only if it had attached. The Medium
    /// cooldown starts here.
    /// </summary>
    public void BreakTether(bool jump)
    {
        Debug.Log("BreakTether()");
        nextFire = Time.time + medCD;
        isTethered = false;
        attachPoint = Vector3.zero;
        dj.enabled = false;
        dj.connectedBody = null;
        dj.connectedAnchor = Vector3.zero;
        if(jump)
        {
            rb.AddForce(new Vector3(0, medJump, 0));
        }

        anim.SetBool("Swinging", false);

    }

    /// <summary>
    /// Sets the sign on the absolute x scale, so repeated calls with the same facing change
    /// nothing.
    /// </summary>
    private void FlipBody(bool faceRight)
    {
        if(faceRight)
        {
            body.localScale = new Vector3(Mathf.Abs(body.localScale.x), body.localScale.y, body.localScale.z);
        }
        else
        {
            body.localScale = new Vector3(-Mathf.Abs(body.localScale.x), body.localScale.y, body.localScale.z);
        }
    }

    /// <summary>
    /// Calls within 2 seconds of the last accepted one are dropped, even for another state;
    /// accepted calls mute all three tracks, then unmute the new state's track.
    /// </summary>
    public void SetState(TempState newState)
    {
        if(Time.time < nextState)
        {
            return;
        }
        nextState = Time.time + 2f;
        hotBGM.volume = 0;
        colBGM.volume = 0;
        medBGM.volume = 0;
        switch(newState)
        {
            case TempState.Medium:            
                rb.sharedMaterial = medMaterial;
                anim.SetFloat("IdleSpeed", 2);
                sprite.color = medColor;
                accel = medAccel;
                medBGM.volume = 1;
                break;
            case TempState.Hot:
                rb.sharedMaterial = hotMaterial;
                anim.SetFloat("IdleSpeed", 2.6666666666666667f);
                sprite.color = hotColor;
                accel = hotAccel;
                hotBGM.volume = 1;
                break;
            case TempState.Cold:
                rb.sharedMaterial = colMaterial;
                anim.SetFloat("IdleSpeed", 1.3333334f);
                sprite.color = colColor;
                accel = colAccel;
                colBGM.volume = 1;
                break;
        }
        state = newState;
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        Color color;
        switch(state)
        {
            case TempState.Medium:
                color = medColor;
                break;
            case TempState.Hot:
                color = hotColor;
                break;
            case TempState.Cold:
                color = colColor;
                break;
            // Any value outside the enum falls back to the Medium color.
            default:
                color = medColor;
                break;
        }
        // Upper bound excluded, so each collision sprays 2 or 3 particles.
        int num = Random.Range(2, 4);
        for(int i = 0; i < num; i ++)
        {
            Instantiate(goo[Random.Range(0, goo.Length)], transform.position, Random.rotation).GetComponent<ParticleFX>().Initialize(color, 20);
        }
    }

    /// <summary>
    /// Lets plates reach the GameController through the player.
    /// </summary>
    public void Victory()
    {
        gameController.Victory();
    }
}
