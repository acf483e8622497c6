/*
 * Cycles a color across a set of UI graphics: each RGB channel bounces between 0 and 1 at its own
 * randomized rate from a random starting phase, with alpha held at 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorFluxScript : MonoBehaviour
{
    public Graphic[] graphics;
    public float speed;
    [Range(0.0f, 1.0f)]
    public float variation;
    [HideInInspector]
    public Vector3 rate;

    private Vector3 offset;
    private Color c;

    // Start is called before the first frame update
    private void Start()
    {
        // Rate lies between 1 - variation and 1, so variation 0.4 gives a rate from 0.6 to 1.0.
        rate.x = (1 - variation) + variation * Random.value;
        rate.y = (1 - variation) + variation * Random.value;
        rate.z = (1 - variation) + variation * Random.value;
        
        offset.x = Random.value;
        offset.y = Random.value;
        offset.z = Random.value;

        c.a = 1;
    }

    // Update is called once per frame
    private void Update()
    {
        // With offset 0.2, rate 1 and speed 0.5, at 3 s the input is 1.7, which PingPong reflects
        // to 0.3.
        c.r = Mathf.PingPong(offset.x + rate.x * Time.time * speed, 1);
        c.g = Mathf.PingPong(offset.y + rate.y * Time.time * speed, 1);
        c.b = Mathf.PingPong(offset.z + rate.z * Time.time * speed, 1);

        foreach(Graphic graphic in graphics)
        {
            graphic.color = c;
        }
    }
}
