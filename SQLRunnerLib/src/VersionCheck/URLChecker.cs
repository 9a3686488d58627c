/*
 * Downloads the version document as text and deserializes it as SQLRunnerVersion. Any download or
 * XML failure is logged as a warning and becomes null. CheckVersionHandler has the same signature
 * as CheckVersion.
 */
using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using SQLRunnerLib.Services;
using SQLServices.Log;

namespace SQLRunnerLib.VersionCheck
{
	public delegate SQLRunnerVersion CheckVersionHandler(string url, Version version);

	public class URLChecker
	{
		/// <summary>
		/// Reads the version document at url; null where there is none to read.
		/// </summary>
		public SQLRunnerVersion CheckVersion(string url, Version version)
		{
			try
			{
				using (WebClient client = new WebClient())
				using (StringReader reader = new StringReader(client.DownloadString(url)))
				{
					return (SQLRunnerVersion)new XmlSerializer(typeof(SQLRunnerVersion)).Deserialize(reader);
				}
			}
			catch (Exception e)
			{
				// The version argument is used only in this log message.
				ServiceContainer.Logger.LogMessage(string.Format("Version {0} could not be checked at {1}: {2}", version, url, e.Message), MsgLevel.Warn);
				return null;
			}
		}
	}
}
