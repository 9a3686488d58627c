/*
 * Contract for executing SQL statements and turning exceptions into message text.
 */
using System;

namespace SQLServices.TransMgr {
    public interface ITransManager {
        void ExecuteSQL (string sqlStmt);
        string ParseException(Exception exception);
    }
}
