/*
 * Delegate types for events signalling finished execution, an executed script, a script error and
 * a new progress message, each receiving the sender and typed arguments.
 */
namespace SQLServices.Runners
{
    public delegate void ExecutionFinishedEventHandler(object sender, Events.ExecutionFinishedEventArgs e);
    public delegate void ScriptExecutedEventHandler(object sender, Events.ScriptExecutedEventArgs e);
    public delegate void ScriptExecErrorEventHandler(object sender, Events.ScriptExecutionErrorEventArgs e);
    public delegate void ProgressMsgCreatedEventHandler(object sender, Events.ProgressMsgCreatedEventArgs e);
}
