/*
 * Defines cumulative log severity flags: each named level sets its own bit plus every lower one,
 * so Info is 1|2|4 = 7.
 */
using System;

namespace SQLServices.Log{
    [Flags]
    public enum MsgLevel{
    	None = 0,
    	ErrorBit = 1,
        Error = ErrorBit,

        WarnBit = 1 << 1,
        Warn = ErrorBit | WarnBit,

        InfoBit = 1 << 2,
        Info =  ErrorBit | WarnBit | InfoBit,

        DebugBit =  1 << 3,
        Debug = ErrorBit | WarnBit | InfoBit | DebugBit,

        ALL = Debug,
        FATAL = Error
    }
}
