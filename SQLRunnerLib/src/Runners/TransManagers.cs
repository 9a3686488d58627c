using System;
using SQLServices.Repository;
using SQLServices.TransMgr;

namespace SQLRunnerLib.Runners
{
	/// <summary>
	/// Runs scripts on a database for one connection manager mode. A manager ends a transaction
	/// only while GetTranCount shows it open; a script that upsets the manager's transaction fails
	/// with a ConnMgrException.
	/// </summary>
	public abstract class TransManager : ITransManager
	{
		protected readonly ISQLDBConn Database;

		protected TransManager(ISQLDBConn database)
		{
			Database = database;
		}

		public static TransManager Create(ConnectionMgrType type, ISQLDBConn database)
		{
			switch (type)
			{
				case ConnectionMgrType.OptimisticConnMgr: return new OptimisticTransManager(database);
				case ConnectionMgrType.StrictConnMgr: return new StrictTransManager(database);
				case ConnectionMgrType.CommitTransactionConnMgr: return new CommitTransManager(database);
				case ConnectionMgrType.RollbackTransactionConnMgr: return new RollbackTransManager(database);
				default: return new PessimisticTransManager(database);
			}
		}

		/// <summary>
		/// True where the first failing script ends the run.
		/// </summary>
		public virtual bool StopOnError
		{
			get { return false; }
		}

		public abstract void ExecuteSQL(string sqlStmt);

		/// <summary>
		/// Called once the last script has run.
		/// </summary>
		public virtual void Finish()
		{
		}

		/// <summary>
		/// Called when the run is cancelled or stopped: rolls back what is open.
		/// </summary>
		public void Cancel()
		{
			EndIfOpen("ROLLBACK TRANSACTION");
		}

		public string ParseException(Exception exception)
		{
			return Database.ParseException(exception) ?? exception.GetBaseException().Message;
		}

		protected void EndIfOpen(string statement)
		{
			if (Database.GetTranCount() > 0)
			{
				Database.Execute(statement);
			}
		}

		/// <summary>
		/// Throws when the script left the transaction count other than expected.
		/// </summary>
		protected void CheckTranCount(long expected)
		{
			long count = Database.GetTranCount();
			if (count == expected) return;
			if (count > expected) Cancel();
			throw new ConnMgrException(count < expected
				? "The script ended the connection manager's transaction"
				: "The script left a transaction open; it was rolled back");
		}
	}

	/// <summary>
	/// No transaction: each script runs on its own; a failure does not stop the run, and rolls
	/// back a transaction the failing script left open.
	/// </summary>
	public class OptimisticTransManager : TransManager
	{
		public OptimisticTransManager(ISQLDBConn database) : base(database) { }

		public override void ExecuteSQL(string sqlStmt)
		{
			try
			{
				Database.Execute(sqlStmt);
			}
			catch
			{
				Cancel();
				throw;
			}
			CheckTranCount(0);
		}
	}

	/// <summary>
	/// Each script in its own transaction: committed when it succeeds, rolled back when it fails.
	/// </summary>
	public class PessimisticTransManager : TransManager
	{
		public PessimisticTransManager(ISQLDBConn database) : base(database) { }

		public override void ExecuteSQL(string sqlStmt)
		{
			Database.Execute("BEGIN TRANSACTION");
			try
			{
				Database.Execute(sqlStmt);
				CheckTranCount(1);
			}
			catch
			{
				Cancel();
				throw;
			}
			EndIfOpen("COMMIT TRANSACTION");
		}
	}

	/// <summary>
	/// One transaction for the whole run, committed at its end.
	/// </summary>
	public class CommitTransManager : TransManager
	{
		public CommitTransManager(ISQLDBConn database) : base(database) { }

		public override void ExecuteSQL(string sqlStmt)
		{
			if (Database.GetTranCount() == 0)
			{
				Database.Execute("BEGIN TRANSACTION");
			}
			Database.Execute(sqlStmt);
			CheckTranCount(1);
		}

		public override void Finish()
		{
			EndIfOpen("COMMIT TRANSACTION");
		}
	}

	/// <summary>
	/// One transaction for the whole run; the first failing script rolls it all back and ends
	/// the run.
	/// </summary>
	public class StrictTransManager : CommitTransManager
	{
		public StrictTransManager(ISQLDBConn database) : base(database) { }

		public override bool StopOnError
		{
			get { return true; }
		}
	}

	/// <summary>
	/// One transaction for the whole run, rolled back at its end: a trial run that changes
	/// nothing.
	/// </summary>
	public class RollbackTransManager : CommitTransManager
	{
		public RollbackTransManager(ISQLDBConn database) : base(database) { }

		public override void Finish()
		{
			Cancel();
		}
	}
}
