/// <summary>
/// Abstract platform process in which subclasses implement PickupUser and report the outcome
/// through onPickupEnd, while sign-in defaults to false and the display name to empty.
/// </summary>
public abstract class PlatformManager : EnumlateProcessBase {
	public delegate void OnPickupEnd(bool isSuccess);
	public abstract event OnPickupEnd onPickupEnd;

	public virtual bool IsFinishLocalSignIn {
		get {
			return false;
		}
	}

	public virtual string GetDisplayName() {
		return string.Empty;
	}

	public abstract void PickupUser();

	public PlatformManager(string processName) : base(processName) {
	}
}
