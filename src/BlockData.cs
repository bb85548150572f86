using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Groups of items that can replace one another in the stage editor (Resources/Data/BlockData,
/// one group of item IDs a line).
/// </summary>
public class BlockData {
	static List<List<string>> replaceGroups;

	public static void Setup() {
		replaceGroups = GameData.LoadTable( "Data/BlockData" ).Select( row => row.ToList() ).ToList();
	}

	/// <summary>
	/// The group holding the item, itself included, or null.
	/// </summary>
	public static List<string> GetReplaceItemIdList( string itemID ) {
		return replaceGroups.FirstOrDefault( group => group.Contains( itemID ) );
	}
}
