/*
 * Wraps a favorite request as a command: the constructor keeps the parameter, and Execute passes
 * only its item to the manager's FavoliteItem.
 */
using UnityEngine;

public class SteamworksRequestFavoliteItemCommand : SteamworksCommand
{
    public class CommandParameter
    {
        public IWorkShopItem item;
        public bool bVoteUp;

        public CommandParameter(IWorkShopItem item)
        {
            this.item = item;
        }
    }

    private CommandParameter parameter;


    public SteamworksRequestFavoliteItemCommand(SteamworksManager commandManager, CommandParameter parameter)
        : base(commandManager)
    {
        this.parameter = parameter;
    }

    public override void Execute()
    {
        commandManager.FavoliteItem(parameter.item);
    }
}
