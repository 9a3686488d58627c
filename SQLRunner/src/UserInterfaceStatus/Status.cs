using System;

namespace SqlRunner.UserInterfaceStatus
{
	#region Status Enum

	
	/// <summary>
	/// Status of the UserInterface
	///  Initial: No connection set | No project created
	///  Connected: Valid connection
	///  DBSelected: a database has been selected
	///  Executing: executing the runner logic
	///  Cancel: The user has clicked in the Cancel Icon
	/// </summary>
	[Flags]
	public enum Status { 
	    /// <summary>
	    /// Each value is a separate bit, so statuses can be combined with |. Initial is 1, not 0,
	    /// so an empty value is not Initial.
	    /// </summary>
	    Initial = 0x00000001, //1
	    Connected = 0x00000002, //2
	    DBSelected = 0x00000004, //4
	    Executing = 0x00000008, //8
		Cancel = 0x00000010, //16
		Dirty = 0x00000100 //256
	};

	#endregion

}
