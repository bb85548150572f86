/*
 * Command with no parameters whose Execute asks the manager to request item details.
 */
using UnityEngine;

public class SteamworksRequestItemsDetailCommand : SteamworksCommand {

    public SteamworksRequestItemsDetailCommand(SteamworksManager commandManager)
        : base(commandManager) { }

    public override void Execute()
    {
        commandManager.RequestItemsDetail();
    }

}
