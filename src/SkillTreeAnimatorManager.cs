/*
 * Runs skill tree animations as a process. Add attaches a SkillTreeAnimationObject to
 * parameter.currentElement, starts it on that element's Animator, and queues it. Each frame,
 * UpdateProcess advances every queued item and disposes and removes the ones whose UpdateAnimator
 * returns true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillTreeAnimatorManager : ProcessBase
{
  private List<IGUIAnimatorAnimation> items = null;

  public SkillTreeAnimatorManager(string processName) : base(processName)
  {
    items = new List<IGUIAnimatorAnimation>();
  }

  public void Add(SkillTreeAnimationObject.Parameter parameter)
  {
    GameObject element = parameter.currentElement;
    // The element must already carry an Animator; the component is passed to the new animation
    // object.
    Animator animator = element.GetComponent<Animator>();
    SkillTreeAnimationObject item = element.AddComponent<SkillTreeAnimationObject>();

    item.Initialize(animator, parameter);
    items.Add(item);
  }

  protected override IEnumerator UpdateProcess()
  {
    while (true)
    {
      // Walks backwards so that RemoveAt does not shift items not yet visited. With Count 3, the
      // body sees i = 2, 1, 0.
      for (int i = items.Count; 0 < i--; )
      {
        if (!items[i].UpdateAnimator()) { continue; }

        items[i].Dispose();
        items.RemoveAt(i);
      }

      yield return null;
    }
  }
}
