using System;
using System.Windows.Forms;
using SQLRunnerLib.Util;

namespace SQLRunner
{
	/// <summary>
	/// Summary description for MainClass.
	/// </summary>
	public class MainClass
	{
		#region Constructor

		/// <summary>
		/// The private constructor keeps this class from being created; it only hosts the static
		/// entry point.
		/// </summary>
		private MainClass()
		{
		}

		#endregion

		#region Public Members

		/// <summary>
		/// This is the starting point for the application, when it is started using 
		/// an Executable file (SQLRunner.exe)
		/// </summary>
		/// <param name="args"></param>
		[STAThread]
		static void Main(string[] args)
		{
			//Create a new instance of FormMainController
			//It will control our Main Form
			SqlRunner.FormMainController controller = new SqlRunner.FormMainController();

			//If any parameters entered, and one of them is the Project
			//load the project in a new instance
			if(args.Length > 0)
			{
				LineParser lineParser = new LineParser(args);

				// Without a project argument the form opens with no project.
				if(lineParser.IsProjectAvailable)
				{
					// The project is set and refreshed before Application.Run, so the form shows
					// it when it first appears.
					controller.Project = lineParser.Project;
					controller.RefreshProject();
				}
			}

			Application.Run(controller.FormInstance);
					
		}


		#endregion


	}
}
