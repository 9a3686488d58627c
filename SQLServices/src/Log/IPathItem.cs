/*
 * Node of a doubly linked path that can return its first node and full path.
 */
namespace SQLServices.Log
{
    public interface IPathItem
    {
        string FullPath();
        IPathItem FirstNode();
        string Name { get; }
        IPathItem PrevNode { get; set; }
        IPathItem NextNode { get; set; }
    }
}
