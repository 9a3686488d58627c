/*
 * Collects event records in memory while forwarding text messages to log4net. AddError and AddOk
 * each write a message, then append an ItemLog stamped with the current DefaultPath to the run
 * list. The count and query methods read that list, and Reset starts a new empty one.
 */
using System;
using System.Collections;
using SQLServices.Log;
using log4net;

namespace SQLLog4net.Log
{
	public class Logger : SQLServices.Log.IEventLogger, SQLServices.Log.IMessageLogger
	{
		private ArrayList _runList;
		private SQLServices.Log.IPathItem _defaultPath;
		private ILog _log4net;
		private bool _isLog4NetAvailable;

		public Logger()
		{
			_runList = new ArrayList();
			_log4net = LogManager.GetLogger( typeof( Logger ) );
			if( _log4net != null )
			{
				// Messages are written only when GetLogger returned a logger; otherwise LogMessage
				// does nothing.
				_isLog4NetAvailable = true;
			}
		}

		private ItemLog AddScript( SQLServices.Log.EventType type , string name , string error )
		{
			// The path is read at the moment of the call, so changing DefaultPath later does not
			// move items already recorded.
			ItemLog result = new ItemLog( type , name , error , _defaultPath );
			_runList.Add( result );

			return result;
		}

		#region IEventLogger Members

		public SQLServices.Log.IItemLog AddError(string name, string error)
		{
			LogMessage( string.Format( "AddError: name({0}) - error: {1}" , name , error ) );
			return AddScript( EventType.Error , name , error );
		}

		public SQLServices.Log.IItemLog AddOk(string name)
		{
			LogMessage( string.Format( "AddOk: name({0})" , name ) );
			return AddScript( EventType.Info , name , "" );
		}

		public int TotalScripts()
		{
			return _runList.Count;
		}

		public int TotalErrors()
		{
			return Events( true ).Count;
		}

		public System.Collections.ArrayList Events( bool onlyErrors )
		{
			ArrayList result = new ArrayList( _runList.Count );
			if( onlyErrors )
			{
				for( int i = 0 ; i < _runList.Count ; i++ )
				{
					if( ( ( ItemLog )_runList[ i ] ).Type == EventType.Error )
					{
						result.Add( _runList[ i ] );
					}
				}
			}
			else
			{
				// Returns the internal list itself rather than a copy, so callers see later
				// additions and any change they make alters the logger's record.
				result = _runList;
			}

			return result;
		}

		public void Reset()
		{
			LogMessage("Logger.Reset method was executed");
			_runList = new ArrayList();
		}

		#endregion

		#region	IMessageLogger Members
		public void LogMessage( string message )
		{
			LogMessage( message , MsgLevel.ALL );
		}

		public void LogMessage(string message, MsgLevel level)
		{
			if( _isLog4NetAvailable )
			{
				// The first flag found in the order Debug, Info, Warn, Error picks the single
				// log4net call; a level with none of these flags writes nothing.
				if( ( level & MsgLevel.Debug ) == MsgLevel.Debug )
				{
					_log4net.Debug( message );
				}
				else if( ( level & MsgLevel.Info ) == MsgLevel.Info )
				{
					_log4net.Info( message );
				}
				else if( ( level & MsgLevel.Warn ) == MsgLevel.Warn )
				{
					_log4net.Warn( message );
				}
				else if( ( level & MsgLevel.Error ) == MsgLevel.Error )
				{
					_log4net.Error( message );
				}
			}
		}
		#endregion	IMessageLogger Members
		
		#region IEventLogger Members
		public SQLServices.Log.IPathItem DefaultPath
		{
			get
			{
				return _defaultPath;
			}
			set
			{
				_defaultPath = value;
			}
		}
		#endregion
	}
}
