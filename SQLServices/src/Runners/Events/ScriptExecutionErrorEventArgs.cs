/*
 * Event data pairing the file name of a failed script with its error message; both values are
 * fixed at construction and exposed read-only.
 */
using System;

namespace SQLServices.Runners.Events{
    public class ScriptExecutionErrorEventArgs : EventArgs {
        private readonly string _fileName;
        private readonly string _errorMsg;

        public ScriptExecutionErrorEventArgs( string fileName, string errorMsg ){
            _fileName = fileName;
            _errorMsg = errorMsg;
        }

        public string FileName{
            get { return _fileName; }
        }
        public string ErrorMsg{
            get { return _errorMsg; }
        }
    }
}
