/*
 * A panel holding one drop-down that lists the variable items for the current item. Setup creates
 * the drop-down, and AddListener stores the commands and hooks selection changes. Setting isOn to
 * true then fills the drop-down by querying those commands, so AddListener must run first.
 * Choosing an entry passes the matching ID back through an Action<string> command.
 */
using System;
using System.Collections;
using System.Collections.Generic;


public class GUIVariableItemDropDownPanel
	:	GUIElementEntity< GUIVariableItemDropDownPanel >
	,	IGUIActivePanel
	,	IGUICommandListenerEntity
	,	IGUIDelayActionEntity
	,	IGUIElement
	,	IGUITemplateFactory
	,	IGUITemplateElement< GUIVariableItemDropDownPanel >
	,	IGUIFactory< GUIVariableItemDropDownPanel >
{
	public enum EntityID
	{
		DropDown,		// GUIDropDown
	}

	GUICommand										commands;
	/// <summary>
	/// IDs returned for the current item at the last fill; the change handler picks its ID from
	/// this list by position.
	/// </summary>
	IEnumerable< string >							variableItems;

	public GUIVariableItemDropDownPanel()
	{
	}

	public GUIDropDown	dropDown
	{
		get { return this.childElement[ ( int ) EntityID.DropDown ] as GUIDropDown; }
	}

	public bool	isOn
	{
		set
		{
			// Switching on refreshes the contents in order: the current item ID, its variable item
			// IDs, the IDs to display after the selection command, each display ID passed through
			// ConvertString, and a caption from the title command for the current ID. Each
			// delegate is looked up by type at index 0.
			if ( value ) {
				string	variableItem;
				var 	func_vitem = this.commands.GetCommand< Func< string > >( 0 );
				variableItem = func_vitem();

				var 	func_vitems	= this.commands.GetCommand< Func< string, IEnumerable< string > > >( 0 );
				this.variableItems	= func_vitems( variableItem );

				var	func_sel = this.commands.GetCommand< Func< IEnumerable< string >, IEnumerable< string > > >( 0 );
				var	items = func_sel( this.variableItems );

				var	list	= new List< string >();
				foreach ( var vi in items )
				{
					list.Add( this.ConvertString( vi ) );
				}
				this.dropDown.SetItems( list );

				var func_title = this.commands.GetCommand< Func< string, string > >( 0 );
				this.dropDown.captionText = this.ConvertString( func_title( variableItem ) );
			}

			// Both true and false reach the drop-down's own isOn; false skips the refresh.
			this.dropDown.isOn	= value;
		}
	}

	public override void Setup( GUIVariableItemDropDownPanel original, UnityEngine.Transform parent )
	{
		base.Setup( original, parent );

		// The drop-down created here is the element that dropDown reads at index 0.
		this.Instantiate< GUIDropDown >();
	}

	public void AddListener( GUICommand commands )
	{
		this.commands	= commands;

		this.dropDown.AddChangeCommand(
				( int arg, string s ) =>
					{
						// Walks variableItems to position arg and sends that ID to the
						// Action<string> command. For example, arg 2 sends the third ID, and an
						// arg past the end sends nothing.
						var func = commands.GetCommand< Action< string > >( 0 );

						int i = 0;
						foreach ( var vi in this.variableItems ) {
							if ( i ++ != arg ) {
								continue;
							}

							func( vi );
							break;
						}
					});
	}

	void IGUITemplateElement< GUIVariableItemDropDownPanel >.Initialize
		( UnityEngine.Vector3 position, UnityEngine.Vector3 scale, UnityEngine.Quaternion rotation
		)
	{
		this.Initialize( position, scale, rotation );
	}

	public static new GUIAsset GetDefaultPresetAsset()
	{
		var asset	= new GUIAsset( "Prefabs/Application/UI/panel" )
					{
						className	= "GUIVariableItemDropDownPanel",
						offsetType	= GUIAsset.OffsetTypes.None,
						offset		= new UnityEngine.Vector3( 720, -85 ),
						width		= new UnityEngine.Vector3( 420, 90 ),
						element = new []
						{
							new GUIAsset( "Prefabs/Application/UI/dropdown" )
							{
								className	= "GUIDropDown",
								width		= new UnityEngine.Vector3( 360, 60 ),
							}
						},
					};
		return asset;
	}

	/// <summary>
	/// Provides the item ID getter and the variable-item list lookup, which are the first two
	/// delegate types that isOn asks for.
	/// </summary>
	class DeafultPresetCommand : GUIParameterInterfacePresetCommand
	{
		public static new GUICommand GetDefaultPresetCommand()
		{
			return	new GUICommand
						( new IGUIListenerParameter[]
							{ new GUICommandParameter< Func< string > >( GetItemID )
							, new GUICommandParameter< Func< string, IEnumerable< string > > >( GetVariableItemIDList )
							}
						);
		}
	}

	public static new GUICommand GetDefaultPresetCommand()
	{
		return DeafultPresetCommand.GetDefaultPresetCommand();
	}
}
