/// <summary>
/// Skill flags by skill ID: 1 when the skill is acquired.
/// </summary>
public class SkillFlags : SerializeFlags {
	public void SetAcquired( string skillID ) {
		SetValue( skillID, 1 );
	}

	public bool IsAcquired( string skillID ) {
		return GetValue( skillID ) != 0;
	}
}
