/*
 * Builds a doubly linked chain of named path segments, where each link setter also sets the
 * matching link on the other node so both directions agree.
 */
namespace SQLLog4net.Log
{
	public class PathItem : SQLServices.Log.IPathItem
	{
		private string _name;
		private SQLServices.Log.IPathItem _prevNode;
		private SQLServices.Log.IPathItem _nextNode;

		public PathItem(string name, SQLServices.Log.IPathItem prevNode)
		{
			_name = name;
			PrevNode = prevNode;
		}

		#region IPathItem Members
		public string FullPath()
		{
			if(PrevNode == null)
			{
				return _name;
			}
			// Recurses back to the first node and joins names with backslashes, so "db" followed
			// by "tables" gives db\tables.
			return _prevNode.FullPath() + @"\" + _name;
		}

		public SQLServices.Log.IPathItem FirstNode()
		{
			if (_prevNode == null)
			{
				return this;
			}
			return _prevNode.FirstNode();
		}

		public string Name
		{
			get
			{
				return _name;
			}
		}

		public SQLServices.Log.IPathItem PrevNode
		{
			get
			{
				return _prevNode;
			}
			set
			{
				_prevNode = value;
				// Stops the two setters calling each other endlessly once the link already points
				// back.
				if( value != null && value.NextNode != this )
				{
					value.NextNode = this;
				}
			}
		}

		public SQLServices.Log.IPathItem NextNode
		{
			get
			{
				return _nextNode;
			}
			set
			{
				_nextNode = value;
				if( value != null && value.PrevNode != this )
				{
					value.PrevNode = this;
				}
			}
		}
		#endregion
	}
}
