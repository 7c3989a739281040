/*
 * Flashes a set of renderers red along an animation curve and then reports completion. Start
 * caches each renderer's material instance, Activate runs the flash as a coroutine, and the
 * callback fires only once the time of the curve's last key has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FeedbackPlayer : MonoBehaviour
{
    [SerializeField] private Renderer[] rends;
    private Material[] mats; 

    [SerializeField] private AnimationCurve emissiveCurve;

    private void Start()
    {
        mats = new Material[rends.Length]; 
        for (int i = 0; i < rends.Length; i++)
        {
            mats[i] = rends[i].material;
        }
    }

    public void Activate(System.Action callback)
    {
        StartCoroutine(AnimateEmissive(callback));
    }

    private IEnumerator AnimateEmissive(System.Action callback)
    {

        // Runs until the time of the curve's last key, so the curve needs at least one key.
        for (float t = 0; t < emissiveCurve.keys[emissiveCurve.keys.Length-1].time; t+= Time.deltaTime)
        {
            
            for (int i = 0; i < mats.Length; i++)
            {
                mats[i].SetVector("_EmissiveColor", Color.red*emissiveCurve.Evaluate(t)); 
                mats[i].SetVector("_BaseColor", Color.red*emissiveCurve.Evaluate(t)); 
            }
            yield return null; 
        }

        // Only the base color goes back to white; the emissive color keeps its last curve value.
        for (int i = 0; i < mats.Length; i++)
        {
            mats[i].SetVector("_BaseColor", Color.white);
        }

        callback?.Invoke(); 
    }
}
