/*
 * Prints a version banner, parses the arguments with LineParser, runs them through LineController
 * and turns the result into the process exit code.
 */
using System;
using SQLRunnerLib.Util;

namespace SQLRunnerCommand
{
    class MainClass
    {
        [STAThread]
        static int Main(string[] args)
        {
            // If no loaded assembly's name starts with this prefix, the version line is skipped.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                if (assembly.FullName.StartsWith("SQLRunnerCommand"))
                {
                    Console.WriteLine(string.Format("SQL Server Runner - [{0}]", assembly.GetName().Version.ToString()));
                    break;
                }

            Console.WriteLine("http://www.sqlrunner.example/");
            var lp = new LineParser(args);

            var lc = new SQLRunnerLib.Util.LineController();
            var ec = lc.start(lp);

            // The controller's code is returned only when the Warning flag is set in the parsed
            // error level; otherwise the process exits with 0.
            if ((lp.ErrorLevel & SQLRunnerLib.ErrorLevel.Warning) == SQLRunnerLib.ErrorLevel.Warning)
            {
                return ec;
            }
            else
            {
                return 0;
            }
        }
    }
}
