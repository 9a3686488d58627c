/*
 * A connection bound to one database that runs SQL scripts, reports the transaction count, stores
 * a string token and formats exceptions.
 */
using System;

namespace SQLServices.Repository {
	public interface ISQLDBConn {
		ISQLDBConn  Clone();
		void        Execute(string sqlScript);
		long        GetTranCount();
		string      DatabaseName{ get; }
		ISQLConnection SQLConnection{ get; }
		string      GetToken();
		void        SetToken( string token );
		string 		ParseException( Exception exception );
	}
}
