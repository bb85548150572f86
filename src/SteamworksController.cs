/*
 * Gives callers one entry point to the Steam workshop manager. Each request method wraps its
 * parameter in a command object and queues it with AddCommand, so the work runs on the manager's
 * next update pass rather than inside the call. Listener methods forward straight to the manager.
 * The rank helpers use this controller's own SteamworksConvertManager.
 */
using System;

using Steamworks;

public class SteamworksController
{
    SteamworksManager commandManager { get; set; }

    SteamworksConvertManager steamworksConvertManager = new SteamworksConvertManager();

    public SteamworksController(SteamworksManager commandManager)
    {
        this.commandManager = commandManager;
    }

    /// <summary>
    /// Reads the manager's flag, which AddCommand clears for ISteamworksCommand objects and the
    /// completion handlers set again.
    /// </summary>
    public bool IsReady()
    {
        return commandManager.IsReady();
    }

    public bool IsSubscribedCompleted()
    {
        return commandManager.IsSubscribedCompleted();
    }

    public string GetStageRankMark(string rank)
    {
        return steamworksConvertManager.GetStageRankMark(rank);
    }

    /// <summary>
    /// Queues one page request; the manager itself queues further pages while more matching items
    /// remain within its request budget.
    /// </summary>
    public void SubscribedItems(SteamworksRequestPublishedItemsCommand.CommandParameter parameter)
    {
        commandManager.AddCommand(new SteamworksRequestPublishedItemsCommand(commandManager, parameter));            
    }

    public void RequestItemsDetail()
    {
        commandManager.AddCommand(new SteamworksRequestItemsDetailCommand(commandManager));
    }

    public void UploadItem(SteamworksRequestUploadItemCommand.CommandParameter parameter)
    {
        commandManager.AddCommand(new SteamworksRequestUploadItemCommand(commandManager, parameter));
    }

    public void DownloadItem(SteamworksRequestDownloadItemCommand.CommandParameter parameter)
    {
        commandManager.AddCommand(new SteamworksRequestDownloadItemCommand(commandManager, parameter));
    }

    public void RequestInstallInfo(SteamworksRequestInstallInfoCommand.CommandParameter parameter)
    {
        commandManager.AddCommand(new SteamworksRequestInstallInfoCommand(commandManager, parameter));
    }

    public void RequestVoteItem(SteamworksRequestVoteItemCommand.CommandParameter parameter)
    {
        commandManager.AddCommand(new SteamworksRequestVoteItemCommand(commandManager, parameter));
    }

    public void RequestRequestFavoriteItem(SteamworksRequestFavoliteItemCommand.CommandParameter parameter)
    {
        commandManager.AddCommand(new SteamworksRequestFavoliteItemCommand(commandManager, parameter));
    }

    /// <summary>
    /// The SubscribeMapApplication commands are built from the parameter alone, without the
    /// manager.
    /// </summary>
    public void RequestLoadStage(SubscribeMapApplicationRequestLoadItemCommand.CommandParameter parameter)
    {
        commandManager.AddCommand(new SubscribeMapApplicationRequestLoadItemCommand(parameter));
    }

    public void RequestLoadStageWait(SubscribeMapApplicationRequestLoadWaitCommand.CommandParameter parameter)
    {
        commandManager.AddCommand(new SubscribeMapApplicationRequestLoadWaitCommand(parameter));
    }

    public void RequestEndGameWait(SubscribeMapApplicationRequestEndGameWaitCommand.CommandParameter parameter)
    {
        commandManager.AddCommand(new SubscribeMapApplicationRequestEndGameWaitCommand(parameter));
    }

    /// <summary>
    /// Returns the enum name. A rate of 0.5 gives RANK2, because 0.4 is the highest threshold not
    /// above it. That name is the key GetStageRankMark expects, and for RANK2 it yields two stars.
    /// </summary>
    public string GetStageRank(float rate)
    {
        SteamworksParameter.StageRank no = steamworksConvertManager.GetStageRank(rate);

        return no.ToString();
    }

    public void AddSubscribeListener(Action<IWorkShopItem[], uint> callback)
    {
        commandManager.AddSubscribeListener(callback);
    }
    
    public void AddUploadListener(Action<IWorkShopItem> callback)
    {
        commandManager.AddUploadListener(callback);
    }

    /// <summary>
    /// Replaces any earlier upload error callback on the manager rather than adding another one.
    /// </summary>
    public void AddUploadErrorListener(Action callback)
    {
        commandManager.AddUploadErrorListener(callback);
    }
}
