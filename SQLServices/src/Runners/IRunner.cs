/*
 * Contract for running scripts synchronously or asynchronously, with events for progress text,
 * per-script success or error, and completion, plus cancellation and a selectable
 * connection-manager strategy.
 */
using SQLServices.Runners.Events;
using SQLServices.TransMgr;

namespace SQLServices.Runners{
    public interface IRunner {
        event ProgressMsgCreatedEventHandler    ProgressMsgCreated;
        event ScriptExecErrorEventHandler       ScriptExecError;
        event ScriptExecutedEventHandler        ScriptExecuted;
        event ExecutionFinishedEventHandler     ExecutionFinished;
            
        ConnectionMgrType                       ConnectionMgrType { get; set; }

        void RunScriptsAsync    ();
        void RunScripts         ();
        void CancelExecution    ();
    }
}
