using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Catalogue of the items the stage editor puts and the stages hold (Resources/Data/ItemData):
/// ID, category, save type, editor prefab name (under Prefabs/Application/MapEditor/), game
/// prefab path (under Resources) and text label.
/// </summary>
public class ItemData {
	public class Data {
		public string ID;
		public string Category;
		public SaveType SaveType;
		public string PrefabName;
		public string Path;
		public string DisplayTextLabel;
	}

	static Dictionary<string, Data> itemList;
	/// <summary>
	/// Categories in the order they first appear in the catalogue.
	/// </summary>
	public static List<string> CategoryList;

	public static void Setup() {
		itemList = new Dictionary<string, Data>();
		CategoryList = new List<string>();
		foreach( var row in GameData.LoadTable( "Data/ItemData" ).Skip( 1 ) ) {
			var data = new Data {
				ID = row[0],
				Category = row[1],
				SaveType = (SaveType)System.Enum.Parse( typeof( SaveType ), row[2] ),
				PrefabName = row[3],
				Path = row[4],
				DisplayTextLabel = row[5],
			};
			itemList[data.ID] = data;
			if( CategoryList.Contains( data.Category ) == false ) CategoryList.Add( data.Category );
		}
	}

	public static Data Get( string id ) {
		return itemList[id];
	}

	public static Data GetFromPrefabName( string prefabName ) {
		return itemList.Values.FirstOrDefault( data => data.PrefabName == prefabName );
	}

	public static Dictionary<string, Data> GetItemList() {
		return itemList;
	}

	public static List<Data> GetCategoryObjectList( string category ) {
		return itemList.Values.Where( data => data.Category == category ).ToList();
	}

	public static string GetCategoryTextLabel( string category ) {
		return "ME_CATEGORY_" + category;
	}
}
