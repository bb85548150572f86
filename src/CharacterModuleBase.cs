using UnityEngine;

public abstract class CharacterModuleBase : ICharacterModule
{
	public bool IsEndInitialize { get; private set; }

	public void SetInitializeEndFlag()
    {
        // Sets the flag to true, marking initialization as finished.
        IsEndInitialize = true;
    }

	// Initialize.
	public abstract bool InitializeModule();
	// update.
	public abstract void UpdateModule();
}
