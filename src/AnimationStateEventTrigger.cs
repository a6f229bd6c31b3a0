/*
 * Relays Animator state entry and exit to the Animator's GameObject by calling SendMessage with
 * the method name set in onStateEnter or onStateExit; an empty name sends nothing.
 */
using UnityEngine;

public class AnimationStateEventTrigger : StateMachineBehaviour
{
    public string onStateEnter = string.Empty;
    public string onStateExit = string.Empty;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!string.IsNullOrEmpty(onStateEnter))
        {
            animator.SendMessage(onStateEnter);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!string.IsNullOrEmpty(onStateExit))
        {
            animator.SendMessage(onStateExit);
        }
    }
}
