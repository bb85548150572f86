/*
 * A titled window that shows an area name. After its children initialize, it tags its canvas with
 * the process root tag. SetTitle writes its own label, and SetMessage writes the title panel in
 * child slot 1.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エリア名表示ウィンドウ
/// </summary>
public class GUIStageNameWindow : GUITitleWindow<GUIStageNameWindow>
{
	/// <summary>要素</summary>
	public enum EntityID
	{
		/// <summary>エリア名</summary>
		AreaName = 1,
	}

	/// <summary>
	/// Slot 1 comes from the AreaName value, and the cast yields null for any other type.
	/// </summary>
	public GUITitlePanel messagePanel { get { return childEntity[ (int)EntityID.AreaName ] as GUITitlePanel; } }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GUIStageNameWindow( ) {
		//子の初期化終了後に実行
		initializeAction += data => {
			//専用タグを設定する
			SetTag( canvas.transform, ProcessRootObject.Tag);
		};
	}

	/// <summary>オブジェクト表示</summary>
	/// <param name="value">表示設定(true:表示　false:非表示)</param>
	public virtual void SetActive(bool value) {
		selfItem.SetActive( value );
	}

	public virtual void SetTitle(string s){
		label = s;
	}

	public virtual void SetMessage( string s) {
		messagePanel.label = s;
	}

	public static GUIAsset GetDefaultPresetAsset() {
		// The preset is an 800 by 120 panel at (-560, -480) with two label children of the title
		// panel class.
		return new GUIAsset( "Prefabs/Application/UI/panel" ) {
			className = typeof(GUIStageNameWindow).Name,
			offset = new Vector3( -560f, -480f ),
			width = new Vector3( 800f, 120f ),
			child = new GUIAsset[] {
				new GUIAsset( "Prefabs/Application/UI/label" ) {
					// The first label has zero width and a negative vertical space, while the
					// second spans the full 800 width.
					className = typeof(GUITitlePanel).Name,
					directionType = GUIAsset.DirectionTypes.Down,
					width = new Vector3( 0f, 60f ),
					space = new Vector3( 0f, -30f )
				},//area_name
				new GUIAsset( "Prefabs/Application/UI/label" ) {
					className = typeof(GUITitlePanel).Name,
					width = new Vector3( 800f, 60f ),
				},//move_message
			},
		};
	}
}
