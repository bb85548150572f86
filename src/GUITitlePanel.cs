/*
 * A label panel used as a title bar: it calls SyncPanel(false, false) when initialized, and title
 * reads and writes the same text as label. Its template Initialize forwards to the inherited one.
 */
using UnityEngine;

public class GUITitlePanel
	:	GUILabelPanel< GUITitlePanel >
	,	IGUIElement
	,	IGUITemplateFactory
	,	IGUITitlebar
	,	IGUITemplateElement< GUITitlePanel >
	,	IGUIFactory< GUITitlePanel >
{
	public GUITitlePanel()
	{
		this.initializeAction
			+=	( GUIInitializeActionData data )
					=>	{
						this.SyncPanel( false, false );
					};
	}

	public virtual string title
	{
		get { return this.label; }
		set { this.label = value; }
	}

	void IGUITemplateElement< GUITitlePanel >.Initialize
		( Vector3 position, Vector3 scale, Quaternion rotation
		)
	{
		this.Initialize( position, scale, rotation );
	}
}
