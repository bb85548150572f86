/*
 * Edits upload details for a stage, using a title panel, OK and cancel buttons, two drop-downs for
 * stage mode and category, a fixed field for stage size and a text input for the description. Each
 * property reaches its control by child index, then the panel's first entity, then that entity's
 * contents. For this to work, EntityID must match the child order in GetDefaultPresetAsset.
 * SetWorkShopItem fills the form from an existing item, and GetRequestData copies the current
 * values into a GUIUploadRequestData.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Users input meta-data info, otherwise writes current stage data to be uploaded, into a Steamworks. 
/// </summary>
public class GUIUploadWindow
	:	GUITitleWindow< GUIUploadWindow >
	,	IGUIButtonWindow
{
	/// <summary>
	/// Child 0 is the title panel and children 1 and 2 are the buttons. NormalMax is 3, so the four
	/// field panels run from StageMode=3 to Description=6.
	/// </summary>
	public enum EntityID
	{
		Button_Ok = 1,
		Button_Cancel = 2,

		NormalMax,

		StageMode = NormalMax,
		StageCategory,
		StageSize,
		Description,
	}

	/// <summary>
	/// Backing value for stageSize; the field's text changes only through the setter.
	/// </summary>
	int								stageNum;

	public GUIUploadWindow()
		:	base()
	{
		this.initializeAction
			+=	( GUIInitializeActionData data )
					=>	{
						var canve = base.canvas;
						this.SetTag( canve.transform, ProcessRootObject.Tag );
					};
	}

	public int buttonID
	{
		get { return ( int ) EntityID.Button_Ok; }
	}

	public int stageSize
	{
		get
		{
			return this.stageNum;
		}
		// Stores the value and shows its decimal text in the StageSize panel's fixed field; for
		// example, 42 shows as "42".
		set
		{
			this.stageNum	= value;
			var panel = this.GUIMessagePanel( ( int ) EntityID.StageSize );
			var field = panel.GetContents() as GUIFixedField;
			field.text	= this.stageNum.ToString();
		}
	}

	public SteamworksParameter.StageMode	stageMode
	{
		get
		{
			var panel	= this.GUIMessagePanel( ( int ) EntityID.StageMode );
			var drop	= panel.GetContents() as GUIDropDown;
			// The drop-down index is cast straight to the enum, so the order of the three
			// drop-down items in the preset must match the enum values.
			return ( SteamworksParameter.StageMode ) drop.value;
		}
		set
		{
			var panel	= this.GUIMessagePanel( ( int ) EntityID.StageMode );
			var drop	= panel.GetContents() as GUIDropDown;
			drop.value	= ( int ) value;
		}
	}

	public SteamworksParameter.StageCategory	stageCategory
	{
		get
		{
			var panel	= this.GUIMessagePanel( ( int ) EntityID.StageCategory );
			var drop	= panel.GetContents() as GUIDropDown;
			return ( SteamworksParameter.StageCategory ) drop.value;
		}
		set
		{
			var panel	= this.GUIMessagePanel( ( int ) EntityID.StageCategory );
			var drop	= panel.GetContents() as GUIDropDown;
			drop.value	= ( int ) value;
		}
	}

	public string	description
	{
		get
		{
			// The getter reads the typed text through inputText, while the setter writes through
			// text.
			var field	= this.GetInputField( ( int ) EntityID.Description );
			return field.inputText;
		}
		set
		{
			var field	= this.GetInputField( ( int ) EntityID.Description );
			field.text	= value;
		}
	}

	GUIPanel GetPanel( int id )
	{
		return this.childEntity[ id ] as GUIPanel;
	}

	/// <summary>
	/// For StageMode, StageCategory and StageSize, the first entity is a GUIMessagePanel, whose
	/// contents are the drop-down or fixed field.
	/// </summary>
	GUIMessagePanel GUIMessagePanel( int id )
	{
		var panel	= this.GetPanel( id );
		return panel.GetEntity< GUIMessagePanel >( 0 );
	}

	GUIInputPanel GetInputField( int id )
	{
		var panel	= this.GetPanel( id );
		return panel.GetEntity< GUIInputPanel >( 0 );
	}

	#region SetSelectValue
	/// <summary>
	/// Compares s with enum names, starting at Easy and continuing while the integer value is below
	/// 3. The first match is written to the drop-down; if nothing matches, the current selection
	/// stays.
	/// </summary>
	void SetStageMode( string s )
	{
		for ( var i = SteamworksParameter.StageMode.Easy; ( int ) i < 3; ++ i )
		{
			if ( i.ToString() != s ) {
				continue;
			}

			this.stageMode	= i;
			break;
		}
	}

	void SetStageCategory( string s )
	{
		// Same matching for categories, starting at Puzzle.
		for ( var i = SteamworksParameter.StageCategory.Puzzle; ( int ) i < 3; ++ i )
		{
			if ( i.ToString() != s ) {
				continue;
			}

			this.stageCategory	= i;
			break;
		}
	}
	#endregion SetSelectValue

	/// <summary>
	/// Copies only mode, category and description; the stage size is left as it is.
	/// </summary>
	public void SetWorkShopItem( IWorkShopItem workShopItem )
	{
		this.SetStageMode( workShopItem.stageMode );
		this.SetStageCategory( workShopItem.stageCategory );
		this.description	= workShopItem.description;
	}

	public GUIUploadRequestData GetRequestData()
	{
		return new GUIUploadRequestData(
										this.stageMode,
										this.stageCategory,
										( ulong ) this.stageSize,
										this.description
										);
	}

#region PRESET
	/// <summary>
	/// Child order is title, OK button, cancel button, then the mode, category, size and
	/// description panels, matching EntityID. The description input accepts at most 50 characters.
	/// </summary>
	public static new GUIAsset GetDefaultPresetAsset()
	{
		var asset	= new GUIAsset( "Prefabs/Application/UI/panel" )
					{
						className	= "GUIUploadWindow",
						offset		= new Vector3( 0, -50 ),
						width		= new Vector3( 840, 900 ),
						child = new []
						{
							new GUIAsset( "Prefabs/Application/UI/barlabel" )
							{
								className = "GUITitlePanel",
								labelNames = new [] { "PB_TITLE" },
							},
							new GUIAsset( "Prefabs/Application/UI/button" )
							{
								className	= "GUIButton",
								offsetType	= GUIAsset.OffsetTypes.None,
								offset		= new Vector3( -165, -400 ),
								space		= new Vector3( 30, 0 ),
								labelNames = new [] { "DIALOG_DECIDE" },
							},
							new GUIAsset( "Prefabs/Application/UI/button" )
							{
								className	= "GUIButton",
								offset		= new Vector3( -165, -400 ),
								space		= new Vector3( 30, 0 ),
								labelNames = new [] { "DIALOG_CANCEL" },
							},
							new GUIAsset( "Prefabs/Application/UI/panel" )
							{
								className	= "GUIPanel",
								offset		= new Vector3( 0, 280 ),
								width		= new Vector3( 780, 180 ),
								offsetType	= GUIAsset.OffsetTypes.None,
								directionType = GUIAsset.DirectionTypes.Down,
								child = new []
								{
									new GUIAsset( "Prefabs/Application/UI/itemlabel" )
									{
										className	= "GUIMessagePanel",
										offset		= new Vector3( 0, 30 ),
										labelNames = new [] { "CM_FILTER_TITLE_03" },
										child = new []
										{
											new GUIAsset( "Prefabs/Application/UI/dropdown" )
											{
												className	= "GUIDropDown",
												offset		= new Vector3( 0, -60 ),
												width		= new Vector3( 720, 60 ),
												itemNames = new [] { "CM_FILTER_BUTTON_01",
																	"CM_FILTER_BUTTON_02",
																	"CM_FILTER_BUTTON_03" },
											},
										}
									},
								},
							},
							new GUIAsset( "Prefabs/Application/UI/panel" )
							{
								className	= "GUIPanel",
								offset		= new Vector3( 0, 280 ),
								width		= new Vector3( 780, 180 ),
								directionType = GUIAsset.DirectionTypes.Down,
								child = new []
								{
									new GUIAsset( "Prefabs/Application/UI/itemlabel" )
									{
										className	= "GUIMessagePanel",
										offset		= new Vector3( 0, 30 ),
										labelNames = new [] { "CM_FILTER_TITLE_04" },
										child = new []
										{
											new GUIAsset( "Prefabs/Application/UI/dropdown" )
											{
												className	= "GUIDropDown",
												offset		= new Vector3( 0, -60 ),
												width		= new Vector3( 720, 60 ),
												itemNames = new [] { "CM_FILTER_BUTTON_04",
																	"CM_FILTER_BUTTON_06",
																	"CM_FILTER_BUTTON_05" },
											},
										}
									},
								},
							},
							new GUIAsset( "Prefabs/Application/UI/panel" )
							{
								className	= "GUIPanel",
								offset		= new Vector3( 0, 280 ),
								width		= new Vector3( 780, 180 ),
								directionType = GUIAsset.DirectionTypes.Down,
								child = new []
								{
									new GUIAsset( "Prefabs/Application/UI/itemlabel" )
									{
										className	= "GUIMessagePanel",
										offset		= new Vector3( 0, 30 ),
										labelNames = new [] { "CM_FILTER_TITLE_05" },
										child = new []
										{
											new GUIAsset( "Prefabs/Application/UI/fixedfield" )
											{
												className	= "GUIFixedField",
												offset		= new Vector3( 0, -60 ),
												itemNames = new [] { "ME_ENTER_TEXT" },
											},
										}
									},
								},
							},
							new GUIAsset( "Prefabs/Application/UI/panel" )
							{
								className	= "GUIPanel",
								offset		= new Vector3( 0, 280 ),
								width		= new Vector3( 780, 180 ),
								directionType = GUIAsset.DirectionTypes.Down,
								child = new []
								{
									new GUIAsset( "Prefabs/Application/UI/itemlabel" )
									{
										className	= "GUIInputPanel",
										offset		= new Vector3( 0, 30 ),
										labelNames = new [] { "CM_DETAIL_01" },
										child = new []
										{
											new GUIAsset( "Prefabs/Application/UI/inputfield" )
											{
												className	= "GUIInputField",
												offset		= new Vector3( 0, -60 ),
												characterLimit	= 50,
												itemNames = new [] { "ME_ENTER_TEXT" },
											},
										},
									},
								},
							},
						},
					};
		return asset;
	}
#endregion PRESET
}
