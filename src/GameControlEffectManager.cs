/// <summary>
/// Plays the camera shake and pad vibration that go with a game event.
/// </summary>
public class GameControlEffectManager
{
	public enum EffectID
	{
		PlayerDamage,
		Recall,
		DrillShoot,
		JavelinShoot,
		LockRelease,
		BladeSwing,
		TimeWarp,
		MaterialBankSuccess,
		MaterialBankMiss,
		ChipContainerBreak,
		EnemyGuard,
		EnemyOptionBreak,
		PlayerStockAttacNone,
		PlayerStockAttacS,
		PlayerStockAttacM,
		PlayerStockAttacL,
		EnemyGuardBreakS,
		EnemyGuardBreakM,
		EnemyGuardBreakL,
		EnemyDeadExplosionS,
		EnemyDeadExplosionM,
		EnemyDeadExplosionL,
		LockContactS,
		LockContactM,
		LockContactL,
	}

	// Per effect: the camera shake (none when empty), vibration time and power.
	static readonly string[] shakeName = { "Shake_M", "", "Shake_S", "Shake_S", "", "", "Shake_M", "Shake_L", "Shake_S", "Shake_S", "", "Shake_S",
		"", "Shake_S", "Shake_M", "Shake_L", "Shake_S", "Shake_M", "Shake_L", "Shake_S", "Shake_M", "Shake_L", "", "Shake_S", "Shake_M" };
	static readonly float[] vibrationTime = { 0.3f, 0.1f, 0.2f, 0.2f, 0.1f, 0.1f, 0.5f, 0.6f, 0.3f, 0.2f, 0.1f, 0.2f,
		0.1f, 0.2f, 0.3f, 0.4f, 0.2f, 0.3f, 0.4f, 0.2f, 0.3f, 0.4f, 0.1f, 0.15f, 0.2f };
	static readonly float[] vibrationPower = { 0.8f, 0.3f, 0.5f, 0.5f, 0.3f, 0.4f, 0.6f, 1.0f, 0.4f, 0.5f, 0.3f, 0.5f,
		0.2f, 0.4f, 0.6f, 0.8f, 0.4f, 0.6f, 0.8f, 0.4f, 0.6f, 0.8f, 0.2f, 0.3f, 0.4f };

	Input inputManager;
	CameraManager cameraManager;

	public GameControlEffectManager(Input inputManager, CameraManager cameraManager)
	{
		this.inputManager = inputManager;
		this.cameraManager = cameraManager;
	}

	/// <summary>
	/// A continued effect vibrates until the next one; the input given replaces the field's, for
	/// effects played while the field is paused.
	/// </summary>
	public void SetEffect(EffectID id, bool isContinue = false, Input input = null)
	{
		int i = (int)id;
		cameraManager.PlayCameraShake(shakeName[i]);
		(input ?? inputManager).SetVibration(isContinue ? float.MaxValue : vibrationTime[i], vibrationPower[i]);
	}

	public void SetEffect(string shakeName, float vibrationPower, float vibrationTime)
	{
		cameraManager.PlayCameraShake(shakeName);
		inputManager.SetVibration(vibrationTime, vibrationPower);
	}
}
