/*
 * Event data carrying one read-only progress message.
 */
using System;
namespace SQLServices.Runners.Events{
    public class ProgressMsgCreatedEventArgs : EventArgs {
        private readonly string _msg;

        public ProgressMsgCreatedEventArgs( string msg ){
            _msg = msg;
        }
        /// <summary>
        /// Formats with string.Format before storing, so a placeholder such as {1} with only one
        /// argument throws FormatException.
        /// </summary>
        public ProgressMsgCreatedEventArgs( string msg, params object [] args ) : this (string.Format(msg, args)){
        }

        public string Message {
            get { return _msg; }
        }
    }
}
