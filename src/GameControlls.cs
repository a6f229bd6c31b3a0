/*
 * Base component whose empty virtual hooks let subclasses attach and detach input event listeners.
 */
using UnityEngine;

public class GameControlls : MonoBehaviour
{
    protected bool isHoldInputState;

    //-----------------------------------------------
    public virtual void SetupAllEventListners()
    {

    }

    //-----------------------------------------------
    public virtual void RemoveAllEventListners()
    {

    }
}
