/*
 * A title window whose message panel is child 1, below the title panel at child 0. When
 * initialized it shows label 0 of the message panel, and SetMessage switches to another label by
 * ID through ChangeLabel. The preset lists the title and message panels in that order, matching
 * EntityID.MessagePanel.
 */
using UnityEngine;
using UnityEngine.Events;

public class GUIWarningWindow
	:	GUITitleWindow< GUIWarningWindow >
	,	IGUIMessageWindow
{
	public enum EntityID
	{
		MessagePanel		= 1,
	}

	public GUIWarningWindow()
		:	base()
	{
		this.initializeAction
			+=	( GUIInitializeActionData data )
					=>	{
						this.SetMessage( 0 );
					};
	}

	public IGUILabelPanel	labelPanel
	{
		get { return this.childEntity[ ( int ) EntityID.MessagePanel ] as IGUILabelPanel; }
	}

	public virtual void SetMessage( int id )
	{
		this.labelPanel.ChangeLabel( id );
	}


	#region PRESET
	public static new GUIAsset GetDefaultPresetAsset()
	{
		var asset	= new GUIAsset( "Prefabs/Application/UI/panel" )
					{
						className	= "GUIWarningWindow",
						offset		= new Vector3( 0, 15 ),
						width		= new Vector3( 1050, 420 ),
						child = new []
						{
							new GUIAsset( "Prefabs/Application/UI/barlabel" )
							{
								className = "GUITitlePanel",
								labelNames = new [] { "ME_CAUTION_TITLE" },
							},
							new GUIAsset( "Prefabs/Application/UI/messagelabel" )
							{
								className = "GUIMessagePanel",
								labelNames = new [] { "ME_START_CAUTION" },
								offsetType	= GUIAsset.OffsetTypes.None,
								offset		= new Vector3( 0, -30 ),
								width		= new UnityEngine.Vector3( 1020, 240 ),
								textX		= 40,
							},
						},
					};

		return asset;
	}
	#endregion PRESET
}
