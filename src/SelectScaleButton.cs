/*
 * Enlarges a UI button while it is selected. Awake records the RectTransform's sizeDelta, OnSelect
 * makes it 10% wider and 5% taller, and OnDeselect puts the recorded size back.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 選択中は大きくなる
/// </summary>
public class SelectScaleButton : AppButton
{
  /// <summary>
  /// 最初の大きさ
  /// </summary>
  private Vector2 size = Vector2.one;

  protected override void Awake()
  {
    base.Awake();
    size = GetComponent<RectTransform>().sizeDelta;
  }

  public override void OnSelect(BaseEventData eventData)
  {
    base.OnSelect(eventData);
    // The size is always computed from the stored original, so repeated selects do not grow it
    // further; for example, 200x50 becomes 220x52.5.
    GetComponent<RectTransform>().sizeDelta = new Vector2(size.x * 1.1f, size.y * 1.05f);
  }

  public override void OnDeselect(BaseEventData eventData)
  {
    base.OnDeselect(eventData);
    GetComponent<RectTransform>().sizeDelta = size;
  }
}
