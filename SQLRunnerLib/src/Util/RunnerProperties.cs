using System.Xml.Serialization;

namespace SQLRunnerLib.Util
{
	/// <summary>
	/// One set of settings, such as those saved for one server.
	/// </summary>
	public class RunnerProperties
	{
		[XmlElement("property")]
		public RunnerProperty[] Items = new RunnerProperty[0];

		/// <summary>
		/// The property of that name, or null.
		/// </summary>
		public RunnerProperty FindProperty(string name)
		{
			foreach (RunnerProperty property in Items)
			{
				if (property.name == name)
				{
					return property;
				}
			}
			return null;
		}
	}
}
