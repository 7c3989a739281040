/*
 * Spawns a projectile at the item, rotated like its parent, which is the grab point while the item
 * is held.
 */
using UnityEngine;

public class ShootAction : MonoBehaviour, IActionItem
{
    private Animator anim;
    [SerializeField] private GameObject prefabProjectile; 


    public void Init(Animator initAnim)
    {
        anim = initAnim;
    }

    public void Use()
    {
        Instantiate(prefabProjectile, transform.position, transform.parent.rotation);


    }
}
