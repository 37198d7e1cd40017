/*
 * Forwards Unity's collision and trigger messages for its GameObject to C# events, passing that
 * GameObject along so one handler can serve several objects.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Physics/NoCollisionEvent")]
public class NoCollisionEvent : MonoBehaviour
{
    /// <summary>
    /// Enter, exit and stay each have their own event, so subscribers pick only the phases they
    /// need.
    /// </summary>
    public delegate void OnColliderEvent(GameObject inGameObject, Collision inCollision);
    public delegate void OnTriggerEvent(GameObject inGameObject, Collider inCollider);
    public event OnColliderEvent HandleCollisionEnter;
    public event OnColliderEvent HandleCollisionExit;
    public event OnColliderEvent HandleCollisionStay;
    public event OnTriggerEvent HandleTriggerEnter;
    public event OnTriggerEvent HandleTriggerExit;
    public event OnTriggerEvent HandleTriggerStay;

    void OnCollisionEnter(Collision col)
    {
        // Raising an event with no subscribers would throw a NullReferenceException, so each
        // message checks first.
        if (HandleCollisionEnter != null)
        {
            HandleCollisionEnter(gameObject, col);
        }
    }
    void OnCollisionExit(Collision col)
    {
        if (HandleCollisionExit != null)
        {
            HandleCollisionExit(gameObject, col);
        }
    }
    void OnCollisionStay(Collision col)
    {
        if (HandleCollisionStay != null)
        {
            HandleCollisionStay(gameObject, col);
        }
    }
    void OnTriggerEnter(Collider col)
    {
        if (HandleTriggerEnter != null)
        {
            HandleTriggerEnter(gameObject, col);
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (HandleTriggerExit != null)
        {
            HandleTriggerExit(gameObject, col);
        }
    }
    void OnTriggerStay(Collider col)
    {
        if (HandleTriggerStay != null)
        {
            HandleTriggerStay(gameObject, col);
        }
    }
}
