/*
 * Gives an item a kick: Use fires the Kick trigger and casts a circle of radius 1 from just ahead
 * of the animator along its forward axis, hurting the first player hit unless it is the holder
 * found in Init.
 */
using UnityEngine;

public class KickAction : MonoBehaviour, IActionItem
{
    private Animator anim;
    private PlayerController playerController;

    [SerializeField] private float distance;
    [SerializeField] private float damage;

    public void Init(Animator initAnim)
    {
        anim = initAnim;
        playerController = GetComponentInParent<PlayerController>();
    }

    public void Use()
    {
        anim.SetTrigger("Kick");
        RaycastHit2D hit = Physics2D.CircleCast(transform.position + anim.transform.forward, 1, anim.transform.forward, distance);
        
        if (hit.transform != null && hit.transform.tag == Global.PlayerTag && hit.transform != playerController.transform)
        {
            hit.transform.GetComponent<PlayerController>().Hurt(damage);
        }
    }
}
