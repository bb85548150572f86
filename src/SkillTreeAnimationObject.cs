/*
 * A per-element animation that plays a named Animator state. When the animation ends, it passes
 * the stored next element to an optional callback. The callback is the first command in
 * parameter.commands; with no commands, nothing happens at the end.
 */
using UnityEngine;

public class SkillTreeAnimationObject : GUIAnimatorAnimationObject
{
  private GameObject nextElement = null;
  private System.Func<GameObject, bool> onEndAnimation = null;

  public override void OnEndAnimation()
  {
    if (onEndAnimation == null) { return; }
    onEndAnimation(nextElement);
  }

  public void Initialize(Animator animator, Parameter parameter)
  {
    nextElement = parameter.nextElement;
    GUICommand commands = parameter.commands;
    if (commands != null)
    {
      // The command at index 0 must be a Func<GameObject, bool>; SkillTreeApplication passes
      // OpenSkill here.
      onEndAnimation = commands.GetCommand<System.Func<GameObject, bool>>(0);
    }
    base.Initialize(animator, parameter.stateName, null);
  }

  public class Parameter
  {
    public GameObject currentElement = null;
    public GameObject nextElement = null;
    public string stateName = null;
    public GUICommand commands = null;
  }
}
