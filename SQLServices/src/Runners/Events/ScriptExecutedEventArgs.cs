/*
 * Event data naming the file of a script that ran, set at construction and read-only afterwards.
 */
using System;

namespace SQLServices.Runners.Events{
    public class ScriptExecutedEventArgs : EventArgs{
        private readonly string _fileName;

        public ScriptExecutedEventArgs( string fileName ){
            _fileName = fileName;
        }

        public string FileName{
            get { return _fileName; }
        }
    }
}
