/*
 * Grows or shrinks evenly on all axes along scaleCurve until the time of its last key, after which
 * the scale keeps the last value set; Update does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Puddle : MonoBehaviour
{
    public AnimationCurve scaleCurve; 
    void Start()
    {
        StartCoroutine(AnimateScale()); 
    }

    void Update()
    {
        
    }

    public IEnumerator AnimateScale()
    {
        for (float t = 0; t < scaleCurve.keys[scaleCurve.keys.Length-1].time; t += Time.deltaTime)
        {
            transform.localScale = new Vector3(scaleCurve.Evaluate(t), scaleCurve.Evaluate(t), scaleCurve.Evaluate(t));

            yield return null; 
        }
    }
}
