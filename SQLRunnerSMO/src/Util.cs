/*
 * Asks SMO to enumerate the visible SQL Server instances and returns the Name column of each row.
 */
using System.Collections.Generic;
using Microsoft.SqlServer.Management.Smo;
using SQLServices.Repository;
using System.Data;
using System.Linq;
namespace SQLRunnerSMO
{

    public class Util : ISQLServerFinder
    {
        public List<string> GetSQLServers()
        {
            var serverInstances = SmoApplication.EnumAvailableSqlServers();
            // Callers get null, not an empty list, when none are found.
            if (serverInstances.Rows.Count == 0)
            {
                return null;
            }
            EnumerableRowCollection<string> query =
                serverInstances.AsEnumerable().Select(s => s.Field<string>("Name"));
            return query.ToList();
        }
    }
}
