// Stand-in for the Steamworks.NET API: the handle, result and enum types the game names.
namespace Steamworks
{
	public struct AppId_t { public uint m_AppId; public AppId_t(uint v) { m_AppId = v; } }
	public struct AccountID_t { public uint m_AccountID; public AccountID_t(uint v) { m_AccountID = v; } }
	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong v) { m_SteamID = v; }
		public AccountID_t GetAccountID() { return new AccountID_t((uint)m_SteamID); }
		public override string ToString() { return m_SteamID.ToString(); }
	}
	public struct PublishedFileId_t
	{
		public ulong m_PublishedFileId;
		public PublishedFileId_t(ulong v) { m_PublishedFileId = v; }
		public override string ToString() { return m_PublishedFileId.ToString(); }
	}
	public struct SteamAPICall_t { public ulong m_SteamAPICall; public SteamAPICall_t(ulong v) { m_SteamAPICall = v; } }
	public struct UGCUpdateHandle_t { public ulong m_UGCUpdateHandle; public UGCUpdateHandle_t(ulong v) { m_UGCUpdateHandle = v; } }
	public struct UGCQueryHandle_t
	{
		public ulong m_UGCQueryHandle;
		public UGCQueryHandle_t(ulong v) { m_UGCQueryHandle = v; }
		public static explicit operator UGCQueryHandle_t(ulong v) { return new UGCQueryHandle_t(v); }
	}

	public struct SteamUGCQueryCompleted_t
	{
		public UGCQueryHandle_t m_handle;
		public EResult m_eResult;
		public uint m_unNumResultsReturned;
		public uint m_unTotalMatchingResults;
	}
	public struct CreateItemResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
	public struct SubmitItemUpdateResult_t { public EResult m_eResult; }
	public struct RemoteStorageSubscribePublishedFileResult_t { public EResult m_eResult; }
	public struct SetUserItemVoteResult_t { public EResult m_eResult; }
	public struct UserFavoriteItemsListChanged_t { public EResult m_eResult; }

	public struct SteamUGCDetails_t
	{
		public PublishedFileId_t m_nPublishedFileId;
		public EResult m_eResult;
		public string m_rgchTitle;
		public string m_rgchDescription;
		public ulong m_ulSteamIDOwner;
		public uint m_unVotesUp;
		public uint m_unVotesDown;
		public float m_flScore;
	}

	/// <summary>
	/// Only three results exist here, with the same numbers Steam uses. The real enum has many more
	/// values.
	/// </summary>
	public enum EResult { k_EResultOK = 1, k_EResultFail = 2, k_EResultFileNotFound = 9 }
	public enum EItemState { k_EItemStateSubscribed = 1, k_EItemStateInstalled = 4 }
	public enum EWorkshopFileType { k_EWorkshopFileTypeFirst = 0 }
	public enum ERemoteStoragePublishedFileVisibility { k_ERemoteStoragePublishedFileVisibilityPublic = 0, k_ERemoteStoragePublishedFileVisibilityPrivate = 2 }
	public enum EUGCMatchingUGCType { k_EUGCMatchingUGCType_Items_ReadyToUse = 2 }
	public enum EUGCQuery { k_EUGCQuery_RankedByPublicationDate = 1, k_EUGCQuery_RankedByVotesUp = 10 }
	public enum EUserUGCList { k_EUserUGCList_Published = 0 }
	public enum EUserUGCListSortOrder { k_EUserUGCListSortOrder_LastUpdatedDesc = 3 }
}
