/*
 * Read-only view of one logged entry: its kind, name, error text and path.
 */
namespace SQLServices.Log
{
    public interface IItemLog
    {
        EventType Type { get; }
        string Name { get; }
        string Error { get; }
        IPathItem Path { get; }
    }

    public enum EventType { Info, Error, ALL }
}
