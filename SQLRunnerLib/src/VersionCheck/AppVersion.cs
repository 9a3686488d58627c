/*
 * Holds a four-part version in public fields for XML reading. Two values are compared by turning
 * both into System.Version, which orders Major, Minor, Build and Revision in turn.
 */
using System;

namespace SQLRunnerLib.VersionCheck
{
	/// <summary>
	/// A version number as the version document holds it; compares part by part.
	/// </summary>
	public class AppVersion : IComparable
	{
		public int Major;
		public int Minor;
		public int Build;
		public int Revision;

		public int CompareTo(object obj)
		{
			return TransformToSystemVersion(this).CompareTo(TransformToSystemVersion((AppVersion)obj));
		}

		public static AppVersion ConvertFromSystemVersion(Version version)
		{
			AppVersion result = new AppVersion();
			result.Major = version.Major;
			result.Minor = version.Minor;
			// System.Version gives -1 for parts it lacks; for example, 2.1 has Build -1. Clamping
			// to 0 keeps the four-part Version constructor, which rejects negative parts, from
			// throwing.
			result.Build = Math.Max(version.Build, 0);
			result.Revision = Math.Max(version.Revision, 0);
			return result;
		}

		public static Version TransformToSystemVersion(AppVersion version)
		{
			return new Version(version.Major, version.Minor, version.Build, version.Revision);
		}
	}
}
