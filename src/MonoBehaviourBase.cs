/*
 * Delegate overloads of Unity's name-based Invoke, InvokeRepeating and CancelInvoke.
 */
using UnityEngine;

public class MonoBehaviourBase : MonoBehaviour
{
    public void Invoke(System.Action method, float delay)
    {
        // Only the method name is passed on, so the delegate's target is dropped and Unity looks
        // the name up on this component.
        this.Invoke(method.Method.Name, delay);
    }

    public void InvokeRepeating(System.Action method, float delay, float repeatRate)
    {
        this.InvokeRepeating(method.Method.Name, delay, repeatRate);
    }

    public void CancelInvoke(System.Action method)
    {
        this.CancelInvoke(method.Method.Name);
    }
}
