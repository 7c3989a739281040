/*
 * Lets Unity's name-based Invoke methods take a method delegate instead of a string by passing the
 * delegate's method name, so the target must be a method Unity can find by that name on the given
 * component.
 */
using UnityEngine;

public static class MonoBehaviourExtensions
{
    public static void Invoke(this MonoBehaviour mono, System.Action task, float time)
    {
        mono.Invoke(task.Method.Name, time);
    }
    public static void InvokeRepeating(this MonoBehaviour mono, System.Action task, float time, float repeatTime)
    {
        mono.InvokeRepeating(task.Method.Name, time, repeatTime);
    }
    public static void CancelInvoke(this MonoBehaviour mono, System.Action task)
    {
        mono.CancelInvoke(task.Method.Name);
    }
    public static bool IsInvoking(this MonoBehaviour mono, System.Action task)
    {
        return mono.IsInvoking(task.Method.Name);
    }
}
