/*
 * Contract for logging named scripts as successes or errors, counting them, listing entries
 * optionally filtered to errors, and clearing the log.
 */
using System.Collections;

namespace SQLServices.Log
{
    public delegate void AddedEvent(IItemLog item);

    public interface IEventLogger
    {
        IItemLog AddError(string name, string error);
        IItemLog AddOk(string name);
        int TotalScripts();
        int TotalErrors();
        ArrayList Events(bool onlyErrors);
        void Reset();
        IPathItem DefaultPath { get; set; }
    }
}
