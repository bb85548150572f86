/*
 * A label panel that calls SyncPanel(true, true) when initialized; its template Initialize passes
 * position, scale and rotation to the inherited Initialize.
 */
using UnityEngine;

public class GUITextLabelPanel
	:	GUILabelPanel< GUITextLabelPanel >
	,	IGUIElement
	,	IGUITemplateFactory
	,	IGUITemplateElement< GUITextLabelPanel >
	,	IGUIFactory< GUITextLabelPanel >
{
	public GUITextLabelPanel()
	{
		this.initializeAction
			+=	( GUIInitializeActionData data )
					=>	{
						this.SyncPanel( true, true );
					};
	}

	void IGUITemplateElement< GUITextLabelPanel >.Initialize
		( Vector3 position, Vector3 scale, Quaternion rotation
		)
	{
		this.Initialize( position, scale, rotation );
	}
}
