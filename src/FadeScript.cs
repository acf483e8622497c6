using UnityEngine;
using UnityEngine.UI;

public class FadeScript : MonoBehaviour
{
    public Image img;
    public Color from;
    public Color to;
    public float delay;
    public float duration;
    private float startTime;

    // Start is called before the first frame update
    void Start()
    {
        startTime = Time.time + delay;
        img.color = from;
    }

    // Update is called once per frame
    void Update()
    {
        // Checked first, so a zero duration never reaches the division below. The object is
        // removed once delay plus duration have passed.
        if(Time.time >= startTime + duration)
        {
            Destroy(gameObject);
            return;
        }   
        if(Time.time >= startTime)
        {
            // Progress runs from 0 to 1 over duration. For example, with duration 2, one second in
            // is halfway.
            img.color = Color.Lerp(from, to, (Time.time - startTime)/duration);
        }
    }
}
