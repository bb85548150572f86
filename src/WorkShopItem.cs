/*
 * Represents one Steam Workshop item and drives it through SteamUGC calls whose answers arrive in
 * CallResult handlers. To create an item, Create is called; CallCreate then stores the new file ID
 * and calls Update. Update submits the content, tags, JSON metadata and a captured preview, after
 * which CallUpdate may start another random upload. Each handler reports to completedCall with a
 * failure flag, and a true return skips any follow-up step. Item data lives in the detail struct
 * and the metadata object that the properties read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Steamworks;
using System.IO;

public class WorkShopItem : IWorkShopItem
{
    
    private AppId_t appID;
    private SteamUGCDetails_t detail;

    private string updateLog;

    /// <summary>
    /// Receives the operation kind and true when the Steam result is not OK; returning true makes
    /// CallCreate and CallUpdate stop there.
    /// </summary>
    private Func<SteamworksParameter.CompletedCommandType, bool, bool> completedCall;

    private string folder;

    /// <summary>
    /// Only the constructors that need them create createResult and subscribeResult, so Create
    /// needs the creation constructor and Subscribe needs the detail constructor.
    /// </summary>
    CallResult<CreateItemResult_t> createResult;
    CallResult<SubmitItemUpdateResult_t> updateResult;
    CallResult<RemoteStorageSubscribePublishedFileResult_t> subscribeResult;
    CallResult<SetUserItemVoteResult_t> voteResult;
    CallResult<UserFavoriteItemsListChanged_t> favoliteResult;

    private SteamworksController controller;

    /// <summary>
    /// When true, each successful update starts a new random upload, chaining uploads until
    /// completedCall returns true.
    /// </summary>
    private bool isRandomCreate;

    

    public PublishedFileId_t publishedFileID
    {
        get 
        {
            return detail.m_nPublishedFileId;
        }
        set 
        {
            detail.m_nPublishedFileId = value;
        }
    }

    public string title
    {
        get
        {
            return detail.m_rgchTitle;
        }
        set
        {
            detail.m_rgchTitle = value;
        }
    }

    /// <summary>
    /// Set by Create, Update(name, ...) or RequestDetail. author and the stage properties read it
    /// without a null check, so one of those must run first.
    /// </summary>
    WorkShopMetaData workShpMetaData;

    public string author
    {
        get
        {
            return workShpMetaData.author;
        }
    }
    public string stageMode
    {
        get
        {
            return workShpMetaData.stageMode.ToString();
        }
    }
    public string stageCategory
    {
        get
        {
            return workShpMetaData.stageCategory.ToString();
        }
    }
    public string stageSize
    {
        get
        {
            return workShpMetaData.stageType.ToString();
        }
    }
    
    public uint votesUpNumber
    {
        get { return detail.m_unVotesUp; }
    }
    public uint votesDownNumber
    {
        get { return detail.m_unVotesDown; }
    }
    public uint votesNumber
    {
        get { return votesUpNumber + votesDownNumber; }
    }
    public float stageRankRate
    {
        // Share of up votes among all votes. For example, 3 up and 1 down gives 0.75; with no
        // votes it returns 0 instead of dividing by zero.
        get { return votesNumber > 0 ? ((float)votesUpNumber / votesNumber) : 0; }
    }
    public string stageRank
    {
        get { return controller.GetStageRank(stageRankRate); }
    }

    public string stageRankMark
    {
        // When the controller gives no rank, null is returned and no mark lookup happens.
        get { return stageRank == null ? null : controller.GetStageRankMark(stageRank); }
    }

    public string description
    {
        get
        {
            return detail.m_rgchDescription;
        }
        set
        {
            detail.m_rgchDescription = value;
        }
    }

    /// <summary>
    /// Searches folderName for files ending with the item tail, takes the first match, keeps the
    /// text after its last '/' and cuts the tail. For example, Level plus the tail gives Level.
    /// Returns null when nothing matches.
    /// </summary>
    public string fileName
    {
        get
        {
            string[] files = Directory.GetFiles(folderName, "*" + SteamworksParameter.itemFileTail);
            if(files == null || files.Length<=0)
            {
                return null;
            }
            // Splits on '/' only.
            string[] filesSplit = files[0].Split(new char[]{'/'});
            string lastName = filesSplit[filesSplit.Length - 1];
            return lastName.EndsWith(SteamworksParameter.itemFileTail)
                ? lastName.Substring(0, lastName.Length - SteamworksParameter.itemFileTail.Length)
                : lastName;
        }
    }

    public string folderName
    {
        get { return folder; }
        set { folder = value; }
    }

    

    

    

    private bool verifyStage
    {
        get
        {
            return true;
        }
    }

    public bool verify
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Sets up the vote, favorite and update handlers that every item uses.
    /// </summary>
    public WorkShopItem(AppId_t appID, SteamworksController controller, Func<SteamworksParameter.CompletedCommandType,bool,bool> call)
    {
        this.appID = appID;
        this.controller = controller;
        this.completedCall = call;

        voteResult = CallResult<SetUserItemVoteResult_t>.Create(CallVote);
        favoliteResult = CallResult<UserFavoriteItemsListChanged_t>.Create(CallFavolite);
        updateResult = CallResult<SubmitItemUpdateResult_t>.Create(CallUpdate);
    }

    /// <summary>
    /// For new items: starts from an empty detail and adds the create handler; log becomes the
    /// change note sent with each update.
    /// </summary>
    public WorkShopItem(AppId_t appID, SteamworksController controller, Func<SteamworksParameter.CompletedCommandType, bool, bool> call, string description, string log, bool isRandomCreate)
        : this(appID, controller, call)
    {
        this.detail = new SteamUGCDetails_t();
        this.updateLog = log;
        createResult = CallResult<CreateItemResult_t>.Create(CallCreate);
        this.description = description;
        this.isRandomCreate = isRandomCreate;
    }

    /// <summary>
    /// For items read from a query: keeps the given detail and adds the subscribe handler.
    /// </summary>
    public WorkShopItem(AppId_t appID, SteamworksController controller, Func<SteamworksParameter.CompletedCommandType, bool, bool> call, SteamUGCDetails_t detail)
        : this(appID, controller, call)
    {
        this.detail = detail;
        subscribeResult = CallResult<RemoteStorageSubscribePublishedFileResult_t>.Create(CallSubscribe);
    }

    

    void CallSubscribe(RemoteStorageSubscribePublishedFileResult_t result, bool bIOFailure)
    {
        SteamworksManager.Log("subscribe success:" + result.m_eResult.ToString());

        if (completedCall( SteamworksParameter.CompletedCommandType.Install, 
            result.m_eResult != EResult.k_EResultOK))
        {
            return;
        }
    }

    /// <summary>
    /// Second step of creating. The file ID is stored and the content submitted only when
    /// completedCall returns false, since Update needs that ID.
    /// </summary>
    void CallCreate(CreateItemResult_t result, bool bIOFailure)
    {
        SteamworksManager.Log("create success");
        if (completedCall(
            SteamworksParameter.CompletedCommandType.Create, 
            result.m_eResult != EResult.k_EResultOK))
        {
            return;
        }
        this.publishedFileID = result.m_nPublishedFileId;
        SteamworksManager.Log("CallCreate:" + publishedFileID.ToString());
        Update();
    }

    void CallUpdate(SubmitItemUpdateResult_t result, bool bIOFailure)
    {
       

        SteamworksManager.Log("update success:" + result.m_eResult);

        if (completedCall(SteamworksParameter.CompletedCommandType.Update,
        result.m_eResult != EResult.k_EResultOK))
        {
            return;
        }

        if (isRandomCreate)
        {
            // Builds a fresh random parameter with the log "log" and sends it through the
            // controller, starting the next upload.
            controller.UploadItem(new SteamworksRequestUploadItemCommand.CommandParameter("log"));
        }
    }

    void CallVote(SetUserItemVoteResult_t result, bool bIOFailure)
    {
        SteamworksManager.Log("vote success");
        completedCall(SteamworksParameter.CompletedCommandType.Vote,
            result.m_eResult != EResult.k_EResultOK);
    }

    void CallFavolite(UserFavoriteItemsListChanged_t result, bool bIOFailure)
    {
        SteamworksManager.Log("favolite success");
        completedCall(SteamworksParameter.CompletedCommandType.Favolite,
            result.m_eResult != EResult.k_EResultOK);
    }

    /// <summary>
    /// First step of creating. Sets the title, derives the folder from the upload folder plus the
    /// name, and clones meta so later changes to it do not reach this item.
    /// </summary>
    public void Create(string name, WorkShopMetaData meta)
    {
        title = name;
        folderName = SteamworksParameter.uploadfolder + "/"+ name;
        workShpMetaData = meta.Clone();

        
        createResult.Set(
            SteamUGC.CreateItem(appID, EWorkshopFileType.k_EWorkshopFileTypeFirst)
            );
    }

    /// <summary>
    /// Fills one update handle and submits it, with the answer arriving in CallUpdate. It sets
    /// visibility to public, the title, the description if not null, content from folderName, tags
    /// in the order category, mode, size, a title key-value tag, JSON metadata and a preview image.
    /// </summary>
    public void Update()
    {
        SteamworksManager.Log("Update:" + publishedFileID.ToString());

        
        UGCUpdateHandle_t updateHandle = SteamUGC.StartItemUpdate(appID, publishedFileID);

        SteamUGC.SetItemVisibility(updateHandle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic);

        
        SteamUGC.SetItemTitle(updateHandle, title);

        if (description != null)
        {
            SteamUGC.SetItemDescription(updateHandle, description);
        }

        SteamUGC.SetItemContent(updateHandle, folderName);

        
        List<string> tags = new List<string>();
        tags.Add(stageCategory);
        tags.Add(stageMode);
        tags.Add(stageSize);

        SteamUGC.SetItemTags(updateHandle, tags);

        SteamUGC.AddItemKeyValueTag(updateHandle, SteamQueryFilter.TitleValueKey, title);

        


        WorkShopMetaData meta = CreateMetaData();

        string metaString = meta.ToJson();

        SteamworksManager.Log("metaString:" + metaString);

        SteamUGC.SetItemMetadata(updateHandle, metaString);

        // SetItemPreview takes a path, so the capture is written to a fixed file that each update
        // overwrites.
        string saveSnap = Application.persistentDataPath + "/SavedScreen.jpeg";
        File.WriteAllBytes(saveSnap, GameSystem.CaptureManager.SelectCaptureImage());

        SteamUGC.SetItemPreview(updateHandle, saveSnap);

        updateResult.Set(SteamUGC.SubmitItemUpdate(updateHandle, updateLog));
    }

    /// <summary>
    /// Re-submits an existing item under the same publishedFileID after replacing the title,
    /// description, folder, metadata and change note.
    /// </summary>
    public void Update(string name, string description, WorkShopMetaData meta, string log)
    {

        SteamworksManager.Log("Update:" + name);

        updateLog = log;
        title = name;
        this.description = description;
        folderName = SteamworksParameter.uploadfolder + "/" + name;
        workShpMetaData = meta.Clone();

        Update();
    }



    public void Subscribe()
    {
        SteamworksManager.Log("Subscribe:" + publishedFileID.ToString());

        subscribeResult.Set(SteamUGC.SubscribeItem(publishedFileID));
    }

    /// <summary>
    /// Reads one result of a finished query into detail, then parses its JSON metadata. If the
    /// result cannot be read, it returns before touching the metadata.
    /// </summary>
    public void RequestDetail(UGCQueryHandle_t handle, uint index)
    {
        if (!SteamUGC.GetQueryUGCResult(handle, index, out detail))
        {
            return;
        }

        SteamworksManager.Log("RequestDetail:" + index.ToString());

        SteamworksManager.Log("publishedFileId:" + detail.m_nPublishedFileId);
        SteamworksManager.Log("owner:" + detail.m_ulSteamIDOwner);
        SteamworksManager.Log("flScore:" + detail.m_flScore);


        string metaString = string.Empty;

        SteamUGC.GetQueryUGCMetadata(handle, index, out metaString, SteamworksParameter.metaDataSize);

        SteamworksManager.Log("metaString:" + metaString);
        
        workShpMetaData = JsonUtility.FromJson<WorkShopMetaData>(metaString);
    }

    /// <summary>
    /// GetItemInstallInfo writes the install path straight into folder, so folderName and fileName
    /// follow it; a false result is reported as failure.
    /// </summary>
    public void RequestInstallInfo()
    {
        ulong punUnSizeOnDisk;
        uint punTimeStamp;

        bool res = SteamUGC.GetItemInstallInfo(publishedFileID, out punUnSizeOnDisk, out folder,
            SteamworksParameter.folderLength, out punTimeStamp);
        if (completedCall( SteamworksParameter.CompletedCommandType.InstallInfo, !res))
        {
            return;
        }
        SteamworksManager.Log("install:" + folderName);
    }

    public void Vote(bool bVoteUp)
    {
        SteamworksManager.Log("Vote:" + publishedFileID.ToString());

        voteResult.Set(SteamUGC.SetUserItemVote(publishedFileID, bVoteUp));
    }

    public void Favolite()
    {
        SteamworksManager.Log("Favolite:" + publishedFileID.ToString());
        // Unlike Vote, favoriting passes appID as well as the file ID.
        favoliteResult.Set(SteamUGC.AddItemToFavorites(appID, publishedFileID));
    }

    /// <summary>
    /// Builds the metadata to upload: author comes from the stored metadata, title and description
    /// from detail. CopyStr turns null into an empty string, and the stage enums and size are
    /// copied as is.
    /// </summary>
    private WorkShopMetaData CreateMetaData()
    {
        return
            new WorkShopMetaData
            {
                //value
                author = WorkShopMetaData.CopyStr(author),
                title = WorkShopMetaData.CopyStr(title),
                description = WorkShopMetaData.CopyStr(description),

                //enum
                stageCategory = this.workShpMetaData.stageCategory,
                stageType = this.workShpMetaData.stageType,
                stageMode = this.workShpMetaData.stageMode,
                stageSize = this.workShpMetaData.stageSize
            };
    }

}

/// <summary>
/// Serializable so JsonUtility can write and read its public fields; the same JSON is stored as
/// Workshop metadata and parsed back in RequestDetail.
/// </summary>
[System.Serializable]
public class WorkShopMetaData
{
    //value
    public string title;
    public string author;
    public string description;

    //enum
    public SteamworksParameter.StageCategory stageCategory;
    public SteamworksParameter.StageMode stageMode;
    public SteamworksParameter.StageType stageType;
    public ulong stageSize;

    public WorkShopMetaData()
    {
        title = string.Empty;
        author = string.Empty;
        description = string.Empty;
    }

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// Returns a separate object whose strings pass through CopyStr, so null becomes empty, while
    /// value fields are copied directly.
    /// </summary>
    internal WorkShopMetaData Clone()
    {
        return new WorkShopMetaData {
            title = CopyStr(title),
            author= CopyStr(author),
            description = CopyStr(description),
            stageCategory = this.stageCategory,
            stageMode= this.stageMode,
            stageType = this.stageType,
            stageSize = this.stageSize
        };
    }

    /// <summary>
    /// Null or empty gives string.Empty; otherwise string.Copy returns a new string with the same
    /// characters.
    /// </summary>
    public static string CopyStr(string str)
    {
        return string.IsNullOrEmpty(str) ? string.Empty : string.Copy(str);
    }
}
