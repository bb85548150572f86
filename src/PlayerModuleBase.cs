/// <summary>
/// Shared base for the player modules: it holds the owning Player, a default module update, and an
/// initialization flag that SetInitializeEndFlag sets.
/// </summary>
public class PlayerModuleBase : ICharacterModule
{
    protected Player Player { get; private set; }

    public bool IsEndInitialize { get; private set; }

    public void SetInitializeEndFlag()
    {
        IsEndInitialize = true;
    }

    public PlayerModuleBase(Player player)
    {
        this.Player = player;
    }

    public virtual bool InitializeModule()
    {
        return true;
    }

    public virtual void UpdateModule() { }
}
