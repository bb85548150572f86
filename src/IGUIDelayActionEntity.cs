/// <summary>
/// Marks an entity that a delayed listener can be bound to once it exists.
/// </summary>
public interface IGUIDelayActionEntity
{
}
