/*
 * Turns an area effector's force to a new random direction every changingAngleRate seconds and
 * destroys its object after a random 8 to 12 seconds.
 */
using UnityEngine;

public class RandomizeAreaEffector : MonoBehaviour
{
    [SerializeField] private AreaEffector2D areaEffector;

    [Header("Rate in seconds")]
    [SerializeField] private float changingAngleRate;

    private void Start()
    {
        this.InvokeRepeating(ChangeAngle, changingAngleRate, changingAngleRate);
        Destroy(gameObject, Random.Range(8f, 12));
    }

    private void ChangeAngle()
    {
        areaEffector.forceAngle = Random.Range(0, 360f);
    }


}
