/*
 * Animator state behaviour that destroys the animated GameObject when its state exits.
 */
using UnityEngine;

public class SkillChipGetBehaviour : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        Destroy(animator.gameObject);
    }
}
