/*
 * Builds and drives a two-tab item editing window: the tab bar switches between put mode and
 * select mode, and the scrollview panel holds parameter panels that are too tall for its viewport.
 * AddListeners(GUICommand) must run before panels are created, because Instantiate binds each new
 * element to the listener stored at its command ID. ResetPanel is the main entry. It clears the
 * scrollview, selects a tab and rebuilds the elements: either the select-item panel, or a name
 * panel, the common parameter panel and, for SaveTypes in factoryID, one type-specific panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class GUITabWindow
	:	GUIElementEntity< GUITabWindow >
	,	IGUIRequestData
{
	public enum ItemObjectListID
	{
		Category,
		Item,
		Max,
	}

	/// <summary>
	/// Indexes into listeners. DoorPanel is pinned to 4, the same value as NormalMax, so the
	/// type-specific IDs follow the four normal ones and run from DoorPanel=4 to LazerCannon=11.
	/// </summary>
	public enum CommandID
	{
		PutPanel,
		ItemNamePanel,
		VariableItemDropDownPanel,
		CommonPanel,

		NormalMax,

		DoorPanel		= 4,
		ScriptEvent,
		Camera,
		SignBoard,
		DoorSwitch,
		DataDevice,
		BeamCannon,
		LazerCannon,
		
		Max,
	}

	/// <summary>
	/// Match the child entity indexes read by tabbar (0) and scrollview (1), and the child order in
	/// GetDefaultPresetAsset.
	/// </summary>
	public enum EntityID
	{
		TabBar,
		ScrollviewPanel,
	}

	/// <summary>
	/// Element slots: the select-item or name panel goes in slot 0, the common parameter panel in
	/// slot 1 and a type-specific panel in ExtraPanel (2).
	/// </summary>
	public enum ElementID
	{
		Panel,
		ExtraNamePanel,
		ExtraPanel,
	}

	/// <summary>
	/// Select relies on Put and Select being tab indexes 0 and 1.
	/// </summary>
	public enum TabID
	{
		Put,
		Select,

		Max,
	}

	/// <summary>
	/// One delay listener per child command of the GUICommand given to AddListeners, stored at the
	/// same index, so a CommandID picks its listener directly.
	/// </summary>
	IGUIDelayListener[]		listeners;
	/// <summary>
	/// Passed together with itemID to the PutPanel command when ResetPanel enters put mode.
	/// </summary>
	int						categoryID;
	int						itemID;

	/// <summary>
	/// Kept from AddListeners; ResetPanel reads command 0 from it as a Func&lt;bool&gt; and
	/// PutPanel as an Action&lt;int, int&gt;.
	/// </summary>
	GUICommand				commands;

	public IGUIComboBox< string, UnityAction >	tabbar
	{
		get { return this.childEntity[ 0 ] as IGUIComboBox< string, UnityAction >; }
	}

	public GUIItemScrollviewPanel	scrollview
	{
		get { return this.childEntity[ 1 ] as GUIItemScrollviewPanel; }
	}

	public GUITabWindow()
		:	base()
	{
		this.initializeAction += ( GUIInitializeActionData data )
			=>	{
				var canve	= base.canvas;
				var comp	= canve.GetComponent< UnityEngine.Canvas >();

				// Lowers this window's canvas one step below its starting sorting order, so it
				// renders behind canvases that share the old order.
				comp.sortingOrder --;

				var asset		= data.asset;
				// Tab captions are the asset's item names run through ConvertString in order, so
				// item 0 labels TabID.Put and item 1 labels TabID.Select.
				var itemNames	= new string[ asset.itemNames.Length ];
				for ( int i = 0; i < asset.itemNames.Length; i ++ ) {
					itemNames[ i ]	= base.ConvertString( asset.itemNames[ i ] );
				}
				this.tabbar.SetItems( itemNames );

				this.SetTag( canve.transform, ProcessRootObject.Tag );
			};

		// Each entry is the Instantiate(CommandID) overload bound to one panel type. An entry's
		// index is the value factoryID stores for that SaveType.
		this.factory	= new  Action< CommandID >[]
					{ this.Instantiate< GUIDoorPanel >
					, this.Instantiate< GUIScriptEventPanel >
					, this.Instantiate< GUICameraPanel >
					, this.Instantiate< GUISignBoardPanel >
					, this.Instantiate< GUIDoorSwitchPanel >
					, this.Instantiate< GUIDataDevicePanel >
					, this.Instantiate< GUIBeamCannonPanel >
					, this.Instantiate< GUILazerCannonPanel >
					};

		// ResetPanel treats a type as having extra parameters only when the type is a key here.
		this.factoryID	= new Dictionary< SaveType, int >();
		this.factoryID[ SaveType.Door ]	=  0;
		this.factoryID[ SaveType.ScriptEvent ]	=  1;
		this.factoryID[ SaveType.Camera ]	=  2;
		this.factoryID[ SaveType.SignBoard ]	=  3;
		this.factoryID[ SaveType.DoorSwitch ]	=  4;
		this.factoryID[ SaveType.DataDevice ]	=  5;
		this.factoryID[ SaveType.BeamCannon ]	=  6;
		this.factoryID[ SaveType.LazerCannon ]	=  7;
		
		// Supplies the command ID that each factory entry is called with. Every key of factoryID
		// must also be a key here, or ResetPanel throws KeyNotFoundException.
		this.listenerID	= new Dictionary< SaveType, CommandID >();
		this.listenerID[ SaveType.Door ]	= CommandID.DoorPanel;
		this.listenerID[ SaveType.ScriptEvent ]	= CommandID.ScriptEvent;
		this.listenerID[ SaveType.Camera ]	= CommandID.Camera;
		this.listenerID[ SaveType.SignBoard ]	= CommandID.SignBoard;
		this.listenerID[ SaveType.DoorSwitch ]	= CommandID.DoorSwitch;
		this.listenerID[ SaveType.DataDevice ]	= CommandID.DataDevice;
		this.listenerID[ SaveType.BeamCannon ]	= CommandID.BeamCannon;
		this.listenerID[ SaveType.LazerCannon ]	= CommandID.LazerCannon;
	}

	/// <summary>
	/// id ^ 1 flips 0 and 1: Select(Put) selects tab 0 and deselects tab 1, and Select(Select) does
	/// the reverse.
	/// </summary>
	public void Select( TabID id )
	{
		this.tabbar.Select( ( int ) id );
		this.tabbar.Deselect( ( int ) id ^ 1 );
	}

	public void AddListeners( int id, IEnumerable< UnityAction > calls )
	{
		this.tabbar.AddListener( id, calls );
	}

	/// <summary>
	/// Stores the commands and wraps child command k in the GUICommandListener at listeners[k].
	/// Calling this again replaces every listener.
	/// </summary>
	public void AddListeners( GUICommand commands )
	{
		this.commands	= commands;

		var chold	= commands.GetChildCommand();

		this.listeners	= new IGUIDelayListener[ chold.Length ];

		int i = 0;
		foreach ( var com in chold ) {
			this.listeners[ i ++ ]	= new GUICommandListener( com );
		}
	}

	public IEnumerable GetRequestData()
	{
		// Element 0 must implement IGUIRequestData; any other type makes request null and the call
		// throws NullReferenceException.
		var request = this.childElement[ 0 ] as IGUIRequestData;

		return request.GetRequestData();
	}

	Dictionary< SaveType, int >			factoryID;
	Dictionary< SaveType, CommandID >	listenerID;
	Action< CommandID >[]				factory;

	public void ResetPanel( bool isSelect, SaveType type, bool isExistParameter )
	{
		this.scrollview.ResetContent();

		// exist is true only when the caller reports parameters and the type has a factory entry.
		// For example, SaveType.Door with true gives true, and any type with false gives false.
		var exist = isExistParameter ? factoryID.ContainsKey( type ) : false;

		if ( isSelect ) 
		{
			this.Select( TabID.Select );
			// If element 0 is already a common parameter panel, the layout is kept and that panel
			// is only switched on again.
			var c =	this.childElement == null ?
					null :
					this.childElement[ 0 ] as GUIItemCommonParameterPanel;

			if ( c == null )
			{
				this.DeleteElement();
				const int elemNum = 2;
				int count = 0;

				// Command 0 reports whether the item uses variable parameters: true picks the
				// drop-down name panel and false picks the plain name panel.
				var func = this.commands.GetCommand< Func< bool > >( 0 );
				var on = func();


				// When a type-specific panel will follow, the name panel gets n = elemNum + 1 (3)
				// instead of 2. The common panel then takes slot count, which is 1 after the
				// increment.
				if ( exist ) {
					if ( on ) {
						this.Instantiate< GUIVariableItemDropDownPanel >( ( int ) CommandID.VariableItemDropDownPanel, count ++, elemNum + 1 );
					} else {
						this.Instantiate< GUIItemNamePanel >( ( int ) CommandID.ItemNamePanel, count ++, elemNum + 1 );
					}
					this.Instantiate< GUIItemCommonParameterPanel >( ( int ) CommandID.CommonPanel, count );
					// For example, SaveType.Camera gives factory[2] called with CommandID.Camera,
					// which places a GUICameraPanel in ExtraPanel.
					factory[ factoryID[ type ] ]( listenerID[ type ] );
				} else {
					if ( on ) {
						this.Instantiate< GUIVariableItemDropDownPanel >( ( int ) CommandID.VariableItemDropDownPanel, count ++, elemNum );
					} else {
						this.Instantiate< GUIItemNamePanel >( ( int ) CommandID.ItemNamePanel, count ++, elemNum );
					}
					this.Instantiate< GUIItemCommonParameterPanel >( ( int ) CommandID.CommonPanel, count );
				}
			} else {
				c.isOn = true;
			}
		} 
		else 
		{
			// Put mode hands the current category and item IDs to the PutPanel command before the
			// select-item panel is rebuilt in slot 0.
			var func	= this.commands.GetCommand< Action< int, int > >( ( int ) CommandID.PutPanel );

			func( this.categoryID, this.itemID );

			this.Select( TabID.Put );
			this.DeleteElement();
			this.Instantiate< GUISelectItemPanel >( ( int ) CommandID.PutPanel, ( int ) ElementID.Panel, 1 );
		}
	}

	/// <summary>
	/// Hides the base Instantiate so that it also binds a listener. For commandID &gt;= 0, the
	/// listener at that index takes the new element as its entity and registers itself; a negative
	/// ID skips binding. The element in slot elementID must implement IGUIActivePanel, because it
	/// is always switched on.
	/// </summary>
	public new Entity Instantiate< Entity >( int commandID, int elementID, int n = 0 ) where Entity : GUIElementEntity< Entity >, new()
	{
		var t	= base.Instantiate< Entity >( elementID, n );

		if ( 0 <= commandID ) {
			var list	= this.listeners[ commandID ];

			// Entityとして登録されているはず
			list.SetEntity( this.childElement[ elementID ] as IGUIDelayActionEntity );
			list.AddListener();
		}

		var f = this.childElement[ elementID ] as IGUIActivePanel;
		f.isOn	= true;

		return t;
	}

	public void Instantiate< Entity >( CommandID commandID ) where Entity : GUIElementEntity< Entity >, new()
	{
		var t = this.Instantiate< Entity >( ( int ) commandID, ( int ) ElementID.ExtraPanel );

		float	height	= 0;
		float	bottom	= float.NaN;
		// Adds twice the rect height of each active child, skipping a child whose y equals the
		// last counted y. bottom starts as NaN, so the first active child is always counted. For
		// example, height-30 children at y 0, 0 and -60 give 60 + 60 = 120.
		for ( int i = 0; i < t.childElement.Length; ++ i ) {
			var elem	= t.childElement[ i ];

			if ( !elem.selfTransform.gameObject.activeSelf ) {
				continue;
			}

			if ( bottom == elem.selfTransform.localPosition.y ) {
				continue;
			}

			bottom	 = elem.selfTransform.localPosition.y;
			height	+= elem.selfTransform.rect.height * 2.0f;
		}

		// A panel that fits inside the viewport stays where Instantiate placed it.
		if ( height <= this.scrollview.GetViewPortHeight() )
		{
			return;
		}

		// A taller panel gets a transparent background image and is handed to the scrollview
		// together with the measured height.
		var image		= t.selfItem.GetComponent< UnityEngine.UI.Image >();
		image.color		= UnityEngine.Color.clear;

		this.scrollview.SetContent( t, height );
	}

	public override void DeleteElement()
	{
		// Clears the scrollview content before the base deletes the elements, so each rebuild
		// starts with an empty scrollview.
		this.scrollview.ResetContent();

		base.DeleteElement();
	}

	/// <summary>
	/// The window template holds two tab captions, then the children in EntityID order (tab bar
	/// combo box, scrollview panel). Its elements are the select-item panel with its category
	/// drop-down and item combo box, followed by the name, variable drop-down and common panels and
	/// the eight panels that factory creates.
	/// </summary>
	public static new GUIAsset GetDefaultPresetAsset()
	{
		var asset	= new GUIAsset( "Prefabs/Application/UI/bar" );

		asset.className		= "GUITabWindow";
		asset.itemNames		= new string[] { "ME_TAB_02", "ME_TAB_01" };
		asset.offset		= new UnityEngine.Vector3( 0, 405 );
		asset.actionNames	= new string[] { "OnSelectItem" };
		asset.child			= new GUIAsset[]
		{
			new GUIAsset( "Prefabs/Application/UI/scrollview" )
			{
				className	= "GUIButtonComboBox",
				offsetType	= GUIAsset.OffsetTypes.None,
				offset		= new UnityEngine.Vector3( 642, 0 ),
				width		= new UnityEngine.Vector3( 900, 60 ),
				element	= new []
				{
					new GUIAsset( "Prefabs/Application/UI/itembutton" )
					{
						className	= "GUIComboElementButton",
						directionType	= GUIAsset.DirectionTypes.Right,
					},
				}
			}, 
			new GUIAsset( "Prefabs/Application/UI/panel" )
			{
				className	= "GUIItemScrollviewPanel",
				offsetType	= GUIAsset.OffsetTypes.None,
				offset		= new UnityEngine.Vector3( 720, -725 ),
				width		= new UnityEngine.Vector3( 420, 420 ),
				child = new []
				{
					new GUIAsset( "Prefabs/Application/UI/itemscrollview" )
					{
						className	= "GUIScrollview",
						offset		= new UnityEngine.Vector3( 15, 0 ),
						width		= new UnityEngine.Vector3( 390, 360 ),
					}
				}
			}
		};
		asset.element = new []
		{
			new GUIAsset( "Prefabs/Application/UI/panel" )
			{
				className		= "GUISelectItemPanel",
				offsetType		= GUIAsset.OffsetTypes.None,
				offset			= new UnityEngine.Vector3( 720, -90 ),
				width			= new UnityEngine.Vector3( 420, 90 ),
				element = new []
				{
					new GUIAsset( "Prefabs/Application/UI/dropdown" )
					{
						className	= "GUICategoryDropDown",
						offsetType	= GUIAsset.OffsetTypes.None,
						width		= new UnityEngine.Vector3( 300, 60 ),
						child = new []
						{
							new GUIAsset( "Prefabs/Application/UI/panel" )
							{
								className	= "GUIPanel",
								offsetType	= GUIAsset.OffsetTypes.None,
								offset		= new UnityEngine.Vector3( 0, -405 ),
								width		= new UnityEngine.Vector3( 420, 720 ),
							}
						},
						element = new []
						{
							new GUIAsset( "Prefabs/Application/UI/scrollview" )
							{
								className	= "GUISelectItemComboBox",
								offsetType	= GUIAsset.OffsetTypes.None,
								offset		= new UnityEngine.Vector3( 0, -390 ),
								width		= new UnityEngine.Vector3( 330, 660 ),
								element = new []
								{
									new GUIAsset( "Prefabs/Application/UI/itembutton" )
									{
										className		= "GUIComboElementButton",
										width			= new UnityEngine.Vector3( 330, 60 ),
										directionType	= GUIAsset.DirectionTypes.Down,
									},
								}
							}
						},
					}
				}
			},
			GUIItemNamePanel.GetDefaultPresetAsset(),
			GUIVariableItemDropDownPanel.GetDefaultPresetAsset(),
			GUIItemCommonParameterPanel.GetDefaultPresetAsset(),
			GUIDoorPanel.GetDefaultPresetAsset(),
			GUIScriptEventPanel.GetDefaultPresetAsset(),
			GUICameraPanel.GetDefaultPresetAsset(),
			GUISignBoardPanel.GetDefaultPresetAsset(),
			GUIDoorSwitchPanel.GetDefaultPresetAsset(),
			GUIDataDevicePanel.GetDefaultPresetAsset(),
			GUIBeamCannonPanel.GetDefaultPresetAsset(),
			GUILazerCannonPanel.GetDefaultPresetAsset(),
		};

		return asset;
	}

	/// <summary>
	/// The Func&lt;bool&gt; reads GUIParameterInterfacePresetCommand.isVariableItemParameter each
	/// time it is invoked, not when the parameter is built.
	/// </summary>
	private class DeafultPresetCommandParameter : GUIParameterInterfacePresetCommand
	{
		public static new IGUIListenerParameter GetDefaultPresetCommandParameter()
		{
			return
				new GUICommandParameter< Func< bool > >
					( () => GUIParameterInterfacePresetCommand.isVariableItemParameter
					);
		}
	}

	public static new IGUIListenerParameter GetDefaultPresetCommandParameter()
	{
		return DeafultPresetCommandParameter.GetDefaultPresetCommandParameter();
	}
}
