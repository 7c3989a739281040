/*
 * Launches along its up axis with one impulse at spawn, hurts any player it hits, and destroys
 * itself on its first collision of any kind.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private float damage;
    [SerializeField] private float shootForce = 1f; 

    private void Start()
    {
        rb.AddForce(transform.up * shootForce, ForceMode2D.Impulse); 
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == Global.PlayerTag)
        {
            collision.gameObject.GetComponent<PlayerController>().Hurt(damage);
        }
        
        Destroy(gameObject);
    }
}
