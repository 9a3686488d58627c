/*
 * Connects the main form to the SQL script runner and to the project model. RefreshSQLProject and
 * OpenSQLProject build or load an SQLProject from the folder list, and WriteProperties saves
 * connection settings per server. runScripts hands the current Project to a runner created by
 * ServiceContainer and runs it on a background thread. The runner's events arrive on that thread
 * and reach the form through BeginInvoke or Invoke, using delegates that the constructor binds to
 * the form's methods. _scriptExecution is shared by runScripts, CancelRunner and AbortRunner.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Configuration;
using System.Xml.Serialization;
using System.Text;
using System.Threading;
using SqlRunner.Events;
using SQLRunnerLib.Project;
using SQLRunnerLib.Services;
using SQLRunnerLib.Util;
using SQLServices.Runners;
using SQLServices.Log;

namespace SqlRunner
{
	public partial class FormMainController
	{
		
		/// <summary>
		/// The controller creates this form and passes itself to it. Replacing the form through
		/// FormInstance does not rebind the handler delegates, which stay bound to the form built
		/// in the constructor.
		/// </summary>
		private FormMain formInstance;
		
		/// <summary>
		/// Static, so one value is shared by all instances. WriteProperties saves it as the "path"
		/// setting of the chosen server.
		/// </summary>
		public static string LastPath = "";

		private ArrayList folderList;
		public ArrayList FolderList
		{
			get { return folderList; }
			set { folderList = value; }
		}

		private SQLProject _project;
		public SQLProject Project
		{
			get { return _project; }
			set { _project = value; }
		}

		/// <summary>
		/// These delegates are built once and handed to BeginInvoke or Invoke, so calls raised on
		/// the runner thread execute the form's methods on its UI thread.
		/// </summary>
		private readonly AddLogEventHandler addLogEvent;
		private readonly SuccessScriptHandler scriptRunEvent;
		private readonly ErrorScriptHandler scriptErrorEvent;
	    private readonly AddMessageHandler addMessageEvent;
	    private readonly AppStatusChangedHandler appStatusChanged;
        private readonly ProjectStatusChangedHandler projectStatusChanged;
	    public FormMainController()
		{
			formInstance = new FormMain(this);
			addMessageEvent = new AddMessageHandler(formInstance.setComment);
			scriptErrorEvent = new ErrorScriptHandler(formInstance.increaseErrorCounter);
			scriptRunEvent = new SuccessScriptHandler(formInstance.increaseTotalCounter);
			addLogEvent = new AddLogEventHandler(formInstance.addLog);
		    appStatusChanged = new AppStatusChangedHandler(formInstance.changeAppStatus);
            projectStatusChanged = new ProjectStatusChangedHandler(formInstance.changeProjectStatus);
		}

		public FormMain FormInstance
		{
			set { formInstance = value; }
			get { return formInstance; }
		}

		public int TotalFiles()
		{
			return SQLProject.FilesInProject(Project).Count;
		}

        /// <summary>
        /// Refreshes project folders (in the UI)
        /// </summary>
		public void RefreshProject()
		{
			// With no project loaded, nothing happens and the form's folder list keeps its current
			// entries.
			if (Project != null)
			{
				formInstance.clearFolders();
				foreach (Folder folder in Project.Folders)
				{
					formInstance.addFolder(folder.Path, folder.IncludeAllSubFolders);
				}
			}
		}
	
		/// <summary>
		/// Holds the thread of the latest run. Each runScripts call replaces it, and the cancel and
		/// abort methods act only on that thread.
		/// </summary>
		private Thread _scriptExecution = null;
		/// <summary>
		/// Runs scripts
		/// </summary>
		public void runScripts()
		{
			IRunner runner = ServiceContainer.CreateRunner(Project);
			// Handlers are attached before the thread starts, so notifications from the first
			// script are not missed.
			HookEvents(runner);
			runner.ConnectionMgrType = formInstance.ConnectionMgrMode;
			ServiceContainer.Logger.LogMessage("frmMainHelper - runScripts method was called");
			// RunScriptsAsync executes on this thread, so every On... handler below runs off the
			// UI thread.
			_scriptExecution = new Thread(new ThreadStart(runner.RunScriptsAsync));
			_scriptExecution.Name = "Runner";
			_scriptExecution.IsBackground = true; //Kills the thread when app closes
			_scriptExecution.Start();
		}

        /// <summary>
        /// Reads properties from an XML file
        /// </summary>
		public RunnerProperties ReadProperties(FileSystemInfo file)
		{
			XmlSerializer ser = new XmlSerializer(typeof(RunnerProperties));
			// FileMode.Open throws if the file is missing. The stream is closed even when
			// deserialization throws.
			using (FileStream fs = new FileStream(file.FullName, FileMode.Open))
			{
				return (RunnerProperties)ser.Deserialize(fs);
			}
		}

		public void WriteProperties(RunnerSettings runnerSettings, string serverName, string databaseName, 
									string userId)
		{
			// Settings are keyed by server name. An existing entry for the server is updated in
			// place. Otherwise a new entry is added with four properties: servername filled in and
			// the other three blank.
			RunnerProperties properties = runnerSettings.FindSetPropertiesByKeyField(serverName);
			if(properties == null)
			{
				properties = new RunnerProperties();
				
				ArrayList list = new ArrayList(4);
				
				RunnerProperty property = new RunnerProperty("servername", serverName);
				list.Add(property);

				property = new RunnerProperty("databasename");
				list.Add(property);

				property = new RunnerProperty("uid");
				list.Add(property);

				property = new RunnerProperty("path");
				list.Add(property);

				properties.Items = (RunnerProperty[])list.ToArray(typeof(RunnerProperty));
				
				runnerSettings.Properties.Add(properties);
			}
			// These lookups rely on the entry holding properties with these names; a new entry has
			// them because it was just built above.
			properties.FindProperty("databasename").value = databaseName;
			properties.FindProperty("uid").value = userId;
			properties.FindProperty("path").value = LastPath;
			// Marks servername as the key field and this server as the default, then writes all
			// settings to the file named by the RunnerPropertiesFile app setting.
			runnerSettings.key = "servername";
			runnerSettings.defaultProperties = serverName;
			runnerSettings.Serialize(ConfigurationSettings.AppSettings["RunnerPropertiesFile"]);
		}

		/// <summary>
		/// Folders that no longer exist are reported in a message box and skipped. The checked
		/// state of each item becomes the ScriptFolder's second argument.
		/// </summary>
		public ArrayList GetFolderList(CheckedListBox folders, IWin32Window sender)
		{
			ArrayList list = new ArrayList();
			foreach(Object folder in folders.Items)
			{
				DirectoryInfo dir = new DirectoryInfo(folder.ToString());
				if(dir.Exists)
				{
					ScriptFolder scrFolder = new ScriptFolder(dir, folders.CheckedItems.Contains(folder));
					list.Add(scrFolder);
				}else
				{
					MessageBox.Show(sender, string.Format("The {0} does not exists", folder));
				}
			}
			return list;
		}

        /// <summary>
        /// Creates or reads project based on the folders, and then returns it.
        /// </summary>
		public SQLProject RefreshSQLProject(CheckedListBox folders, IWin32Window sender) 
		{
			// A new project starts with the "sql" extension. An existing project keeps its
			// extensions; only its Folders list is replaced.
			if(Project == null)
			{
				Project = new SQLProject();
				Project.Extensions.Add("sql");
			}
			// Folders are rebuilt from scratch on each call, so entries removed from the list box
			// disappear from the project.
			Project.Folders = new ArrayList(folders.Items.Count);
			foreach(Object folder in folders.Items)
			{
				DirectoryInfo dir = new DirectoryInfo(folder.ToString());
				if(dir.Exists)
				{
					Folder fld = new Folder();
					fld.Path = dir.FullName;
					fld.IncludeAllFiles = true;
					fld.IncludeAllSubFolders = folders.CheckedItems.Contains(folder);
					// Checked folders get their whole subtree expanded now. Unchecked folders get
					// no child entries.
					if(fld.IncludeAllSubFolders)
					{
						AddSubfolders(dir, fld);
					}
					Project.Folders.Add(fld);
				}else
				{
					MessageBox.Show(sender, string.Format("The {0} does not exists", folder));
				}
			}
			return Project;
		}
		
		public void OpenSQLProject(String fileName, IWin32Window sender)
		{
			// Replaces the current project entirely, then reloads the form's folder list from it.
			Project = SQLProject.Deserialize(fileName);
			FormInstance.clearFolders();
			foreach (Folder folder in Project.Folders)
			{
				FormInstance.addFolder(folder.Path, folder.IncludeAllSubFolders);
			}
		}

		/// <summary>
		/// Walks a chain of IPathItem links. At each level it reuses the node with the matching
		/// name or adds one, then descends through NextNode, and returns the node for the last
		/// item. For example, path a→b on an empty tree adds "a", adds "b" under it, and returns
		/// "b".
		/// </summary>
		public TreeNode GetParentNode(TreeNodeCollection nodes, IPathItem item)
		{
			TreeNode node = FindNodeByName(nodes, item);
			if(node == null)
			{
				node = nodes.Add(item.Name);
			}
			if(item.NextNode != null)
			{
				return GetParentNode(node.Nodes, item.NextNode);
			}
			return node;
		}

		private void HookEvents(IRunner runner)
		{
			runner.ProgressMsgCreated += new ProgressMsgCreatedEventHandler(OnProgressMsgCreated);
			runner.ScriptExecError += new ScriptExecErrorEventHandler(OnScriptExecError);
			runner.ScriptExecuted += new ScriptExecutedEventHandler(OnScriptExecuted);
			runner.ExecutionFinished += new ExecutionFinishedEventHandler(OnExecutionFinished);
		}
		
		private void UnHookEvents(IRunner runner)
		{
			runner.ProgressMsgCreated -= new ProgressMsgCreatedEventHandler(OnProgressMsgCreated);
			runner.ScriptExecError -= new ScriptExecErrorEventHandler(OnScriptExecError);
			runner.ScriptExecuted -= new ScriptExecutedEventHandler(OnScriptExecuted);
			runner.ExecutionFinished -= new ExecutionFinishedEventHandler(OnExecutionFinished);
		}

		private void OnScriptExecError(object sender, SQLServices.Runners.Events.ScriptExecutionErrorEventArgs e)
		{
			// An error counts toward both the error counter and the total counter. The value
			// returned by EventLogger.AddError becomes addLog's argument.
			FormInstance.BeginInvoke(scriptErrorEvent);
			FormInstance.BeginInvoke(scriptRunEvent);
			object[] args = new object[] {ServiceContainer.EventLogger.AddError(e.FileName, e.ErrorMsg)};
			ServiceContainer.Logger.LogMessage(
				string.Format("Script Error - File: [{0}]: {1}", e.FileName, e.ErrorMsg), MsgLevel.FATAL);

			FormInstance.BeginInvoke(addLogEvent, args);
		}
		
		private void OnProgressMsgCreated(object sender, SQLServices.Runners.Events.ProgressMsgCreatedEventArgs e)
		{
			ServiceContainer.Logger.LogMessage(e.Message, MsgLevel.FATAL);
			
			// The second array element is an empty object array, passed as setComment's second
			// parameter.
			FormInstance.BeginInvoke(addMessageEvent, new object[]{e.Message, new object[0]});
        }

		private void OnScriptExecuted(object sender, SQLServices.Runners.Events.ScriptExecutedEventArgs e)
		{
			ServiceContainer.Logger.LogMessage(string.Format("Runner - script {0} was executed", e.FileName));
			FormInstance.BeginInvoke(scriptRunEvent);
			// A success increments only the total counter, then the log entry returned by AddOk is
			// sent to addLog.
			FormInstance.BeginInvoke(addLogEvent, new object[]{ServiceContainer.EventLogger.AddOk(e.FileName)});
		}

        /// <summary>
        /// Opens the connection, fills the dbNames combo with the database names.
        /// </summary>
		public void ConnectToSql(ComboBox comboBox, string server, string userName, string password, bool trusted,
							     RunnerProperties properties)
		{
			// The combo is cleared only after the connection opens, so if OpenConnection throws,
			// the combo keeps its previous list.
			ServiceContainer.SQLConnection.OpenConnection(server, userName, password, trusted);
			comboBox.Items.Clear();
			comboBox.Items.AddRange(ServiceContainer.SQLConnection.ListOfDatabases().ToArray());
			FindDefaultDatabase(properties, comboBox);
		}

		private TreeNode FindNodeByName(TreeNodeCollection coll, IPathItem path)
		{
			if(coll == null) 
				return null;
			foreach (TreeNode node in coll)
			{
				// Only nodes that already have children can match. A leaf with the same text is
				// not reused, so GetParentNode adds a sibling with the same name.
				if(node.Nodes.Count > 0 && node.Text.Equals(path.Name))
					return node;
			}
			return null;
		}

		/// <summary>
		/// Splits the phrases at square brackets and joins the parts with line breaks
		/// </summary>
		public StringBuilder ParseErrorMessage(string[] strPhrases)
		{
			StringBuilder errorMsg = new StringBuilder();
			char[] newLine = {'\r', '\n'};
			for (int i = 0; i < strPhrases.Length; i++)
			{
				char[] brackets = {'[', ']'};
				string[] words = strPhrases[i].Split(brackets);
				for (int j = 0; j < words.Length; j++)
				{
					if(errorMsg.Length > 0 && words[j].Length > 0)
						errorMsg.Append(newLine);
					errorMsg.Append(words[j]);
				}
			}
			return errorMsg;
		}

		/// <summary>
		/// Items must be DirectoryInfo objects. Paths are lowercased before the duplicate check, so
		/// paths that differ only in case collapse into one. Each added folder marks the project
		/// Dirty through a synchronous Invoke.
		/// </summary>
		public void AddFolders(ArrayList folders, CheckedListBox listBox)
		{
			for (int i = 0; i < folders.Count; i++)
			{
				string strFold = ((DirectoryInfo)folders[i]).FullName;
				if(!listBox.Items.Contains(strFold.ToLower()))
				{
					listBox.Items.Add(strFold.ToLower());
					FormInstance.Invoke(projectStatusChanged, new object[]{UserInterfaceStatus.Status.Dirty});
				}
			}
		}

		public void CancelRunner()
		{
			// Does nothing when no run was started or the last run has ended. Interrupt raises
			// ThreadInterruptedException only when the thread blocks in a wait, sleep or join;
			// until then it stays pending.
			if(_scriptExecution != null && _scriptExecution.IsAlive)
			{
				ServiceContainer.Logger.LogMessage("Script batch execution was cancelled by the user", MsgLevel.FATAL);
				_scriptExecution.Interrupt();
                FormInstance.Invoke(appStatusChanged, new object[]{UserInterfaceStatus.Status.Cancel});
			}
		}

		public void AbortRunner()
		{
			if(_scriptExecution != null && _scriptExecution.IsAlive)
			{
				ServiceContainer.Logger.LogMessage("Script batch execution was aborted by the application", MsgLevel.FATAL);
                // Abort raises ThreadAbortException in the runner thread. Afterwards the form is
                // set to the cancelled state and its previous folder status is restored.
                _scriptExecution.Abort();
                FormInstance.Invoke(appStatusChanged, new object[]{UserInterfaceStatus.Status.Cancel});
			    FormInstance.Invoke(projectStatusChanged, new object[] {FormInstance.PrevFolderStatus});
			}
		}

		private void FindDefaultDatabase(RunnerProperties properties, ComboBox cmbDatabases)
		{
			// The saved database name is selected when the list contains it. Otherwise the first
			// item is selected, and an empty list leaves the selection unchanged.
			if(properties != null)
			{
				RunnerProperty property = properties.FindProperty("databasename");
				string databaseName = null;
				if(property != null)
				{
					databaseName = property.value;
				}
				if(databaseName != null && cmbDatabases.Items.Contains(databaseName))
				{
					cmbDatabases.SelectedIndex = cmbDatabases.Items.IndexOf(databaseName);
					return;
				}
			}
			if(cmbDatabases.Items.Count > 0)
			{
				cmbDatabases.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Recursive: every subdirectory at any depth becomes a nested Folder that includes all
		/// files and subfolders. An unreadable directory makes GetDirectories throw, which ends the
		/// whole refresh.
		/// </summary>
		private void AddSubfolders(DirectoryInfo dir, Folder folder)
		{
			DirectoryInfo[] subDir = dir.GetDirectories();
			foreach (DirectoryInfo info in subDir)
			{
				Folder fld = new Folder();
				fld.Path = info.FullName;
				fld.IncludeAllFiles = true;
				fld.IncludeAllSubFolders = true;
				AddSubfolders(info, fld);
				folder.Folders.Add(fld);
			}
		}
	
      
	}
}
