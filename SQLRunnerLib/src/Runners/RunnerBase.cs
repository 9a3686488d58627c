#region using

using System;
using System.IO;
using System.Threading;
using System.Xml.XPath;

using SQLRunnerDMO;
using SQLLog4net;
using SQLLog4net.Log;
using SQLRunnerLib.Project;
using SQLRunnerLib.Services;
using SQLServices.Log;
using SQLServices.Runners;
using SQLServices.Runners.Events;
using SQLServices.TransMgr;

#endregion

namespace SQLRunnerLib.Runners
{
    /// <summary>
    /// Parameterless, so listeners learn only that a script ran, not which one.
    /// </summary>
    public delegate void ScriptRun();
    /// <summary>
    /// Carries no error details; handlers get only the failure signal.
    /// </summary>
    public delegate void ScriptWithError();

    /// <summary>
    /// Runs a project's scripts, folder by folder, on the database opened on
    /// ServiceContainer.SQLConnection, through the connection manager of ConnectionMgrType.
    /// Results come out as events; before each folder's scripts EventLogger.DefaultPath is set to
    /// that folder's path.
    /// </summary>
    public class RunnerBase : IRunner
    {
        private readonly SQLProject _project;
        private volatile bool _cancelRequested;

        public RunnerBase(SQLProject project)
        {
            _project = project;
            ConnectionMgrType = ConnectionMgrType.PessimisticConnMgr;
        }

        public event ProgressMsgCreatedEventHandler ProgressMsgCreated;
        public event ScriptExecErrorEventHandler ScriptExecError;
        public event ScriptExecutedEventHandler ScriptExecuted;
        public event ExecutionFinishedEventHandler ExecutionFinished;

        public ConnectionMgrType ConnectionMgrType { get; set; }

        /// <summary>
        /// For a thread of its own: a failure to start the run ends it as cancelled; an aborted
        /// thread just ends, with no events.
        /// </summary>
        public void RunScriptsAsync()
        {
            try
            {
                RunScripts();
            }
            catch (Exception e) when (!(e is ThreadAbortException))
            {
                ServiceContainer.Logger.LogMessage("Runner failed: " + e, MsgLevel.Error);
                OnProgress("The scripts could not be run: {0}", e.Message);
                if (ExecutionFinished != null) ExecutionFinished(this, new ExecutionFinishedEventArgs(true));
            }
        }

        /// <summary>
        /// Runs the scripts; an interrupt of this thread or CancelExecution stops the run before
        /// the next script and rolls back what the manager holds open.
        /// </summary>
        public void RunScripts()
        {
            _cancelRequested = false;
            TransManager manager = TransManager.Create(ConnectionMgrType, ServiceContainer.SQLConnection.GetDatabase());
            bool cancelled = false;
            try
            {
                OnProgress("Running scripts with the {0} connection manager", ConnectionMgrType);
                if (RunFolders(manager))
                {
                    manager.Finish();
                    OnProgress("Execution finished");
                }
                else
                {
                    OnProgress("Execution stopped at the first error; the transaction was rolled back");
                }
            }
            catch (ThreadInterruptedException)
            {
                cancelled = true;
                manager.Cancel();
                OnProgress("Execution was cancelled");
            }
            if (ExecutionFinished != null) ExecutionFinished(this, new ExecutionFinishedEventArgs(cancelled));
        }

        public void CancelExecution()
        {
            _cancelRequested = true;
        }

        /// <summary>
        /// Returns false where a failing script ended the run.
        /// </summary>
        private bool RunFolders(TransManager manager)
        {
            foreach (Folder folder in _project.FoldersInRunOrder())
            {
                ServiceContainer.EventLogger.DefaultPath = PathOf(folder.Path);
                OnProgress("Running scripts in {0}", folder.Path);
                foreach (FileInfo file in _project.ScriptsIn(folder))
                {
                    // Sleep(0) is where a pending interrupt of this thread is raised.
                    Thread.Sleep(0);
                    if (_cancelRequested) throw new ThreadInterruptedException();
                    try
                    {
                        manager.ExecuteSQL(File.ReadAllText(file.FullName));
                        if (ScriptExecuted != null) ScriptExecuted(this, new ScriptExecutedEventArgs(file.Name));
                    }
                    catch (ThreadInterruptedException)
                    {
                        throw;
                    }
                    catch (Exception e) when (!(e is ThreadAbortException))
                    {
                        if (ScriptExecError != null) ScriptExecError(this, new ScriptExecutionErrorEventArgs(file.Name, manager.ParseException(e)));
                        if (manager.StopOnError)
                        {
                            manager.Cancel();
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A PathItem chain with one node per directory of the path; its last node is returned.
        /// </summary>
        private static IPathItem PathOf(string path)
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string[] names = path.TrimEnd(separators).Split(separators);
            IPathItem node = new PathItem(names[0].Length > 0 ? names[0] : "/", null);
            for (int i = 1; i < names.Length; i++)
            {
                if (names[i].Length > 0) node = new PathItem(names[i], node);
            }
            return node;
        }

        private void OnProgress(string msg, params object[] args)
        {
            if (ProgressMsgCreated != null) ProgressMsgCreated(this, new ProgressMsgCreatedEventArgs(msg, args));
        }
    }
}
