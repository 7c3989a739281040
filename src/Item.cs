/*
 * Makes a pickup that a player can hold, throw and use. Grabbed switches off its physics, snaps it
 * to the holder's grab point, fires its animator trigger and returns a speed factor; Throw turns
 * physics back on and launches it; Use passes on to an optional IActionItem on the same object.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    [Header("Normal speed weight = 100, no speed = 0")]
    [Range(0,100f)]
    [SerializeField] private float weight; 
    [Header("Normal force = 100, no force = 0")]
    [Range(0, 100f)]
    [SerializeField] private float throwingForce; 
    [SerializeField] private float damage;

    [SerializeField] private Rigidbody2D body;
    [SerializeField] private float maxSquareVelocityDamage;  

    private IActionItem actionItem;

    [SerializeField] private TriggerAnimator triggerAnimator;

    private void Awake()
    {
        actionItem = GetComponent<IActionItem>();
    }

    public float Grabbed(Transform parent, Animator anim)
    {
        // While held, the body is not simulated, so it neither collides nor deals impact damage.
        body.simulated = false; 
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity; 
        
        
        if(actionItem != null)
        {
            actionItem.Init(anim); 
        }
        anim.SetTrigger(triggerAnimator.ToString());
        // Turns the 0–100 weight into the holder's speed factor; for example, 50 gives 0.5.
        return weight/100f; 
    }

    public void Throw(Vector2 force)
    {
        transform.parent = null;
        body.simulated = true;
        // Clears any leftover motion so that only the impulse sets the launch; a throwingForce of
        // 50 halves that impulse.
        body.velocity = Vector2.zero;
        body.angularVelocity = 0;
        body.AddForce(force*(throwingForce/100),ForceMode2D.Impulse);
    }

    public void Use()
    {
        if(actionItem != null)
        {
            actionItem.Use(); 
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == Global.PlayerTag)
        {
            if(body.velocity.sqrMagnitude > maxSquareVelocityDamage)
            {
                collision.gameObject.GetComponent<PlayerController>().Hurt(damage);
            }
        }
    }
}
