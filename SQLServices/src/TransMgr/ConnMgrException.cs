/*
 * Application exception type for connection-manager failures that carries only a message.
 */
namespace SQLServices.TransMgr{
    using System;

    public class ConnMgrException : ApplicationException
    {
        public ConnMgrException(string message) : base(message)
        {}
    }
}
