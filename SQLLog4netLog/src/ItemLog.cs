/*
 * Immutable record of one logged event: its type, a name, an error text and an optional path, all
 * fixed in the constructor and exposed through read-only properties.
 */
using System;

namespace SQLLog4net.Log
{
	public class ItemLog : SQLServices.Log.IItemLog
	{
		private SQLServices.Log.EventType _type; 
		private string _name;
		private string _error;
		private SQLServices.Log.IPathItem _path;

		/// <summary>
		/// Records the event without a path, so Path returns null.
		/// </summary>
		public ItemLog(SQLServices.Log.EventType type, string name, string error) : this(type, name, error, null) { }

		public ItemLog(SQLServices.Log.EventType type, string name, string error, SQLServices.Log.IPathItem path)
		{
			_type = type;
			_name = name;
			_error = error;
			_path = path;
		}

		#region IItemLog Members
		public SQLServices.Log.EventType Type
		{
			get
			{
				return _type;
			}
		}
		
		public string Name
		{
			get
			{
				return _name;
			}
		}

		public string Error
		{
			get
			{
				return _error;
			}
		}

		public SQLServices.Log.IPathItem Path
		{
			get
			{
				return _path;
			}
		}
		#endregion
	}
}
