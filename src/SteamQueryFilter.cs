/*
 * Collects tag and title criteria for a Steam UGC query and writes them onto a query handle just
 * before the query is sent.
 */
using System.Collections.Generic;

using Steamworks;

public class SteamQueryFilter
{
    List<string> tagFilter;

    public bool UseUserUGCFilter { get; set; }
    public string UGCName { get; set; }

    public SteamQueryFilter()
    {
        tagFilter = new List<string>();
        UGCName = string.Empty;
    }

    public static string TitleValueKey
    {
        get{ return "title"; }
    }
    public void AddFilterTaglist(List<string> tags)
    {
        if(tags != null)
        {
            // A null list is ignored, and duplicate tags are kept.
            tagFilter.AddRange(tags);
        }
    }

    public void SetMatchTagFilter(UGCQueryHandle_t queryHandle)
    {
        if(0 < tagFilter.Count) {
            // With match-any set, an item needs any one of the listed tags rather than all of
            // them; with no tags the query is left unrestricted.
            SteamUGC.SetMatchAnyTag(queryHandle, true);
            foreach(string tag in tagFilter)
            {
                SteamUGC.AddRequiredTag(queryHandle, tag);
            }
        }
    }

    public void SetTitleNameFilter(UGCQueryHandle_t queryHandle)
    {
        // An empty name adds no title condition.
        if(!string.IsNullOrEmpty(UGCName))
        {
            SteamUGC.AddRequiredKeyValueTag(queryHandle, TitleValueKey, UGCName);
        }
    }
}
