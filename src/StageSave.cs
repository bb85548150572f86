/*
 * Serializable record of a whole stage: name, author, ID counter, start area, player start
 * position and the list of areas. SetArea stores a clone under the given area ID, replacing the
 * area with that ID or else appending it and re-sorting by ID. Clone copies the header fields and
 * clones each area. CreateAreaDataList builds lightweight AreaSaveInfo summaries that carry the
 * stage name.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class StageSave
{
    public int version = 0;

    public string stageName = string.Empty;
    public string author = string.Empty;
    public string currentStageName = string.Empty;
    public int lastUniqId = 0;

    public int startAreaID = 0;
    public float startPlayerX = 0;
    public float startPlayerY = 0;
    public List<AreaSave> areaArray = new List<AreaSave>();

    public StageSave()
	{
	}

	public List<AreaSaveInfo> CreateAreaDataList()
	{
		List<AreaSaveInfo> list = new List<AreaSaveInfo>();

		foreach( AreaSave area in areaArray )
		{
			AreaSaveInfo info = new AreaSaveInfo();
			info.stageName = this.stageName;
			info.version = area.version;
			info.areaName = area.areaName;
			info.areaID = area.areaID;

			list.Add(info);
		}

		return list;
	}

	/// <summary>
	/// Copies only version, name, author and lastUniqId; the start area, player position,
	/// currentStageName and areas are left unchanged.
	/// </summary>
	public void Initialize(StageInterFace org)
	{
		this.version = org.version;
		this.stageName = org.stageName;
		this.author = org.author;
		this.lastUniqId = org.lastUniqId;
	}

	public void Initialize(StageSave org)
	{
		this.version = org.version;
		this.stageName = org.stageName;
		this.author = org.author;
		this.lastUniqId = org.lastUniqId;
	}

	/// <summary>
	/// Starts with an empty author and a counter of 0.
	/// </summary>
	public void Initialize(SaveStageInfo info, string stageName)
	{
		this.version = info.version;
		this.stageName = stageName;
		this.author = string.Empty;
		this.lastUniqId = 0;
	}

	public void CopyArea(int areaID, StageSave from)
	{
		// Indexes by list position, not by the areaID field, so the two agree only while the list
		// holds IDs 0..n-1 in order; an index out of range throws.
		this.areaArray[areaID] = from.areaArray[areaID].Clone();
	}

	public void CopyArea(int areaID, AreaSave from)
	{
		this.areaArray[areaID] = from.Clone();
	}

	public void SetArea(int areaID, AreaSave from)
	{
		// Cloning means the caller's object is never shared, and the clone's areaID is overwritten
		// with the target ID.
		AreaSave newData = from.Clone();
		newData.areaID = areaID;

		for (int i = 0; i < this.areaArray.Count; ++i)
		{
			if(this.areaArray[i].areaID == areaID)
			{
				this.areaArray[i] = newData;
				return;
			}
		}

		this.areaArray.Add(newData);
		// After an append the list is re-sorted: with IDs 0 and 2 present, adding 1 gives 0, 1, 2.
		// The replace path returns early because the position does not change.
		this.areaArray.Sort((AreaSave a, AreaSave b) =>{ return a.areaID - b.areaID; });
	}

	public StageSave Clone()
	{
		StageSave clone = new StageSave();
		clone.Initialize(this);

		clone.startAreaID = this.startAreaID;
		clone.startPlayerX = this.startPlayerX;
		clone.startPlayerY = this.startPlayerY;

		clone.currentStageName = string.Copy(this.currentStageName);

		foreach( AreaSave area in this.areaArray )
		{
			clone.areaArray.Add(area.Clone());
		}

		return clone;
	}

	internal void RemoveRootUnusedData ()
	{
		// Zeroes the start area, the player position and the ID counter, while keeping the names,
		// version and areas.
		this.startAreaID = 0;
		this.startPlayerX = 0;
		this.startPlayerY = 0;
		this.lastUniqId = 0;
	}
}
