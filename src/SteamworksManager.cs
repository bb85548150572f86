/*
 * Owns the Steam session and the workshop item list, and runs queued commands each update after
 * dispatching Steam callbacks. A listing pages through query results within a budget, requests
 * full details, keeps verified items and hands them to subscribe listeners. Downloads, uploads,
 * votes and favourites act on items in items, and each WorkShopItem created here reports back
 * through CompletedCommand, which routes success and failure by command type and restores isReady.
 * requestNum is shared between paging, install-info retries and batch uploads. StartApplication
 * must run before any request, because Clear leaves the lists null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Steamworks;

public class SteamworksManager
    : ProcessBase
    , ISteamworksCommandManager
{
    AppId_t appID;
    CSteamID steamID;
    bool isReady;

    UGCQueryHandle_t queryHandle;
    CallResult<SteamUGCQueryCompleted_t> queryResult;

    SteamworksParameter.SubscribedOrderType subscribedOrder;
    uint queryPage;
    SteamQueryFilter queryFilter;
   
    SteamworksController controller;
    List<IWorkShopItem> items;
    List<IGUICommand> commands;
    List<Action<IWorkShopItem[], uint>> subscribeListeners;
    List<Action<IWorkShopItem>> uploadListeners;
    /// <summary>
    /// Index of the item being downloaded, read when install info succeeds.
    /// </summary>
    int current;
    Action<IWorkShopItem> itemCall;

    /// <summary>
    /// Holds the page budget, the install-info retry count or the batch upload counter, depending
    /// on which operation is running.
    /// </summary>
    uint requestNum;
    bool subscribedCompleted;
    /// <summary>
    /// Sum of results returned across all pages of the current listing, including items the page
    /// filter later drops.
    /// </summary>
    uint subscribedTotal;

    /// <summary>
    /// Callback for a failed listing; each SubscribedItems call replaces it.
    /// </summary>
    Action notSubscribed;
    Action errorUploaded;

    public bool IsOnSteam { get; set; }

    public static void Log(string log)
    {
        OnScreenLog.Add(log);
    }

    public SteamworksManager(string processName)
        :base(processName)
    {
        Clear();
        InitializeSteam();
        // isReady starts true, so the manager reports ready even before StartApplication has
        // allocated anything.
        isReady = true;   
    }

    void InitializeSteam()
    {
        appID = new AppId_t(SteamworksParameter.appID);

        SteamAPI.RestartAppIfNecessary(appID);

        bool steamworksInit = SteamAPI.Init();

        // Steam counts as available only if the client is running and Init succeeded; otherwise
        // steamID keeps its default and no owner is logged.
        IsOnSteam = SteamAPI.IsSteamRunning() && steamworksInit;

        if(IsOnSteam)
        {
            steamID = SteamApps.GetAppOwner();
            // The type name is CSteamID, so Substring(1) logs "SteamID:" followed by the id.
            Log("self " + steamID.GetType().Name.Substring(1) + ":" + steamID.ToString());
        }
    }

    /// <summary>
    /// Creates the controller and the lists that Clear set to null; AddCommand and the listing and
    /// upload methods dereference these, so they fail if called before this runs.
    /// </summary>
    public SteamworksManager StartApplication()
    {
        controller = CreateController();
        commands = new List<IGUICommand>();
        items = new List<IWorkShopItem>();
        subscribeListeners = new List<Action<IWorkShopItem[], uint>>();
        uploadListeners = new List<Action<IWorkShopItem>>();
        queryResult = CallResult<SteamUGCQueryCompleted_t>.Create();
        return this;
    }

    internal void EndApplication()
    {
        Clear();
    }

    void Clear()
    {
        queryHandle = (UGCQueryHandle_t)0;
        queryResult = null;
        subscribedOrder = SteamworksParameter.SubscribedOrderType.PublicationDate;
        queryPage = 0;
        queryFilter = new SteamQueryFilter();
        controller = null;
        items = null;
        commands = null;
        subscribeListeners = null;
        uploadListeners = null;
        current = 0;
        itemCall = null;
        requestNum = 0;
        subscribedCompleted = false;
        subscribedTotal = 0;
        notSubscribed = null;
        errorUploaded = null;
    }

    protected override IEnumerator UpdateProcess()
    {
        for(;;)
        {
            // Steam delivers CallResult completions here, so query handlers run on this coroutine
            // before this frame's queued commands.
            SteamAPI.RunCallbacks();

            if(commands != null)
            {
                // The queue is snapshotted and emptied first. Commands and the handlers they
                // trigger call AddCommand while running, which would otherwise change the list
                // during the foreach; anything they queue runs on the next frame.
                IGUICommand[] copy = commands.ToArray();
                commands.Clear();
                foreach(IGUICommand command in copy)
                {
                    command.Execute();    
                }
            }
            yield return null;
        }            
    }

    protected override IEnumerator FinalizeProcess()
    {
        if(IsOnSteam)
        {
            SteamAPI.Shutdown();
        }
        isReady = true;
        yield return null;
    }

    public SteamworksController CreateController()
    {
        return new SteamworksController(this);
    }

    public void AddCommand(IGUICommand command)
    {
        commands.Add(command);
        // Only ISteamworksCommand objects mark the manager busy; other GUI commands leave IsReady
        // as it is.
        if(command as ISteamworksCommand != null)
        {
            isReady = false;
        }
    }

    void OnNotSubscribedResult(bool isClear)
    {
        if(isClear)
        {
            items.Clear();
        }
        if(notSubscribed != null)
        {
            notSubscribed();
        }
    }

    void OnNotUploadResult()
    {
        if(errorUploaded != null)
        {
            errorUploaded();
        }
    }

    void CompletedCommandFailure(SteamworksParameter.CompletedCommandType type)
    {
        // The table is rebuilt on every failure; types without an entry, such as Vote, Favolite
        // and Install, only restore isReady.
        Dictionary<SteamworksParameter.CompletedCommandType, Action> action = new Dictionary<SteamworksParameter.CompletedCommandType, Action>();

        action[SteamworksParameter.CompletedCommandType.Subscribe] = delegate(){ OnNotSubscribedResult(false); };
        action[SteamworksParameter.CompletedCommandType.Verify] = delegate(){ OnNotSubscribedResult(false); };
        // A Details failure also empties items, unlike Subscribe and Verify failures.
        action[SteamworksParameter.CompletedCommandType.Details] = delegate(){ OnNotSubscribedResult(true); };
        action[SteamworksParameter.CompletedCommandType.Create] = delegate(){ OnNotUploadResult(); };
        action[SteamworksParameter.CompletedCommandType.Update] = delegate(){ OnNotUploadResult(); };

        // A failed install-info read is retried with the count lowered by one, and the method
        // returns before isReady is set, so the manager stays busy while retrying.
        if(type == SteamworksParameter.CompletedCommandType.InstallInfo)
        {
            controller.RequestInstallInfo(new SteamworksRequestInstallInfoCommand.CommandParameter(items[current], requestNum - 1));
            return;            
        }
        if(action.ContainsKey(type))
        {
            action[type]();
        }
        isReady = true;
    }

    void CompletedCommandSuccess(SteamworksParameter.CompletedCommandType type)
    {
        // Subscribe and Create have no case here, so their success leaves isReady unchanged; a
        // full listing becomes ready only after Verify.
        switch(type)
        {
            case SteamworksParameter.CompletedCommandType.Verify:
                isReady = true;
                CallSubscribeListener();
                break;
            case SteamworksParameter.CompletedCommandType.Install:
                // A successful install starts reading install info with the largest retry budget.
                controller.RequestInstallInfo(new SteamworksRequestInstallInfoCommand.CommandParameter(items[current], SteamworksParameter.retryNum));
                break;
            case SteamworksParameter.CompletedCommandType.InstallInfo:
                // itemCall and current come from the DownloadItem call that started this download.
                itemCall(items[current]);
                isReady = true;
                break;
            case SteamworksParameter.CompletedCommandType.Update:
                foreach(Action<IWorkShopItem> listener in uploadListeners)
                {
                    // An upload always works on items[0], the single item that UploadItem placed
                    // there.
                    listener(items[0]);
                }
                isReady = true;
                break;
            case SteamworksParameter.CompletedCommandType.Vote:
                isReady = true;
                break;
            case SteamworksParameter.CompletedCommandType.Favolite:
                isReady = true;
                break;
        }
    }

    bool CompletedCommand(SteamworksParameter.CompletedCommandType type, bool bFailure)
    {
        if(bFailure)
        {
            CompletedCommandFailure(type);
        }
        else
        {
            CompletedCommandSuccess(type);    
        }
        // Returning the failure flag lets handlers write if (CompletedCommand(...)) return; once a
        // failure has been routed.
        return bFailure;
    }

    public bool IsReady()
    {
        return isReady;
    }

    public bool IsSubscribedCompleted()
    {
        return subscribedCompleted;
    }

    bool CallRequestPublishedQuery(SteamUGCQueryCompleted_t result)
    {
        // Counted before filtering, so pagination follows what Steam returned, not what was kept.
        subscribedTotal += result.m_unNumResultsReturned;

        List<IWorkShopItem> container = new List<IWorkShopItem>();

        Log("取得したUGCの数：" + result.m_unNumResultsReturned);     
        for(uint i = 0; i < result.m_unNumResultsReturned; ++i)
        {
            SteamUGCDetails_t details;

            details = new SteamUGCDetails_t();
            // this gets us the details of the item

            if(!SteamUGC.GetQueryUGCResult(result.m_handle, i, out details))
            {
                continue;
            }
            Log(details.m_eResult + "/" + details.m_nPublishedFileId);

            if(details.m_eResult != EResult.k_EResultOK)
            {
                continue;
            }

            uint itemState = SteamUGC.GetItemState(details.m_nPublishedFileId);
            // In Installed order, items whose state lacks the installed bit are dropped.
            if(subscribedOrder == SteamworksParameter.SubscribedOrderType.Installed)
            {
                if((itemState & (uint)EItemState.k_EItemStateInstalled) == 0)
                {
                    continue;
                }
            }
            // Each item receives CompletedCommand as its completion callback.
            container.Add(new WorkShopItem(appID, controller, CompletedCommand, details));
        }
        if(0 < container.Count)
        {
            items.AddRange(container);
        }
        Log("マッチしたUGCの数：" + items.Count);
       
        SteamUGC.ReleaseQueryUGCRequest(queryHandle);
        // True only when this page added at least one item; the caller treats false as a failed
        // page.
        return 0 < container.Count;
    }

    void CallSubscribeListener()
    {
        // When there are no items, listeners get null rather than an empty array, together with
        // the current page.
        IWorkShopItem[] workShopList = 0 < items.Count ? items.ToArray() : null;

        foreach(Action<IWorkShopItem[], uint> listener in subscribeListeners)
        {
            listener(workShopList, queryPage);
        }
    }

    void CallRequestPublishedQuery(SteamUGCQueryCompleted_t result, bool bIOFailure)
    {
        Log("CallRequestPublishedQuery:" + result.m_unNumResultsReturned + ":total" + result.m_unTotalMatchingResults + ":" + result.m_eResult);
        // A page fails if it returned nothing, came back not OK, or kept no item after filtering;
        // because && short-circuits, the helper runs only after the first two checks pass.
        if(CompletedCommand(SteamworksParameter.CompletedCommandType.Subscribe, false == (0 < result.m_unNumResultsReturned && result.m_eResult == EResult.k_EResultOK && CallRequestPublishedQuery(result))))
        {
            return;
        }
        // With requestNum at 50 and a first page of 50 out of 120 matches, 50 < 50 is false, so
        // fetching stops with subscribedCompleted false; a later SubscribedItems(page, ...) call
        // adds another 50 to the budget.
        if(subscribedTotal < result.m_unTotalMatchingResults && subscribedTotal < requestNum)
        {
            controller.SubscribedItems(new SteamworksRequestPublishedItemsCommand.CommandParameter(queryPage + 1));
        }
        else
        {
            subscribedCompleted = (result.m_unTotalMatchingResults <= subscribedTotal);
            // Details are requested for everything collected so far, including items from earlier
            // pages.
            controller.RequestItemsDetail();
        }
    }

    void CallRequestSmallPublishedQuery(SteamUGCQueryCompleted_t result, bool bIOFailure)
    {
        Log("CallRequestSmallPublishedQuery:" + result.m_unNumResultsReturned + ":total" + result.m_unTotalMatchingResults);
        // The small path fails only on a non-OK result and skips the details and verification
        // steps.
        if(CompletedCommand(SteamworksParameter.CompletedCommandType.Subscribe, result.m_eResult != EResult.k_EResultOK))
        {
            return;
        }
        if(!CallRequestPublishedQuery(result))
        {
            // Clears the whole list, including items kept from earlier pages.
            items.Clear();   
        }
        CallSubscribeListener();
    }

    void CallRequestDetailsQuery(SteamUGCQueryCompleted_t result, bool bIOFailure)
    {
        Log("CallRequestDetailsQuery:" + result.m_unNumResultsReturned);

        if(CompletedCommand(SteamworksParameter.CompletedCommandType.Details, (0 == result.m_unNumResultsReturned || result.m_eResult != EResult.k_EResultOK)))
        {
            return;
        }

        for(uint i = 0; i < result.m_unNumResultsReturned; ++i)
        {
            // Result index i matches items[i] because RequestItemsDetail built the id array in
            // items order.
            items[(int)i].RequestDetail(result.m_handle, i);
        }            
        SteamUGC.ReleaseQueryUGCRequest(queryHandle);

        List<IWorkShopItem> list = new List<IWorkShopItem>();
        foreach(IWorkShopItem item in items)
        {
            if(!item.verify)
            {
                continue;    
            }
            list.Add(item);
        }
        // Only items whose verify flag the detail read set are kept; if none remain, the Verify
        // step counts as a failure.
        items = list;
        CompletedCommand(SteamworksParameter.CompletedCommandType.Verify, (items.Count <= 0));
    }

    void RequestPublishedItems(uint page, Action call, bool isUpload, bool isFull)
    {
        queryPage = page;
        notSubscribed = call;
        Log("RequestPublishedItems:" + queryPage);

        // Vote order ranks by up-votes and every other order by publication date; this ranking
        // applies only to the all-items query.
        EUGCQuery eList = (subscribedOrder != SteamworksParameter.SubscribedOrderType.Vote) ? EUGCQuery.k_EUGCQuery_RankedByPublicationDate : EUGCQuery.k_EUGCQuery_RankedByVotesUp;

        if(queryFilter.UseUserUGCFilter)
        {
            // The user query lists the owner's published items, most recently updated first, and
            // only this branch applies the title filter.
            queryHandle = SteamUGC.CreateQueryUserUGCRequest(steamID.GetAccountID(), EUserUGCList.k_EUserUGCList_Published, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items_ReadyToUse, EUserUGCListSortOrder.k_EUserUGCListSortOrder_LastUpdatedDesc, appID, appID, queryPage);
            queryFilter.SetTitleNameFilter(queryHandle);
        }
        else
        {
            queryHandle = SteamUGC.CreateQueryAllUGCRequest(eList, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items_ReadyToUse, appID, appID, queryPage);
        }
        queryFilter.SetMatchTagFilter(queryHandle);

        if(isFull)
        {
            // isFull picks the handler: paging followed by detail verification, or a single page
            // sent straight to listeners.
            queryResult.Set(SteamUGC.SendQueryUGCRequest(queryHandle), CallRequestPublishedQuery);
        }
        else
        {
            queryResult.Set(SteamUGC.SendQueryUGCRequest(queryHandle), CallRequestSmallPublishedQuery);
        }
    }

    public void SubscribedItems(uint page, Action call, bool isUpload = false, bool isFull = true)
    {            
        // Each call widens the page budget by subscribedUnitNum, which is 50 items.
        requestNum += SteamworksParameter.subscribedUnitNum;
        RequestPublishedItems(page, call, isUpload, isFull);
    }

    /// <summary>
    /// Title search over the user's own published items; it resets the listing state and starts at
    /// page 1.
    /// </summary>
    public void SubscribedItems(SteamworksParameter.SubscribedOrderType order, Action call, string name, bool isFull)
    {
        subscribedOrder = order;
        items.Clear();
        queryFilter = new SteamQueryFilter();
        queryFilter.UGCName = name;
        queryFilter.UseUserUGCFilter = true;
        requestNum = 0;
        subscribedTotal = 0;
        subscribedCompleted = false;
        SubscribedItems(1, call, true, isFull);
    }

    /// <summary>
    /// Tag search over all items; the filter skips any null tag list.
    /// </summary>
    public void SubscribedItems(SteamworksParameter.SubscribedOrderType order, Action call, List<string> stageMode, List<string> stageCategory, List<string> stageType)
    {
        subscribedOrder = order;
        items.Clear();
        queryFilter = new SteamQueryFilter();
        queryFilter.AddFilterTaglist(stageMode);
        queryFilter.AddFilterTaglist(stageCategory);
        queryFilter.AddFilterTaglist(stageType);
        requestNum = 0;
        subscribedTotal = 0;
        subscribedCompleted = false;
        SubscribedItems(1, call, false, true);
    }

    public void RequestItemsDetail()
    {
        // With no items, nothing is sent and no handler runs.
        if(items.Count <= 0)
        {
            return;
        }

        Log("RequestItemsDetail");

        PublishedFileId_t[] infomations = new PublishedFileId_t[items.Count];
        for(int i = 0; i < items.Count; ++i)
        {
            infomations[i] = items[i].publishedFileID;
        }            
        queryHandle = SteamUGC.CreateQueryUGCDetailsRequest(infomations, (uint)infomations.Length);            

        // Asks Steam to include key-value tags, metadata, the long description and extra previews
        // in the results.
        SteamUGC.SetReturnKeyValueTags(queryHandle, true);
        SteamUGC.SetReturnMetadata(queryHandle, true);
        SteamUGC.SetReturnLongDescription(queryHandle, true);
        SteamUGC.SetReturnAdditionalPreviews(queryHandle, true);

        queryResult.Set(SteamUGC.SendQueryUGCRequest(queryHandle), CallRequestDetailsQuery);
    }
       
    public void UploadItem(UploadItemParameter parameter)
    {
        // Updates the item already in items[0], so a create or a listing must have placed one
        // there first.
        items[0].Update(parameter.name, parameter.description, parameter.CreateMetaData(), parameter.log);
    }

    public void UploadItem(UploadItemParameter parameter, bool isRandomCreate)
    {
        // Clears items so the new item is the only one, which the Update success path relies on.
        items.Clear();
        WorkShopItem item = new WorkShopItem(appID, controller, CompletedCommand, parameter.description, parameter.log, isRandomCreate);
        item.Create(parameter.name, parameter.CreateMetaData());
        items.Add(item);
    }

    /// <summary>
    /// Batch upload: n of 3 sets the counter and uploads once; each later call with 0 lowers the
    /// counter and uploads while it stays above 0, giving three uploads before "All End".
    /// </summary>
    public void UploadItem(UploadItemParameter parameter, uint n)
    {
        if(0 < n)
        {
            requestNum = n;
        }
        else
        {
            if(0 >= --requestNum)
            {
                Log("UploadItem All End");
                return;
            }
            Log("UploadItem Start:" + requestNum.ToString());
        }
        UploadItem(parameter, true);
    }

    public void DownloadItem(int index, Action<IWorkShopItem> call)
    {
        current = index;
        itemCall = call;
        items[index].Subscribe();
    }

    public void RequestInstallInfo(IWorkShopItem item, uint retryNum)
    {
        // Sets the retry budget that the failure path counts down.
        requestNum = retryNum;
        item.RequestInstallInfo();
    }

    public void VoteItem(IWorkShopItem item, bool bVoteUp)
    {
        item.Vote(bVoteUp); 
    }

    public void FavoliteItem(IWorkShopItem item)
    {
        item.Favolite();
    }

    public void AddSubscribeListener(Action<IWorkShopItem[], uint> callback)
    {
        subscribeListeners.Add(callback);
    }

    public void AddUploadListener(Action<IWorkShopItem> callback)
    {
        uploadListeners.Add(callback);
    }

    public void AddUploadErrorListener(Action callback)
    {
        // Single slot: a new callback replaces the previous one.
        errorUploaded = callback;
    }

    public class UploadItemParameter
    {
        public string name;
        public string author;
        public SteamworksParameter.StageMode stageMode;
        public SteamworksParameter.StageCategory stageCategory;
        public ulong stageSize;
        public string description;
        public string log;

        public UploadItemParameter(string name, string author, SteamworksParameter.StageMode stageMode, SteamworksParameter.StageCategory stageCategory, ulong size, string description, string log)
        {
            this.name = name;
            this.author = author;
            this.stageMode = stageMode;
            this.stageCategory = stageCategory;
            this.stageSize = size;
            this.description = description;
            this.log = log;
        }

        /// <summary>
        /// stageType is derived from stageSize through the threshold table; a size of 8 gives
        /// Medium.
        /// </summary>
        public WorkShopMetaData CreateMetaData()
        {
            SteamworksConvertManager converter = new SteamworksConvertManager();
            return new WorkShopMetaData()
            {
                title = name,
                author = author,
                stageMode = stageMode,
                stageCategory = stageCategory,
                stageSize = stageSize,
                stageType = converter.GetStageType(stageSize),
                description = description,
            };
        }
    }
}
