/*
 * Wraps a vote as a command: the constructor stores an item and a vote flag, and Execute forwards
 * both to the manager's VoteItem.
 */
using UnityEngine;

public class SteamworksRequestVoteItemCommand : SteamworksCommand
{
    public class CommandParameter
    {
        public IWorkShopItem item;
        public bool bVoteUp;

        public CommandParameter(IWorkShopItem item, bool bVoteUp)
        {
            this.item = item;
            this.bVoteUp = bVoteUp;
        }
    }
    
    /// <summary>
    /// Kept by reference, so changes to item or bVoteUp made before Execute runs are seen.
    /// </summary>
    private CommandParameter parameter;


    public SteamworksRequestVoteItemCommand(SteamworksManager commandManager, CommandParameter parameter)
        : base(commandManager)
    {
        this.parameter = parameter;
    }
    public override void Execute()
    {
        commandManager.VoteItem(parameter.item, parameter.bVoteUp);
    }


}
