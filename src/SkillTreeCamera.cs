using System;
using UnityEngine;

/// <summary>
/// Scrolls the skill tree root with iTween so that a chosen node comes to the view position, then
/// reports the node through a callback. MoveToAnimationStart stores the callback and target, picks
/// the destination from the parent-child relation, and starts a linear move of 0.125 duration;
/// OnEndAnimation passes the stored node to the callback.
/// </summary>
public class SkillTreeCamera : GUIiTweenAnimation
{
  public class MoveToParameter
  {
    public GameObject currentElement = null;
    public GameObject nextElement = null;
    public GUICommand commands = null;
  }

  private GameObject nextElement = null;
  private float nextTime = 0.125f;
  private Action<GameObject> onEndAnimation = null;

  private SkillTreeCamera()
  {
    nextTime = 1.0f / 8.0f;
  }

  public override void OnEndAnimation()
  {
    // Relies on MoveToAnimationStart having set the callback first.
    onEndAnimation(nextElement);
  }

  public void MoveToAnimationStart(MoveToParameter parameter)
  {
    onEndAnimation = parameter.commands.GetCommand<Action<GameObject>>(0);
    nextElement = parameter.nextElement;

    // Going back to the parent shifts the root by the current node's offset; going to a child
    // shifts it by minus the child's offset. From root (0, 0) with a child at (100, 0), moving to
    // the child gives (-100, 0) and moving back gives (0, 0).
    if (parameter.currentElement.transform.parent == nextElement.transform)
    {
      base.MoveToAnimationStart(
        (Vector2)(this.gameObject.transform.localPosition + parameter.currentElement.transform.localPosition),
        nextTime,
        null,
        iTween.EaseType.linear,
        true
      );
    }
    else
    {
      base.MoveToAnimationStart(
        (Vector2)(this.gameObject.transform.localPosition - parameter.nextElement.transform.localPosition),
        nextTime,
        null,
        iTween.EaseType.linear,
        true
      );
    }
  }
}
