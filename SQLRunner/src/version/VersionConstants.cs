namespace SQLRunner.version
{
	/// <summary>
	/// Contains some helpful constants related to releases/builds.
	/// </summary>
	internal class VersionConstants
	{
		#region Constructors

		public VersionConstants( )
		{
		}

		#endregion

		/// <summary>
		/// Month and year of this release of SQLRunner.
		/// </summary>
		public static string SQLRunnerMonthYear = "Aug - 2009";
	}
}
