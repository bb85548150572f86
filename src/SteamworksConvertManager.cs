/*
 * Converts a stage size and a clear rate into the StageType and StageRank enums through threshold
 * tables, and maps rank names to star strings. The constructor fills the tables by enum ordinal,
 * so each array needs one entry per enum value below Max; a missing entry throws
 * IndexOutOfRangeException.
 */
using System.Collections.Generic;

public class SteamworksConvertManager
{
    Dictionary<SteamworksParameter.StageType, ulong> stageCount;
    Dictionary<SteamworksParameter.StageRank, float> stageRankRate;
    Dictionary<string, string> stageRankMark;

    public enum RankType
    {
        StageType,
        StageRank,
        Max,
    }

    public SteamworksConvertManager()
    {
        stageCount = new Dictionary<SteamworksParameter.StageType, ulong>();
        // Minimum sizes: Small from 0, Medium from 6, Large from 11.
        ulong[] stageCountList = {0, 6, 11};
        for(int i = 0; i < (int)SteamworksParameter.StageType.Max; i++)
        {
            SteamworksParameter.StageType no = (SteamworksParameter.StageType)i;
            stageCount[no] = stageCountList[i];
        }
        stageRankRate = new Dictionary<SteamworksParameter.StageRank, float>();
        float[] stageRankRateList = {0.0f, 0.2f, 0.4f, 0.6f, 0.8f, 1.0f};
        for(int i = 0; i < (int)SteamworksParameter.StageRank.Max; i++)
        {
            SteamworksParameter.StageRank no = (SteamworksParameter.StageRank)i;
            stageRankRate[no] = stageRankRateList[i];
        }
        stageRankMark = new Dictionary<string, string>();
        string mark = string.Empty;
        // Each rank adds one star to the mark: RANK0 gets an empty string and RANK3 gets three
        // stars.
        for(int i = 0; i < (int)SteamworksParameter.StageRank.Max; i++)
        {
            SteamworksParameter.StageRank no = (SteamworksParameter.StageRank)i;
            stageRankMark[no.ToString()] = mark;
            mark += "★";
        }
    }

    public SteamworksParameter.StageType GetStageType(ulong n)
    {
        int i;

        // Walks from the largest type down and returns the first one whose minimum n reaches; n of
        // 8 skips Large (11) and returns Medium.
        for(i = (int)SteamworksParameter.StageType.Max; i-- > 0;)
        {
            SteamworksParameter.StageType no = (SteamworksParameter.StageType)i;
            if(n < stageCount[no])
            {
                continue;
            }
            return no;
        }
        return SteamworksParameter.StageType.Small;
    } 

    public SteamworksParameter.StageRank GetStageRank(float rate)
    {
        int i;
        for(i = (int)SteamworksParameter.StageRank.Max; i-- > 0;)
        {
            SteamworksParameter.StageRank no = (SteamworksParameter.StageRank)i;
            if(rate < stageRankRate[no])
            {
                continue;
            }
            return no;
        }
        // Reached only when rate is below 0.0, for example a negative rate.
        return SteamworksParameter.StageRank.RANK0;
    } 

    public string GetStageRankMark(string rank)
    {
        // Keys are StageRank names; any other string throws KeyNotFoundException.
        return stageRankMark[rank];
    }
}
