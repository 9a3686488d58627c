#region using

using System.Xml.XPath;

using SQLRunnerDMO.Data;
using SQLLog4net;

#endregion

namespace SQLRunnerLib.Runners
{
    /// <summary>
    /// Parameterless, so listeners learn only that a script ran, not which one.
    /// </summary>
    public delegate void ScriptRun();
    /// <summary>
    /// Carries no error details; handlers get only the failure signal.
    /// </summary>
    public delegate void ScriptWithError();
}
