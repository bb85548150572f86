/*
 * Carries the values of an upload form. Mode, category, size and description are fixed by the
 * constructor and exposed read-only, while Title and Author start null and can be set afterwards.
 */
using System.Collections;

public class GUIUploadRequestData
	:	IGUIRequestData
{
	string							title;
	string							author;
	string							description;
	SteamworksParameter.StageMode	stageMode;
	SteamworksParameter.StageCategory	stageCategory;
	/// <summary>
	/// Unsigned size; GUIUploadWindow fills it by casting its int stageSize.
	/// </summary>
	ulong							stageSize;

	public GUIUploadRequestData( SteamworksParameter.StageMode stageMode
							   , SteamworksParameter.StageCategory stageCategory
							   , ulong stageSize, string description )
	{
		this.stageMode		=	stageMode;
		this.stageCategory	=	stageCategory;
		this.stageSize	=	stageSize;
		this.description	=	description;
	}

	// Request
	public string Title
	{
		get
		{
			return this.title;
		}
		set
		{
			this.title	= value;
		}
	}

	public string Author
	{
		get
		{
			return this.author;
		}
		set
		{
			this.author	= value;
		}
	}

	public string Description
	{
		get
		{
			return this.description;
		}
	}

	public SteamworksParameter.StageMode StageMode
	{
		get
		{
			return this.stageMode;
		}
	}

	public SteamworksParameter.StageCategory StageCategory
	{
		get
		{
			return this.stageCategory;
		}
	}

	public ulong StageSize
	{
		get
		{
			return this.stageSize;
		}
	}
	
	public IEnumerable GetRequestData()
	{
		return null;
	}
}
