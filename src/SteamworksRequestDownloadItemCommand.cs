/*
 * Wraps a download request as a command: the constructor stores an item index and a callback, and
 * Execute forwards both unchanged to the manager's DownloadItem.
 */
using UnityEngine;

public class SteamworksRequestDownloadItemCommand : SteamworksCommand
{
    public class CommandParameter
    {
        public int index;
        public System.Action<IWorkShopItem> call;

        public CommandParameter(int index, System.Action<IWorkShopItem> call)
        {
            this.index = index;
            this.call = call;
        }
    }

    

    /// <summary>
    /// Kept by reference, so changes to the parameter made before Execute runs reach the manager.
    /// </summary>
    private CommandParameter parameter;


    public SteamworksRequestDownloadItemCommand(SteamworksManager commandManager, CommandParameter parameter)
        : base(commandManager)
    {
        this.parameter = parameter;
    }
    public override void Execute()
    {
        commandManager.DownloadItem(parameter.index, parameter.call);
    }
}
