using System.Collections.Generic;

/// <summary>
/// On/off flags of one or more enum types; a flag never set reads false.
/// </summary>
public class StatusFlag : IStatusFlag {
	Dictionary<System.Enum, bool> flags = new Dictionary<System.Enum, bool>();

	public StatusFlag AddFlagGroup<FlagType>() {
		foreach( System.Enum value in System.Enum.GetValues( typeof( FlagType ) ) ) flags[value] = false;
		return this;
	}

	public void SetFlag( System.Enum value ) {
		flags[value] = true;
	}

	public void RemoveFlag( System.Enum value ) {
		flags[value] = false;
	}

	public bool this[System.Enum flag] {
		get { return Check( flag ); }
		set { flags[flag] = value; }
	}

	public bool Check( System.Enum value ) {
		bool flag;
		return flags.TryGetValue( value, out flag ) && flag;
	}
}
