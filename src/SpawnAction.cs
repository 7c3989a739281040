/*
 * Spawns a prefab distanceInFrontOfPlayer ahead of the holder's animator, along its forward axis,
 * with a random spin, then blocks further spawns until ActiveAgain runs timeToWait seconds later.
 * Init must run before Use, which reads the animator.
 */
using UnityEngine;

public class SpawnAction : MonoBehaviour, IActionItem
{
    [SerializeField] private GameObject prefabToSpawn; 

    [Header("Time to wait until next sound activation")]
    [SerializeField] private float timeToWait;
    [SerializeField] private float distanceInFrontOfPlayer; 

    private Animator anim;

    private bool canActive = true;

    public void Init(Animator initAnim)
    {
        anim = initAnim;
    }

    public void Use()
    {
        if (canActive)
        {
            Instantiate(prefabToSpawn, transform.position + (anim.transform.forward*distanceInFrontOfPlayer), Quaternion.Euler(0, 0, Random.Range(0, 360f)));
            canActive = false;
            this.Invoke(ActiveAgain, timeToWait);
        }
    }

    private void ActiveAgain()
    {
        canActive = true;
    }

}
