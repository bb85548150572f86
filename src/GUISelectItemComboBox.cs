/*
 * A combo box of string items whose buttons each get three actions: clear every item's selection,
 * focus that button, and commit. Committing gathers the selected items into selectedItems. With
 * nothing selected it returns early and keeps the previous selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GUISelectItemComboBox : GUIComboBox<GUISelectItemComboBox, GUIComboElementButton, string, UnityAction>, IGUIItemElement<string>{

	public override int selectedID { get; set; }

	public Vector3 space { get; set; }

	public GUISelectItemComboBox( ) {
		offsetType = OffsetType.Up;
	}

	/// <summary>バインド</summary>
	public override void AddListener() {
		foreach( IGUIElement element in childElement) {
			var button = element as GUIComboElementButton;
			button.AddListener( new UnityAction[] {
				//解除
				() => {
					//選択解除
					foreach( IGUIElement child in childElement){
						var component = child as IGUIItemElement<string>;
						component.Reset();
					}
				},
				//フォーカス設定
				() =>{
					button.Select();
				},
				//決定
				() => {
					//選択値を取得
					var list = new List<string>();
					for( int i = 0; i < childElement.Length; i++) {
						var item = childElement[ i ] as IGUIItemElement<string>;
						if( !item.selected ) { continue; }
						list.Add( item.elementItem );
						// When several items are selected, selectedID ends as the last one's
						// index; items 1 and 3 give 3.
						selectedID = i;
					}
					if( list.Count < 1 ) { return; }
					selectedItems = list.ToArray();
				}
			} );
		}
		// The stored actions are bound only when there are any.
		if( actions == null ) { return; }
		AddListener( actions, true );
	}
}
