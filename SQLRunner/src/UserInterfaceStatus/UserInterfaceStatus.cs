/*
 * Groups keep a list of GroupControls and hand each Status to all of them. Each GroupControls sets
 * one named boolean property, through reflection, on every component it holds. A component is only
 * kept if its type has a public property with that name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace SqlRunner.UserInterfaceStatus
{
	public class Groups
	{
		ArrayList _groups = new ArrayList();

		public void AddGroup (GroupControls group)	{
			// The same group is never added twice; IndexOf compares with Equals.
			if (_groups.IndexOf (group) == -1) {
				_groups.Add (group);
			}
		}

		public void UpdateStatus(Status status)	{
			foreach (GroupControls item in _groups) {
				item.UpdateProperty (status);
			}
		}	
	}	
	public class GroupControls	{
		readonly string _property;
		readonly Status _flag;
		ArrayList _controls;

		public GroupControls (string property, Status flag){
			_property = property;
			_flag = flag;
			_controls = new ArrayList();
		}
		public void AddControl (Component control) // Component proxy for Toolbar/MenuItem
		{
			Type t = control.GetType();
			IEnumerator e = t.GetProperties().GetEnumerator();
			bool bfind = false;
			// The search stops at the first match, but calling this twice with one control still
			// adds it twice.
			while ( !bfind && e.MoveNext()){
				PropertyInfo item = (PropertyInfo)e.Current;
				if ( item.Name.Equals(_property)){
					_controls.Add(control); 
					bfind = true;
				}
			}
		}
		public void UpdateProperty (Status status)
		{
			// True only if every bit of status is also in _flag: with _flag holding bits 1 and 2,
			// status 1 gives true and status 1|4 gives false.
			bool bflag = (_flag & status) == status;
			foreach (Component control in _controls)
			{	
				Type t = control.GetType();		// Reflection to change properties of toolbar and menu items.
				PropertyInfo p = t.GetProperty(_property);
				p.SetValue(control, bflag, null);
			}
		}
	}
}
