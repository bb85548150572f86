using UnityEngine;

public abstract class CharacterModuleBase : ICharacterModule
{
	public bool IsEndInitialize { get; private set; }

	public void SetInitializeEndFlag()
    {
        // Sets the flag to false, so IsEndInitialize never turns true through this method.
        IsEndInitialize = false;
    }

	// Initialize.
	public abstract bool InitializeModule();
	// update.
	public abstract void UpdateModule();
}
