/*
 * Contract for a held item's action, plus the animator trigger names Item fires when it is
 * grabbed.
 */
using UnityEngine;

public interface IActionItem
{
    void Init(Animator anim);
    void Use();
}

public enum TriggerAnimator
{
    SetIdle,
    SetKick,
    SetShoot,
    SetNormalItem
}
