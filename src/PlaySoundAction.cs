/*
 * Plays a sound clip when its item is used, then ignores further uses until ActiveAgain, run
 * timeToWait seconds later, ends the cooldown.
 */
using UnityEngine;

public class PlaySoundAction : MonoBehaviour, IActionItem
{
    [SerializeField] private AudioClip clip;
    [SerializeField] private AudioSource source;

    [Header("Time to wait until next sound activation")]
    [SerializeField] private float timeToWait;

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
            source.PlayOneShot(clip);
            canActive = false;
            // ActiveAgain is called by name, so it has to stay a method of this component.
            this.Invoke(ActiveAgain, timeToWait);
        }
    }

    private void ActiveAgain()
    {
        canActive = true;
    }

}
