using System.Collections.Generic;

namespace SQLServices.Repository
{
    //Populate SQL Server list
    public interface ISQLServerFinder
    {
        /// <summary>
        /// Each entry is a server name as a plain string, ready to fill a selection list.
        /// </summary>
        List<string> GetSQLServers();
    }
}
