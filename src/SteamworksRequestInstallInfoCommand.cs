/*
 * Wraps an install-info request as a command: the constructor stores an item and a retry count,
 * and Execute forwards both to the manager's RequestInstallInfo.
 */
using UnityEngine;

public class SteamworksRequestInstallInfoCommand : SteamworksCommand
{
    public class CommandParameter
    {
        public IWorkShopItem item;
        /// <summary>
        /// Unsigned, so the retry count cannot be negative; zero is passed on as is.
        /// </summary>
        public uint retryNum;

        public CommandParameter(IWorkShopItem item, uint retryNum)
        {
            this.item = item;
            this.retryNum = retryNum;
        }

    }

   

    private CommandParameter parameter;


    public SteamworksRequestInstallInfoCommand(SteamworksManager commandManager, CommandParameter parameter)
        : base(commandManager)
    {
        this.parameter = parameter;
    }

    public override void Execute()
    {
        commandManager.RequestInstallInfo(parameter.item, parameter.retryNum);
    }

    

}
