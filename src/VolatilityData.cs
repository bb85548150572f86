/// <summary>
/// 保存しないデータ（起動中だけ保持する）
/// </summary>
public class VolatilityData {
	public enum TitleProcessState {
		None,
		WaitApp,
		Exit,
	}

	public static TitleProcessState TitleState;
	public static int SelectSaveIndex;
	public static int PadIndex;

	/// <summary>
	/// Sets all three statics back to their defaults, None and 0. The class never calls this
	/// itself.
	/// </summary>
	public static void Initialize() {
		TitleState = TitleProcessState.None;
		SelectSaveIndex = 0;
		PadIndex = 0;
	}
}
