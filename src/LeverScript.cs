/*
 * When any collider enters its trigger, the lever runs a coroutine that turns a target object by
 * rotateAmount degrees about z over smoothTime seconds while sliding the lever down by
 * leverMoveAmount. The rotating flag ignores new triggers until that coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeverScript : MonoBehaviour
{
    public GameObject rotatedObject;
    public float rotateAmount = 90f;
    public float smoothTime = 5f;
    public float leverMoveAmount = 1f;
    private bool rotating;
    private float leverMovePos;

    void OnTriggerEnter2D(Collider2D other)
    {
        if(!rotating)
        {
            rotating = true;
            // Angles are captured at trigger time, so each activation adds rotateAmount to
            // wherever the target now sits, e.g. 0 to 90, then 90 to 180.
            StartCoroutine(RotateOverTime(rotatedObject.transform.localEulerAngles.z, rotatedObject.transform.localEulerAngles.z + rotateAmount, smoothTime));
        }
    }

    IEnumerator RotateOverTime(float currentRotation, float desiredRotation, float overTime)
    {
        leverMovePos = transform.position.y - leverMoveAmount;
        float i = 0f;
        // i grows by deltaTime/overTime, so it passes 1 after roughly overTime seconds.
        while(i <= 1f)
        {
            rotatedObject.transform.localEulerAngles = new Vector3(rotatedObject.transform.localEulerAngles.x, rotatedObject.transform.localEulerAngles.y, Mathf.Lerp(currentRotation, desiredRotation, i));
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, leverMovePos, i));
            i += Time.deltaTime/overTime;
            yield return null;
        }    
        // A further overTime wait keeps rotating set, so with smoothTime 5 the lever stays locked
        // for about 10 seconds.
        yield return new WaitForSeconds(overTime);
        rotating = false;
    }
}
