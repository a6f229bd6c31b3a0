/*
 * Turns Unity's physics callbacks on this object into C# events, so other scripts can subscribe to
 * collisions and trigger contacts without their own MonoBehaviour on the collider. Each of the six
 * callbacks passes its Collision or Collider argument unchanged to the matching event, and does
 * nothing when no handler is attached.
 */
using System;
using UnityEngine;

/// <summary>
/// RequireComponent makes Unity add a Collider when this script is added, since without one none of
/// the callbacks below would fire.
/// </summary>
[RequireComponent(typeof(Collider))]
public class ColliderTriggerManager : MonoBehaviour
{
    public event Action<Collision> onCollisionEnterEvent;
    public event Action<Collision> onCollisionExitEvent;
    public event Action<Collision> onCollisionStayEvent;
   
    public event Action<Collider> onTriggerEnterEvent;
    public event Action<Collider> onTriggerExitEvent;
    public event Action<Collider> onTriggerStayEvent;
    
    private void OnCollisionEnter(Collision collisionInfo)
    {
        if (onCollisionEnterEvent != null)
        {
            onCollisionEnterEvent(collisionInfo);
        }
    }

    private void OnCollisionExit(Collision collisionInfo)
    {
        if (onCollisionExitEvent != null)
        {
            onCollisionExitEvent(collisionInfo);
        }
    }

    private void OnCollisionStay(Collision collisionInfo)
    {
        if (onCollisionStayEvent != null)
        {
            onCollisionStayEvent(collisionInfo);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (onTriggerEnterEvent != null)
        {
            onTriggerEnterEvent(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (onTriggerExitEvent != null)
        {
            onTriggerExitEvent(other);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (onTriggerStayEvent != null)
        {
            onTriggerStayEvent(other);
        }
    }
}
