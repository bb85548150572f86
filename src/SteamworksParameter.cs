/*
 * Holds shared Steam workshop settings as static fields, along with the small wrapper classes and
 * enums the other classes use. Enum order matters: SteamworksConvertManager fills its threshold
 * tables by StageType and StageRank ordinal, so values must stay in order with Max last.
 */
using UnityEngine;

using Steamworks;

public static class SteamworksParameter
{
    public static uint appID             = 0;
    public static uint folderLength      = 2048;
    public static uint keySize           = 1024;
    public static uint metaDataSize      = 2048;
    /// <summary>
    /// Starting retry budget for reading install info after a download; each failed read lowers it
    /// by one.
    /// </summary>
    public static uint retryNum          = uint.MaxValue;
    /// <summary>
    /// Added to the manager's page budget on each SubscribedItems call.
    /// </summary>
    public static uint subscribedUnitNum = 50;

    public static string typesEnd        = "_t";
    public static string metaDataSeparator = ",";

    /// <summary>
    /// Static initializers run once, when the class is first used, so later changes to these
    /// sources are not reflected here.
    /// </summary>
    public static string sourcefolder   = StageBuilder.stageUserFolderPath;
    public static string uploadfolder   = Application.streamingAssetsPath + "/upload";

    public static string steamURL       = "steam://url/CommunityFilePage/";

    public static string itemFileTail   = ".level";

    public class ItemOwnerID
    {
        public ulong m_SteamID;

        public ItemOwnerID(ulong id)
        {
            m_SteamID = id;
        }
        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    public class ItemName
    {
        public string item;

        public ItemName(string n = "")
        {
            item = n;
        }
        
        public override string ToString()
        {
            return item;
        }
    }

    public class AuthorName
    {
        public string author;

        public AuthorName(string n = "")
        {
            author = n;
        }
        
        public override string ToString()
        {
            return author;
        }
    }

    public class StageSize
    {
        public ulong stageSize;

        public StageSize(ulong n)
        {
            stageSize = n;
        }
        
        /// <summary>
        /// Explicit, so a StageSize must be deliberately cast to ulong; the cast reads stageSize
        /// and throws NullReferenceException on null.
        /// </summary>
        public static explicit operator ulong(StageSize that)
        {
            return that.stageSize;
        }        

        public override string ToString()
        {
            return stageSize.ToString();
        }
    }

    /// <summary>
    /// Keys for CompletedCommand routing; Vote, Favolite and Install have no failure action beyond
    /// restoring readiness.
    /// </summary>
    public enum CompletedCommandType
    {
        Subscribe,
        Details,
        Verify,
        Install,
        InstallInfo,
        Vote,
        Favolite,
        Create,
        Update,
        Max,
    }

    public enum StageCategory
    {
        Puzzle,
        Adventure,
        Battle,
        Max
    }

    public enum StageMode
    {
        Easy,
        Normal,
        Hard,
        Max
    }

    public enum StageRank
    {
        RANK0,
        RANK1,
        RANK2,
        RANK3,
        RANK4,
        RANK5,
        Max
    }

    public enum StageType
    {
        Small,
        Medium,
        Large,
        Max
    }
    
    /// <summary>
    /// Vote ranks the all-items query by up-votes, Installed keeps only installed items, and
    /// PublicationDate uses date ranking.
    /// </summary>
    public enum SubscribedOrderType
    {
        PublicationDate,
        Vote,
        Installed,
        Max
    }
}
