/// <summary>
/// Wraps a single AreaSave as an IAreaInterFace through a settable property.
/// </summary>
public class NewAreaInterFace : IAreaInterFace<AreaSave>
{
	public NewAreaInterFace(AreaSave areaData)
	{
		this.areaData = areaData;
	}

	public AreaSave areaData
	{
		get;
		set;
	}
}
