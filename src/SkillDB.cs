using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Skill table (Resources/Data/SkillTable); whether a skill is acquired is kept in
/// MainGamePersistData.SkillFlags.
/// </summary>
public class SkillDB {
	public class SkillData {
		public string skillID;
		public string iconID;
		public string effectID;
		public string skillName;
		public string skillInformation;
	}

	static Dictionary<string, SkillData> skillTable;

	public static void Setup() {
		skillTable = new Dictionary<string, SkillData>();
		foreach( var row in GameData.LoadTable( "Data/SkillTable" ).Skip( 1 ) ) {
			skillTable[row[0]] = new SkillData { skillID = row[0], iconID = row[1], effectID = row[2], skillName = row[3], skillInformation = row[4] };
		}
	}

	/// <summary>
	/// Reads the table again.
	/// </summary>
	public static void Reset() {
		Setup();
	}

	/// <summary>
	/// null for an ID not in the table.
	/// </summary>
	public static SkillData GetSkillData( string skillID ) {
		SkillData data;
		skillTable.TryGetValue( skillID, out data );
		return data;
	}

	public static IEnumerable<string> GetSkillIDs() {
		return skillTable.Keys;
	}

	public static void GetAllSkill() {
		foreach( var id in skillTable.Keys ) MainGamePersistData.SkillFlags.SetAcquired( id );
	}

	public static void DebugReset() {
		foreach( var id in skillTable.Keys ) MainGamePersistData.SkillFlags.SetValue( id, 0 );
	}
}
