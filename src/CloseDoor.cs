/*
 * Swings a door shut after a player bumps it: a player collision records the time and enables the
 * component, and FixedUpdate waits timeToWait seconds, spins the body at closingForce, then
 * disables itself.
 */
using UnityEngine;
public class CloseDoor : MonoBehaviour
{
    [SerializeField] private Rigidbody2D body;

    [Header("Time in seconds")]
    [SerializeField] private float timeToWait;

    [Header("Force in degrees/seconds")]
    [SerializeField] private float closingForce;

    private float impactTime;



    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == Global.PlayerTag)
        {
            impactTime = Time.time;
            this.enabled = true;
        }

    }

    private void FixedUpdate()
    {
        if(Time.time >= impactTime + timeToWait)
        {
            body.angularVelocity = closingForce;
            this.enabled = false;
        }
    }
}
