/*
 * Input field that reports focus to the MapEditorApplication: true on select and false on
 * deselect, in each case after the base handler, and only when the application manager returns an
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using static GameSystem;

public class GUICustumInputField : InputField
{
	public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
	{
		base.OnSelect(eventData);

		//	なぜか、初期ではまだ生成されていない時があるのでヌルチェック
		var app = GameSystem.ApplicationManager.FindApplication<MapEditorApplication>();
		if(app == null)
		{
			return;
		}
		app.OnClickTextField(true);

	}

	public override void OnDeselect(UnityEngine.EventSystems.BaseEventData eventData)
	{
		base.OnDeselect(eventData);

		//	なぜか、初期ではまだ生成されていない時があるのでヌルチェック
		var app = GameSystem.ApplicationManager.FindApplication<MapEditorApplication>();
		if (app == null)
		{
			return;
		}
		app.OnClickTextField(false);
	}

}
