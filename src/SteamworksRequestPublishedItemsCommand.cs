/*
 * Builds a published-items query command and, when executed, makes one of three manager calls. The
 * constructor copies the parameter's fields and turns each enum filter array into its own list of
 * enum names. Execute then picks a name search, a filtered query, or a page request, in that order
 * of precedence, so the parameter object can be reused after construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class SteamworksRequestPublishedItemsCommand : SteamworksCommand
{
    

    public class CommandParameter
    {
        public uint page;
        public SteamworksParameter.SubscribedOrderType order;
        public bool isClear;
        public SteamworksParameter.StageMode[] stageMode;
        public SteamworksParameter.StageCategory[] stageCategory;
        public SteamworksParameter.StageType[] stageType;
        public System.Action call;

        public string name;
        public bool isFull;

        public CommandParameter(SteamworksParameter.SubscribedOrderType order, bool isClear, 
            SteamworksParameter.StageMode[] stageMode, SteamworksParameter.StageCategory[] stageCategory, SteamworksParameter.StageType[] stageType, System.Action call)
        {
            this.order = order;
            this.isClear = isClear;
            this.stageMode = stageMode;
            this.stageCategory = stageCategory;
            this.stageType = stageType;
            this.call = call;
            this.name = null;
            this.isFull = true;
        }
        /// <summary>
        /// Shortcut for an unfiltered query ordered by publication date: isClear is true and every
        /// filter array is null, so the filter lists also stay null.
        /// </summary>
        public CommandParameter(System.Action call) : this( SteamworksParameter.SubscribedOrderType.PublicationDate, true, null, null, null, call) { }
        /// <summary>
        /// Only page is set; isClear stays false and name null, so Execute takes the page branch.
        /// For example, page 3 becomes SubscribedItems(3, call, false, true), with call null.
        /// </summary>
        public CommandParameter(uint page)
        {
            this.page = page;
        }
        /// <summary>
        /// Name search: a non-null name makes Execute ignore isClear and the filters.
        /// </summary>
        public CommandParameter(System.Action call, string name, bool isFull)
            : this(SteamworksParameter.SubscribedOrderType.PublicationDate, true, null, null, null, call)
        {
            this.name = name;
            this.isFull = isFull;
        }

       
    }

    
    private uint page;
    private SteamworksParameter.SubscribedOrderType order;
    private bool isClear;
    private System.Action call;
    
    private List<string> stageMode;
    private List<string> stageCategory;
    private List<string> stageType;

    private string name;
    private bool isFull;

    public SteamworksRequestPublishedItemsCommand(SteamworksManager commandManager)
        : base(commandManager)
    {
        this.isClear = false;
    }
    public SteamworksRequestPublishedItemsCommand(SteamworksManager commandManager, CommandParameter parameter)
        :this(commandManager)
    {
        this.order = parameter.order;
        this.page = parameter.page;
        this.isClear = parameter.isClear;
        this.call = parameter.call;
        this.stageMode = GetQueryFilter<SteamworksParameter.StageMode>(parameter.stageMode);
        this.stageCategory = GetQueryFilter<SteamworksParameter.StageCategory>(parameter.stageCategory);
        this.stageType = GetQueryFilter<SteamworksParameter.StageType>(parameter.stageType);
        this.name = parameter.name;
        this.isFull = parameter.isFull;
    }
	
    public override void Execute()
    {
        // A non-null name takes precedence even when isClear is true, and an empty string still
        // counts as set.
        if (name != null)
        {
            commandManager.SubscribedItems(order, call, name, isFull);
            return;
        }
        if (isClear)
        {
            commandManager.SubscribedItems(order, call, stageMode, stageCategory, stageType);
        }
        else
        {
            commandManager.SubscribedItems(page, call, false, true);
        } 
    }

    /// <summary>
    /// Converts each enum value to its name with ToString, keeping order and duplicates. For
    /// example, [A, B] gives ["A", "B"]. A null array gives null rather than an empty list.
    /// </summary>
    List<string> GetQueryFilter<T>(T[] filter)
    {
        if (filter == null) return null;

        List<string> list = new List<string>();
        for (int i = 0; i < filter.Length; i++)
        {
            list.Add(filter[i].ToString());
        }
        return list;
    }

}
