/*
 * Base for queued Steam commands: it holds the manager they act on and leaves the work to Execute.
 */
using Steamworks;

public abstract class SteamworksCommand
    : ISteamworksCommand
{
    public SteamworksManager commandManager { get; set; }

    public SteamworksCommand(SteamworksManager commandManager)
    {
        this.commandManager = commandManager;
    }

    public abstract void Execute();
}
