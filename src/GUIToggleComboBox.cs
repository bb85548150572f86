/*
 * A combo box built from toggle elements that keeps selectedID and selectedItems in step with the
 * toggles that are on. AddListener attaches a rescan handler to every toggle. If actions were
 * assigned, it then registers them and switches every toggle in the group off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The combo box which is made of toggle.
/// </summary>
public class GUIToggleComboBox
	:	GUIComboBox< GUIToggleComboBox, GUIComboElementToggle, string, UnityAction< bool > >
{
	public GUIToggleComboBox()
	{

	}

	public override int selectedID
	{
		get;
		set;
	}

	public ToggleGroup	toggleGroup
	{
		get { return this.content.GetComponent< ToggleGroup >(); }
	}

	/// <summary>
	/// Add Listener to this object.
	/// </summary>
	public override void AddListener()
	{
		foreach ( var elem in this.childElement )
		{
			var elemBtn	= elem as GUIComboElementToggle;

			elemBtn.AddListener
				(  new UnityAction<bool>[] {
					 ( arg ) => {
					 				// Any toggle change rescans all elements: selectedID ends at
					 				// the last selected index, and selectedItems gets every
					 				// selected item in order. For example, toggles 0 and 2 on give
					 				// selectedID 2 and two items. With none on, both keep their
					 				// previous values.
					 				var list = new List< string >();

								    for(int i = 0; i < this.childElement.Length; i ++ ) {
								    	var item	= this.childElement[ i ] as IGUIItemElement< string >;

								    	if ( ! item.selected ) {
								    		continue;
								    	}

								    	this.selectedID	= i;
								    	list.Add( item.elementItem );
								    }

								    if ( list.Count < 1 ) {
								    	return;
								    }

									this.selectedItems	= list.ToArray();
				    			}
				  }
				);
		}


		// Without actions, the toggles keep whatever state they already had.
		if ( this.actions == null )
		{
			return;
		}

		this.AddListener( this.actions, true );
		this.toggleGroup.SetAllTogglesOff();
	}
}
