using System.Xml.Serialization;

namespace SQLRunnerLib.Util
{
	/// <summary>
	/// One named setting, such as "servername" or "uid".
	/// </summary>
	public class RunnerProperty
	{
		[XmlAttribute]
		public string name = "";

		[XmlAttribute]
		public string value = "";

		public RunnerProperty()
		{
		}

		public RunnerProperty(string name) : this(name, "")
		{
		}

		public RunnerProperty(string name, string value)
		{
			this.name = name;
			this.value = value;
		}
	}
}
