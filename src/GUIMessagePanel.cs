/*
 * A label panel whose initialization adds the asset's textX to its offset and resyncs. It finds
 * its content by a depth-first search through nested message panels.
 */
using UnityEngine;

public class GUIMessagePanel : GUILabelPanel<GUIMessagePanel>
{
	#region Constructor

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GUIMessagePanel(){
		initializeAction += data => {
			GUIAsset asset = data.asset;

			offset += asset.textX;
			SyncPanel( true, false );
		};
	}
	#endregion Constructor

	#region Method

	/// <summary>
	/// <para>コンテンツインスタンス取得</para>
	/// <para>※子の階層含め検索を行う</para>
	/// </summary>
	/// <returns>取得値</returns>
	public IGUIEntity GetContents() {
		foreach( IGUIEntity entity in childEntity) {
			GUIMessagePanel panel = entity as GUIMessagePanel;
			// Any child that is not a message panel counts as content. Nested panels are searched
			// recursively, and null means none was found.
			if ( panel == null) {
				return entity;
			}
			IGUIEntity contents = panel.GetContents() ;
			if ( contents != null ) {
				return contents;
			}
		}
		return null;
	}
	#endregion Method
}
