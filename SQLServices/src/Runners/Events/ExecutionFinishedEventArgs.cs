/*
 * Event data raised when a run ends, carrying a read-only flag telling whether the run was
 * cancelled.
 */
using System;

namespace SQLServices.Runners.Events{
    public class ExecutionFinishedEventArgs : EventArgs{
        private readonly bool _wasCancelled;

        public ExecutionFinishedEventArgs( bool wasCancelled ){
            _wasCancelled = wasCancelled;
        }

        public bool WasCancelled{
            get { return _wasCancelled; }
        }
    }
}
