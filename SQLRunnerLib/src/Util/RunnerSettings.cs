using System.Collections;
using System.IO;
using System.Xml.Serialization;

namespace SQLRunnerLib.Util
{
	/// <summary>
	/// The settings file: property sets told apart by the value of their key property (the
	/// server name), and the key value of the set to use by default.
	/// </summary>
	public class RunnerSettings
	{
		[XmlArrayItem(typeof(RunnerProperties))]
		public ArrayList Properties = new ArrayList();

		public string key;
		public string defaultProperties;

		/// <summary>
		/// The set whose key property holds keyValue, or null.
		/// </summary>
		public RunnerProperties FindSetPropertiesByKeyField(string keyValue)
		{
			foreach (RunnerProperties properties in Properties)
			{
				RunnerProperty property = properties.FindProperty(key);
				if (property != null && property.value == keyValue)
				{
					return properties;
				}
			}
			return null;
		}

		public RunnerProperties DefaultSetProperties()
		{
			return FindSetPropertiesByKeyField(defaultProperties);
		}

		public void Serialize(string fileName)
		{
			XmlSerializer ser = new XmlSerializer(typeof(RunnerSettings));
			using (FileStream fs = new FileStream(fileName, FileMode.Create))
			{
				ser.Serialize(fs, this);
			}
		}

		public static RunnerSettings Deserialize(string fileName)
		{
			XmlSerializer ser = new XmlSerializer(typeof(RunnerSettings));
			using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				return (RunnerSettings)ser.Deserialize(fs);
			}
		}
	}
}
