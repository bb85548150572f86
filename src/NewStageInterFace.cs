/*
 * Exposes a StageSave through IStageInterFace by forwarding each property getter and setter to the
 * wrapped object, so every write changes that StageSave directly. The parameterless constructor
 * wraps a fresh StageSave and the other wraps the one it is given. Area changes go through
 * StageSave.SetArea, which stores clones.
 */
using System.Collections.Generic;

public class NewStageInterFace : IStageInterFace<StageSave, AreaSave>
{
	private StageSave stageData = null;

	public NewStageInterFace()
	{
		stageData = new StageSave();
	}

	public NewStageInterFace(StageSave stageData)
	{
		this.stageData = stageData;
	}

	//version.
	public int version
	{
		get
		{
			return stageData.version;
		}
		set
		{
			stageData.version = value;
		}
	}

	//stageName.
	public string stageName
	{
		get
		{
			return stageData.stageName;
		}
		set
		{
			stageData.stageName = value;
		}
	}
	//author.
	public string author
	{
		get
		{
			return stageData.author;
		}
		set
		{
			stageData.author = value;
		}
	}
	//lastUniqId.
	public int lastUniqId
	{
		get
		{
			return stageData.lastUniqId;
		}
		set
		{
			stageData.lastUniqId = value;
		}
	}
	//startAreaID.
	public int startAreaID
	{
		get
		{
			return stageData.startAreaID;
		}
		set
		{
			stageData.startAreaID = value;
		}
	}
	//_startPlayerX.
	public float startPlayerX
	{
		get
		{
			return stageData.startPlayerX;
		}
		set
		{
			stageData.startPlayerX = value;
		}
	}
	//_startPlayerY.
	public float startPlayerY
	{
		get
		{
			return stageData.startPlayerY;
		}
		set
		{
			stageData.startPlayerY = value;
		}
	}
	//_areaArray.
	public List<AreaSave> areaArray
	{
		get
		{
			return stageData.areaArray;
		}
		set
		{
			stageData.areaArray = value;
		}
	}

	/// <summary>
	/// Replaces the list instead of clearing it, so a list obtained earlier through areaArray keeps
	/// its old entries.
	/// </summary>
	public void ClearAreaList()
	{
		stageData.areaArray = new List<AreaSave>();
	}

	public void SetArea(int areaID, AreaSave from)
	{
		stageData.SetArea(areaID, from);
	}

	public void CopyArea(int areaID, StageInterFace from)
	{
	}
	
	public void CopyArea(int areaID, AreaInterFace from)
	{
	}

	/// <summary>
	/// Returns a deep copy, with every area cloned by StageSave.Clone.
	/// </summary>
	public StageSave CloneStageSave()
	{
		return stageData.Clone();
	}

	public StageInterFace CloneStage()
	{
		return null;
	}

	public AreaInterFace CloneArea(int areaID)
	{
		return null;
	}

	/// <summary>
	/// The new area is built, configured and added to areaArray.
	/// </summary>
	public void AddNewArea(string areaName, int lastUniqID)
	{
		AreaSave newArea = new AreaSave ();
		newArea.areaName = areaName;
		newArea.Clear ();
		newArea.lastUniqID = lastUniqID;
		// Uses the current area count as the new ID: with areas 0, 1 and 2 the new one becomes 3,
		// but with IDs 0 and 2 the count is 2, so SetArea replaces the existing area 2.
		SetArea(stageData.areaArray.Count, newArea);
	}
}
