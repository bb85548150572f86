// Stand-in for the Steamworks.NET API: SteamUGC, with the Workshop kept in a local folder
// ($STEAM_WORKSHOP_DIR, else $GAME_DATA_DIR/Workshop, else ./Workshop): <id>/item.json, <id>/content/,
// <id>/preview.*, and user.json for the local player's subscriptions, votes and favourites.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Steamworks
{
	public static class SteamUGC
	{
		class Item
		{
			public ulong id, owner;
			public string title = "", description = "", metadata = "", preview;
			public List<string> tags = new List<string>();
			public Dictionary<string, string> kv = new Dictionary<string, string>();
			public ERemoteStoragePublishedFileVisibility visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
			public long created, updated;
			public uint up, down;
		}
		class User
		{
			public List<ulong> subscribed = new List<ulong>(), favorites = new List<ulong>();
			public Dictionary<ulong, bool> votes = new Dictionary<ulong, bool>();
		}
		class Update
		{
			public ulong id;
			public string title, description, metadata, content, preview;
			public List<string> tags;
			public Dictionary<string, string> kv = new Dictionary<string, string>();
			public ERemoteStoragePublishedFileVisibility? visibility;
		}
		class Query
		{
			public uint? account;
			public EUGCQuery order;
			public uint page;
			public PublishedFileId_t[] ids;
			public List<string> tags = new List<string>();
			public bool any;
			public Dictionary<string, string> kv = new Dictionary<string, string>();
			public Item[] found;
		}

		const int PerPage = 50;
		static ulong lastHandle;
		static Dictionary<ulong, Update> updates = new Dictionary<ulong, Update>();
		static Dictionary<ulong, Query> queries = new Dictionary<ulong, Query>();
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		static string Env(string name) { string v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }
		static string Root
		{
			get
			{
				string d = Path.GetFullPath(Env("STEAM_WORKSHOP_DIR") ?? Path.Combine(Env("GAME_DATA_DIR") ?? ".", "Workshop"));
				Directory.CreateDirectory(d);
				return d;
			}
		}
		static string ItemDir(ulong id) { return Path.Combine(Root, id.ToString()); }
		static T Read<T>(string path) where T : class { return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), json) : null; }
		static void Write(string path, object o) { File.WriteAllText(path, JsonSerializer.Serialize(o, o.GetType(), json)); }
		static Item Load(ulong id) { return Read<Item>(Path.Combine(ItemDir(id), "item.json")); }
		static void Save(Item it) { Directory.CreateDirectory(ItemDir(it.id)); Write(Path.Combine(ItemDir(it.id), "item.json"), it); }
		static IEnumerable<Item> All() { return Directory.GetDirectories(Root).Select(d => Read<Item>(Path.Combine(d, "item.json"))).Where(i => i != null).ToList(); }
		static User LoadUser() { return Read<User>(Path.Combine(Root, "user.json")) ?? new User(); }
		static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		static void CopyFolder(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach(string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach(string d in Directory.GetDirectories(from)) CopyFolder(d, Path.Combine(to, Path.GetFileName(d)));
		}
		static bool With<T>(Dictionary<ulong, T> d, ulong handle, Action<T> a)
		{
			T v;
			if(!d.TryGetValue(handle, out v)) return false;
			a(v);
			return true;
		}
		// Loads the item and the player's state, changes them and saves both.
		static EResult Keep(PublishedFileId_t id, Action<User, Item, ulong> a)
		{
			Item it = Load(id.m_PublishedFileId);
			if(it == null) return EResult.k_EResultFileNotFound;
			User u = LoadUser();
			a(u, it, it.id);
			Save(it);
			Write(Path.Combine(Root, "user.json"), u);
			return EResult.k_EResultOK;
		}

		/// <summary>
		/// This stub ignores the app and file type and numbers each item one above the highest id
		/// on disk, so the first item is 1. Steam assigns published file ids itself.
		/// </summary>
		public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
		{
			long now = Now();
			Item it = new Item { id = All().Select(i => i.id).DefaultIfEmpty().Max() + 1, owner = SteamApps.GetAppOwner().m_SteamID, created = now, updated = now };
			Save(it);
			return SteamAPI.Post(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = new PublishedFileId_t(it.id) });
		}

		public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
		{
			updates[++lastHandle] = new Update { id = nPublishedFileID.m_PublishedFileId };
			return new UGCUpdateHandle_t(lastHandle);
		}
		public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) { return With(updates, handle.m_UGCUpdateHandle, u => u.title = pchTitle); }
		public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) { return With(updates, handle.m_UGCUpdateHandle, u => u.description = pchDescription); }
		public static bool SetItemMetadata(UGCUpdateHandle_t handle, string pchMetaData) { return With(updates, handle.m_UGCUpdateHandle, u => u.metadata = pchMetaData); }
		public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) { return With(updates, handle.m_UGCUpdateHandle, u => u.visibility = eVisibility); }
		public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) { return With(updates, updateHandle.m_UGCUpdateHandle, u => u.tags = pTags.ToList()); }
		public static bool AddItemKeyValueTag(UGCUpdateHandle_t handle, string pchKey, string pchValue) { return With(updates, handle.m_UGCUpdateHandle, u => u.kv[pchKey] = pchValue); }
		public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) { return With(updates, handle.m_UGCUpdateHandle, u => u.content = pszContentFolder); }
		public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) { return With(updates, handle.m_UGCUpdateHandle, u => u.preview = pszPreviewFile); }

		// Copies the content folder and preview in and writes the item's JSON; nothing is kept when
		// the item, the folder or the preview file is missing.
		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
		{
			// The change note is ignored here, while Steam records it with the item's update.
			Update u;
			updates.TryGetValue(handle.m_UGCUpdateHandle, out u);
			updates.Remove(handle.m_UGCUpdateHandle);
			Item it = u == null ? null : Load(u.id);
			EResult r = EResult.k_EResultFileNotFound;
			if(it != null && (u.content == null || Directory.Exists(u.content)) && (u.preview == null || File.Exists(u.preview)))
			{
				string dir = ItemDir(it.id);
				if(u.content != null)
				{
					if(Directory.Exists(Path.Combine(dir, "content"))) Directory.Delete(Path.Combine(dir, "content"), true);
					CopyFolder(u.content, Path.Combine(dir, "content"));
				}
				if(u.preview != null)
				{
					if(it.preview != null) File.Delete(Path.Combine(dir, it.preview));
					it.preview = "preview" + Path.GetExtension(u.preview);
					File.Copy(u.preview, Path.Combine(dir, it.preview), true);
				}
				it.title = u.title ?? it.title;
				it.description = u.description ?? it.description;
				it.metadata = u.metadata ?? it.metadata;
				it.tags = u.tags ?? it.tags;
				foreach(var p in u.kv) it.kv[p.Key] = p.Value;
				it.visibility = u.visibility ?? it.visibility;
				it.updated = Now();
				Save(it);
				r = EResult.k_EResultOK;
			}
			return SteamAPI.Post(new SubmitItemUpdateResult_t { m_eResult = r });
		}

		static UGCQueryHandle_t NewQuery(Query q)
		{
			queries[++lastHandle] = q;
			return new UGCQueryHandle_t(lastHandle);
		}
		// Public items only; ranked newest first, or by up votes.
		public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
		{
			// The matching type and app ids are ignored. Only RankedByVotesUp changes the order,
			// and every other query type sorts by creation time, whereas Steam honours each of
			// these settings.
			return NewQuery(new Query { order = eQueryType, page = unPage });
		}
		// The account's own items, public or not, last updated first.
		public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType, EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
		{
			// The list type and sort order are ignored, so this stub always lists the items the
			// account owns. Steam can also list subscribed, favourited or voted items.
			return NewQuery(new Query { account = unAccountID.m_AccountID, page = unPage });
		}
		public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs)
		{
			return NewQuery(new Query { ids = pvecPublishedFileID.Take((int)unNumPublishedFileIDs).ToArray() });
		}
		public static bool SetMatchAnyTag(UGCQueryHandle_t handle, bool bMatchAnyTag) { return With(queries, handle.m_UGCQueryHandle, q => q.any = bMatchAnyTag); }
		public static bool AddRequiredTag(UGCQueryHandle_t handle, string pTagName) { return With(queries, handle.m_UGCQueryHandle, q => q.tags.Add(pTagName)); }
		public static bool AddRequiredKeyValueTag(UGCQueryHandle_t handle, string pKey, string pValue) { return With(queries, handle.m_UGCQueryHandle, q => q.kv[pKey] = pValue); }
		// Everything is always returned.
		public static bool SetReturnKeyValueTags(UGCQueryHandle_t handle, bool bReturnKeyValueTags) { return queries.ContainsKey(handle.m_UGCQueryHandle); }
		public static bool SetReturnMetadata(UGCQueryHandle_t handle, bool bReturnMetadata) { return queries.ContainsKey(handle.m_UGCQueryHandle); }
		public static bool SetReturnLongDescription(UGCQueryHandle_t handle, bool bReturnLongDescription) { return queries.ContainsKey(handle.m_UGCQueryHandle); }
		public static bool SetReturnAdditionalPreviews(UGCQueryHandle_t handle, bool bReturnAdditionalPreviews) { return queries.ContainsKey(handle.m_UGCQueryHandle); }

		public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
		{
			Query q;
			if(!queries.TryGetValue(handle.m_UGCQueryHandle, out q)) return SteamAPI.Post(new SteamUGCQueryCompleted_t { m_handle = handle, m_eResult = EResult.k_EResultFail });
			uint total;
			if(q.ids != null)
			{
				q.found = q.ids.Select(i => Load(i.m_PublishedFileId)).ToArray();
				total = (uint)q.found.Length;
			}
			else
			{
				List<Item> list = All()
					.Where(i => q.account == null ? i.visibility == ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic : (uint)i.owner == q.account)
					.Where(i => q.tags.Count == 0 || (q.any ? q.tags.Any(i.tags.Contains) : q.tags.All(i.tags.Contains)))
					.Where(i => q.kv.All(p => i.kv.ContainsKey(p.Key) && i.kv[p.Key] == p.Value))
					.OrderByDescending(i => q.account != null ? i.updated : q.order == EUGCQuery.k_EUGCQuery_RankedByVotesUp ? i.up : i.created)
					.ThenByDescending(i => i.id).ToList();
				total = (uint)list.Count;
				q.found = list.Skip((int)(Math.Max(q.page, 1) - 1) * PerPage).Take(PerPage).ToArray();
			}
			return SteamAPI.Post(new SteamUGCQueryCompleted_t { m_handle = handle, m_eResult = EResult.k_EResultOK, m_unNumResultsReturned = (uint)q.found.Length, m_unTotalMatchingResults = total });
		}

		static Item Found(UGCQueryHandle_t handle, uint index)
		{
			Query q;
			return queries.TryGetValue(handle.m_UGCQueryHandle, out q) && q.found != null && index < q.found.Length ? q.found[index] : null;
		}
		public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
		{
			pDetails = new SteamUGCDetails_t();
			Query q;
			if(!queries.TryGetValue(handle.m_UGCQueryHandle, out q) || q.found == null || index >= q.found.Length) return false;
			Item i = q.found[index];
			if(i == null)
			{
				pDetails.m_nPublishedFileId = q.ids[index];
				pDetails.m_eResult = EResult.k_EResultFileNotFound;
				return true;
			}
			// Only these fields are filled, while the Steamworks.NET struct also reports tags,
			// file type, times and sizes.
			pDetails = new SteamUGCDetails_t
			{
				m_nPublishedFileId = new PublishedFileId_t(i.id), m_eResult = EResult.k_EResultOK, m_rgchTitle = i.title, m_rgchDescription = i.description,
				m_ulSteamIDOwner = i.owner, m_unVotesUp = i.up, m_unVotesDown = i.down, m_flScore = i.up + i.down > 0 ? (float)i.up / (i.up + i.down) : 0
			};
			return true;
		}
		public static bool GetQueryUGCMetadata(UGCQueryHandle_t handle, uint index, out string pchMetadata, uint cchMetadatasize)
		{
			Item i = Found(handle, index);
			pchMetadata = i == null ? null : i.metadata.Length < cchMetadatasize ? i.metadata : i.metadata.Substring(0, (int)cchMetadatasize - 1);
			return i != null;
		}
		public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle) { return queries.Remove(handle.m_UGCQueryHandle); }

		// Subscribing installs at once: the item's content folder is its install folder.
		public static uint GetItemState(PublishedFileId_t nPublishedFileID)
		{
			if(!LoadUser().subscribed.Contains(nPublishedFileID.m_PublishedFileId)) return 0;
			// Only the Subscribed and Installed bits are ever set here. Steam's NeedsUpdate,
			// Downloading and DownloadPending bits never appear.
			return (uint)EItemState.k_EItemStateSubscribed | (Directory.Exists(Path.Combine(ItemDir(nPublishedFileID.m_PublishedFileId), "content")) ? (uint)EItemState.k_EItemStateInstalled : 0);
		}
		public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
		{
			punSizeOnDisk = 0;
			pchFolder = null;
			punTimeStamp = 0;
			if((GetItemState(nPublishedFileID) & (uint)EItemState.k_EItemStateInstalled) == 0) return false;
			// The path is not cut to cchFolderSize, unlike the Steam call, which fills a buffer of
			// that size.
			pchFolder = Path.Combine(ItemDir(nPublishedFileID.m_PublishedFileId), "content");
			punSizeOnDisk = (ulong)new DirectoryInfo(pchFolder).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
			punTimeStamp = (uint)Load(nPublishedFileID.m_PublishedFileId).updated;
			return true;
		}
		public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID)
		{
			EResult r = Keep(nPublishedFileID, (u, it, id) => { if(!u.subscribed.Contains(id)) u.subscribed.Add(id); });
			return SteamAPI.Post(new RemoteStorageSubscribePublishedFileResult_t { m_eResult = r });
		}
		// One vote per player: a changed vote moves from one count to the other.
		public static SteamAPICall_t SetUserItemVote(PublishedFileId_t nPublishedFileID, bool bVoteUp)
		{
			EResult r = Keep(nPublishedFileID, (u, it, id) =>
			{
				bool old;
				if(u.votes.TryGetValue(id, out old)) { if(old) it.up--; else it.down--; }
				if(bVoteUp) it.up++; else it.down++;
				u.votes[id] = bVoteUp;
			});
			return SteamAPI.Post(new SetUserItemVoteResult_t { m_eResult = r });
		}
		public static SteamAPICall_t AddItemToFavorites(AppId_t nAppId, PublishedFileId_t nPublishedFileID)
		{
			EResult r = Keep(nPublishedFileID, (u, it, id) => { if(!u.favorites.Contains(id)) u.favorites.Add(id); });
			return SteamAPI.Post(new UserFavoriteItemsListChanged_t { m_eResult = r });
		}
	}
}
