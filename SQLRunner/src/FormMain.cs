/*
 * Implements the main SQL Runner window, which collects server login details, a database and an
 * ordered list of script folders, then passes execution to a FormMainController and shows its
 * progress. Control availability is driven by two status values. ApplicationStatus pushes each
 * change through applicationGroups, and ProjectStatus pushes its changes through folderGroups;
 * both sets of groups are wired up by SetGroups when the form loads. The controller calls back
 * into internal members such as increaseTotalCounter, addLog, setComment and changeAppStatus to
 * update counters, the status bar and the script tree. Projects are opened and saved as .sqlrunner
 * files through the controller's SQLProject. A splash screen runs on its own thread and closes
 * once the form first becomes visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.IO;

using SQLRunnerLib.GUI;
using SQLRunnerLib.Services;
using SQLRunnerLib.Util;
using SQLServices.Log;
using SqlRunner.Readers;
using SqlRunner.UserInterfaceStatus;
using SQLServices.TransMgr;


namespace SqlRunner
{

    /// <summary>
    /// Main application window.
    /// </summary>
    public class FormMain : Form
    {
        #region components
        private System.Windows.Forms.FolderBrowserDialog fBrowser;
        private System.Windows.Forms.StatusBar stsBar;
        private System.Windows.Forms.StatusBarPanel txtComment;
        private System.Windows.Forms.StatusBarPanel txtTotal;
        private System.Windows.Forms.StatusBarPanel txtTotalErrors;
        private System.Windows.Forms.StatusBarPanel txtElapsedTime;
        private System.Windows.Forms.Label lblServer;
        private System.Windows.Forms.GroupBox grpDB;
        private System.Windows.Forms.GroupBox grpUser;
        private System.Windows.Forms.TextBox txtPwd;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.CheckBox chkTrusted;
        private System.Windows.Forms.GroupBox grpLogin;
        private System.Windows.Forms.Button btOpenDB;
        private System.Windows.Forms.ComboBox cmbDatabases;
        private System.Windows.Forms.Label lblDatabase;
        private System.Windows.Forms.Button btnConn;
        private System.Windows.Forms.GroupBox grpSQLPath;
        private System.Windows.Forms.Button btnFolder;
        private System.Windows.Forms.GroupBox grpRun;
        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.GroupBox grpScriptList;
        private System.Windows.Forms.TreeView treeScripts;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.MainMenu mnuMain;
        private System.Windows.Forms.MenuItem mnuFile;
        private System.Windows.Forms.MenuItem mnuReset;
        private System.Windows.Forms.MenuItem mnuSeparatorExit;
        private System.Windows.Forms.MenuItem mnuExit;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckedListBox lstFolders;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnClearFolders;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.CheckBox chkSubFolders;
        private System.Windows.Forms.GroupBox grpEvent;
        private System.Windows.Forms.Button btnSQL;
        private System.Windows.Forms.TextBox txtEventError;
        private System.Windows.Forms.TextBox txtEventName;
        private System.Windows.Forms.Panel progressPane;
        private System.Windows.Forms.PictureBox progressPict;
        private System.Windows.Forms.ProgressBar progressBar;
        /// <summary>
        /// Assigned in the constructor, not in InitializeComponent. It is created on the components
        /// container, so Dispose releases it along with the menu and tooltip. Its Enabled state is
        /// switched by the Executing and Cancel status groups set up in SetGroups.
        /// </summary>
        private readonly SqlRunner.controls.TimerExtended timerExecution;
        private System.Windows.Forms.ComboBox cmbServer;
        private System.Windows.Forms.MenuItem mnuHelp;
        private System.Windows.Forms.MenuItem mnuAbout;
        private System.Windows.Forms.Button btnAbort;
        private System.Windows.Forms.MenuItem mnuOpen;
        private System.Windows.Forms.MenuItem mnuSave;
        private System.Windows.Forms.MenuItem mnuSaveAs;
        private System.Windows.Forms.MenuItem mnuSeparatorSave;
        private System.Windows.Forms.OpenFileDialog openFile;
        private System.Windows.Forms.SaveFileDialog saveFile;
        #endregion

        #region Enum Declarations
        /// <summary>
        /// Icon to assign to nodes.
        /// </summary>
        private enum IconList
        {
            /// <summary>
            /// Icon to assign to successful executed folders
            /// </summary>
            Folder,
            /// <summary>
            /// Icon to assign to folders with one or more scripts with errors
            /// </summary>
            Folder_Cancelled,
            /// <summary>
            /// Icon to assign to successful executed sql scripts
            /// </summary>
            File,
            /// <summary>
            /// Icon to assign to scripts with errors
            /// </summary>
            File_Cancelled,
            /// <summary>
            /// Icon to assign to folder being processed
            /// </summary>
            Folder_Open,
            /// <summary>
            /// Icon to assign to a folder which is being processed and a script within the folder raised an error
            /// </summary>
            Folder_Open_Cancelled
        }
        #endregion

        #region class member declaration
        /// <summary>
        /// Static and shared between the UI thread and the splash thread. StartSplash sets it on
        /// the splash thread, and CloseSplash clears it on the UI thread after the form first
        /// becomes visible. While it is non-null, OnVisibleChanged treats the splash as still open.
        /// </summary>
        static private frmSplash splashForm;
        /// <summary>
        /// Static field that holds the new-version window created by AsyncCheckVersion. That window
        /// runs its own message loop on the callback thread.
        /// </summary>
        static private frmCheckNewVersion checkVersionForm;

        /// <summary>
        /// Assigned in frmMain_Load, either deserialized from the properties file or created empty.
        /// btnConn_Click, btnFolder_Click and btnRun_Click all read from it. btnRun_Click also
        /// writes the current server, database and user into it through the controller before each
        /// run.
        /// </summary>
        private RunnerSettings AppSettings;

        /// <summary>
        /// Backing field for ApplicationStatus. Code that changes the state goes through the
        /// property so that applicationGroups is updated. FormMain_Closing and btnAbort_Click read
        /// this field directly.
        /// </summary>
        private UserInterfaceStatus.Status applicationStatus = UserInterfaceStatus.Status.Initial;
        /// <summary>
        /// Holds the control groups for connection and execution states. They are filled by
        /// SetGroups and re-evaluated whenever ApplicationStatus is set.
        /// </summary>
        private readonly UserInterfaceStatus.Groups applicationGroups = new UserInterfaceStatus.Groups();
        /// <summary>
        /// Backing field for ProjectStatus, which tracks whether the folder list has unsaved
        /// changes (Dirty) or matches the last new, open or save (Initial).
        /// </summary>
        private UserInterfaceStatus.Status projectStatus = UserInterfaceStatus.Status.Initial;
        /// <summary>
        /// Holds the project status that was in force before the most recent ProjectStatus change.
        /// It is exposed read-only through PrevFolderStatus.
        /// </summary>
        private UserInterfaceStatus.Status prevFolderStatus = UserInterfaceStatus.Status.Initial;
        private readonly UserInterfaceStatus.Groups folderGroups = new UserInterfaceStatus.Groups();
        /// <summary>
        /// Counts scripts reported as failed in the current run. btnRun_Click resets it to zero,
        /// and the controller increments it through increaseErrorCounter.
        /// </summary>
        private int errorCounter = 0;
        /// <summary>
        /// Counts scripts processed in the current run. It also drives progressBar.Value through
        /// updateCounters.
        /// </summary>
        private int totalCounter = 0;
        /// <summary>
        /// Set only by the FormMain(FormMainController) constructor. Almost every handler calls
        /// through it, so the form must be created with that constructor.
        /// </summary>
        private readonly FormMainController controller;
        /// <summary>
        /// The six icons are loaded from the images folder under the application start path while
        /// fields are initialized. A missing .ico file makes the Icon constructor throw, so the
        /// form cannot be built without them.
        /// </summary>
        private readonly Icon I_FOLDER = new Icon(Path.Combine(Application.StartupPath, @"images\folder.ico"));
        private readonly Icon I_FOLDER_C = new Icon(Path.Combine(Application.StartupPath, @"images\folder_cancelled.ico"));
        private readonly Icon I_FOLDER_OPEN = new Icon(Path.Combine(Application.StartupPath, @"images\folder_open.ico"));
        private readonly Icon I_FOLDER_OPEN_C = new Icon(Path.Combine(Application.StartupPath, @"images\folder_open_cancelled.ico"));
        private readonly Icon I_FILE = new Icon(Path.Combine(Application.StartupPath, @"images\sqlfile.ico"));
        private readonly Icon I_FILE_C = new Icon(Path.Combine(Application.StartupPath, @"images\sqlfile_cancelled.ico"));
        private System.Windows.Forms.MenuItem mnuNew;
        private System.Windows.Forms.MenuItem mnuConnMgr;
        private System.Windows.Forms.MenuItem mnuOptimisticMgr;
        private System.Windows.Forms.MenuItem mnuPessimisticMgr;
        private System.Windows.Forms.MenuItem mnuStrictMgr;
        private System.Windows.Forms.MenuItem mnuCommitMgr;
        private System.Windows.Forms.MenuItem mnuRollbackMgr;
        private System.Windows.Forms.StatusBarPanel txtConnMgrMode;
        private System.Windows.Forms.Button btnSearch;
        /// <summary>
        /// Starts as Pessimistic to match mnuPessimisticMgr.Checked and the initial status bar
        /// text. After that, only setConnMgr changes it.
        /// </summary>
        private ConnectionMgrType _connMgrType = ConnectionMgrType.PessimisticConnMgr;
        #endregion

        #region constructors & destructors
        /// <summary>
        /// Initializes default top form
        /// </summary>
        public FormMain()
        {
            // Starts the splash screen on a separate thread before the rest of the form is built.
            // StartSplash calls Application.Run there, which gives the splash its own message loop
            // while this thread keeps constructing the form.
            Thread th = new Thread(new ThreadStart(StartSplash));
            th.Start();
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Images must be added in the same order as the IconList enum, because node icons are
            // set by casting enum values to indices. For example, File_Cancelled is 3 and must be
            // I_FILE_C, the fourth image added.
            treeScripts.ImageList = new ImageList();
            treeScripts.ImageList.Images.Add(I_FOLDER);
            treeScripts.ImageList.Images.Add(I_FOLDER_C);
            treeScripts.ImageList.Images.Add(I_FILE);
            treeScripts.ImageList.Images.Add(I_FILE_C);
            treeScripts.ImageList.Images.Add(I_FOLDER_OPEN);
            treeScripts.ImageList.Images.Add(I_FOLDER_OPEN_C);

            // The timer's Tick updates the elapsed-time panel. SetGroups later enables the timer
            // only while the status is Executing or Cancel.
            timerExecution = new SqlRunner.controls.TimerExtended(components);
            timerExecution.Tick += new EventHandler(timerExecution_Tick);

            // Begins the version check asynchronously, so the constructor does not wait for the
            // network request.
            CheckForNewVersion();
            // Blocks the constructing thread for two seconds. The form cannot become visible
            // before the constructor returns, and OnVisibleChanged is what closes the splash, so
            // the splash stays up for at least this long.
            Thread.Sleep(2000);

        }

        /// <summary>
        /// Initializes form setting its controller to the one passed as parameter
        /// </summary>
        /// <param name="controller">Form controller</param>
        public FormMain(FormMainController controller)
            : this()
        {
            // Links the form and controller in both directions. The controller receives this
            // instance so it can call the internal update methods during a run.
            this.controller = controller;
            controller.FormInstance = this;
        }
        #endregion

        #region Dispose - Removes class-owned resources
        /// <summary>
        /// Relases the resources used by the form.
        /// </summary>
        /// <param name="disposing">True releases unmanaged and managed resources. False releases only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // On disposing, the components container releases everything registered with it,
            // including timerExecution, the tooltip and the main menu.
            if (disposing)
            {
                //Dispose the components owned by the container.
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.fBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.grpDB = new System.Windows.Forms.GroupBox();
            this.lblDatabase = new System.Windows.Forms.Label();
            this.cmbDatabases = new System.Windows.Forms.ComboBox();
            this.btOpenDB = new System.Windows.Forms.Button();
            this.stsBar = new System.Windows.Forms.StatusBar();
            this.txtComment = new System.Windows.Forms.StatusBarPanel();
            this.txtConnMgrMode = new System.Windows.Forms.StatusBarPanel();
            this.txtTotal = new System.Windows.Forms.StatusBarPanel();
            this.txtTotalErrors = new System.Windows.Forms.StatusBarPanel();
            this.txtElapsedTime = new System.Windows.Forms.StatusBarPanel();
            this.grpLogin = new System.Windows.Forms.GroupBox();
            this.cmbServer = new System.Windows.Forms.ComboBox();
            this.btnConn = new System.Windows.Forms.Button();
            this.chkTrusted = new System.Windows.Forms.CheckBox();
            this.grpUser = new System.Windows.Forms.GroupBox();
            this.txtPwd = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.lblUser = new System.Windows.Forms.Label();
            this.lblServer = new System.Windows.Forms.Label();
            this.grpSQLPath = new System.Windows.Forms.GroupBox();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnClearFolders = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.lstFolders = new System.Windows.Forms.CheckedListBox();
            this.btnFolder = new System.Windows.Forms.Button();
            this.chkSubFolders = new System.Windows.Forms.CheckBox();
            this.grpRun = new System.Windows.Forms.GroupBox();
            this.progressPane = new System.Windows.Forms.Panel();
            this.btnAbort = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.progressPict = new System.Windows.Forms.PictureBox();
            this.btnRun = new System.Windows.Forms.Button();
            this.grpScriptList = new System.Windows.Forms.GroupBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.treeScripts = new System.Windows.Forms.TreeView();
            this.mnuMain = new System.Windows.Forms.MainMenu(this.components);
            this.mnuFile = new System.Windows.Forms.MenuItem();
            this.mnuNew = new System.Windows.Forms.MenuItem();
            this.mnuOpen = new System.Windows.Forms.MenuItem();
            this.mnuSave = new System.Windows.Forms.MenuItem();
            this.mnuSaveAs = new System.Windows.Forms.MenuItem();
            this.mnuSeparatorSave = new System.Windows.Forms.MenuItem();
            this.mnuReset = new System.Windows.Forms.MenuItem();
            this.mnuSeparatorExit = new System.Windows.Forms.MenuItem();
            this.mnuExit = new System.Windows.Forms.MenuItem();
            this.mnuConnMgr = new System.Windows.Forms.MenuItem();
            this.mnuOptimisticMgr = new System.Windows.Forms.MenuItem();
            this.mnuPessimisticMgr = new System.Windows.Forms.MenuItem();
            this.mnuStrictMgr = new System.Windows.Forms.MenuItem();
            this.mnuCommitMgr = new System.Windows.Forms.MenuItem();
            this.mnuRollbackMgr = new System.Windows.Forms.MenuItem();
            this.mnuHelp = new System.Windows.Forms.MenuItem();
            this.mnuAbout = new System.Windows.Forms.MenuItem();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnSQL = new System.Windows.Forms.Button();
            this.grpEvent = new System.Windows.Forms.GroupBox();
            this.txtEventError = new System.Windows.Forms.TextBox();
            this.txtEventName = new System.Windows.Forms.TextBox();
            this.openFile = new System.Windows.Forms.OpenFileDialog();
            this.saveFile = new System.Windows.Forms.SaveFileDialog();
            this.btnSearch = new System.Windows.Forms.Button();
            this.grpDB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtComment)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtConnMgrMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtTotal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtTotalErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtElapsedTime)).BeginInit();
            this.grpLogin.SuspendLayout();
            this.grpUser.SuspendLayout();
            this.grpSQLPath.SuspendLayout();
            this.grpRun.SuspendLayout();
            this.progressPane.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressPict)).BeginInit();
            this.grpScriptList.SuspendLayout();
            this.grpEvent.SuspendLayout();
            this.SuspendLayout();
            // 
            // fBrowser
            // 
            this.fBrowser.Description = "Select folder to run SQL scripts from";
            this.fBrowser.ShowNewFolderButton = false;
            // 
            // grpDB
            // 
            this.grpDB.Controls.Add(this.lblDatabase);
            this.grpDB.Controls.Add(this.cmbDatabases);
            this.grpDB.Controls.Add(this.btOpenDB);
            this.grpDB.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpDB.Enabled = false;
            this.grpDB.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpDB.Location = new System.Drawing.Point(0, 96);
            this.grpDB.Name = "grpDB";
            this.grpDB.Size = new System.Drawing.Size(608, 56);
            this.grpDB.TabIndex = 2;
            this.grpDB.TabStop = false;
            this.grpDB.Text = "SQL Database";
            // 
            // lblDatabase
            // 
            this.lblDatabase.Location = new System.Drawing.Point(8, 24);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new System.Drawing.Size(96, 24);
            this.lblDatabase.TabIndex = 15;
            this.lblDatabase.Text = "&DB name:";
            // 
            // cmbDatabases
            // 
            this.cmbDatabases.AccessibleDescription = "hrooo";
            this.cmbDatabases.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDatabases.Location = new System.Drawing.Point(104, 24);
            this.cmbDatabases.Name = "cmbDatabases";
            this.cmbDatabases.Size = new System.Drawing.Size(208, 21);
            this.cmbDatabases.TabIndex = 14;
            this.toolTip.SetToolTip(this.cmbDatabases, "Select the database to run the scripts");
            // 
            // btOpenDB
            // 
            this.btOpenDB.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btOpenDB.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOpenDB.Location = new System.Drawing.Point(472, 24);
            this.btOpenDB.Name = "btOpenDB";
            this.btOpenDB.Size = new System.Drawing.Size(128, 24);
            this.btOpenDB.TabIndex = 13;
            this.btOpenDB.Text = "&Open Database";
            this.toolTip.SetToolTip(this.btOpenDB, "Selects the database to run the scripts and allows to select the folders where to find the SQL scripts");
            this.btOpenDB.Click += new System.EventHandler(this.btOpenDB_Click);
            // 
            // stsBar
            // 
            this.stsBar.Location = new System.Drawing.Point(0, 461);
            this.stsBar.Name = "stsBar";
            this.stsBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.txtComment,
            this.txtConnMgrMode,
            this.txtTotal,
            this.txtTotalErrors,
            this.txtElapsedTime});
            this.stsBar.ShowPanels = true;
            this.stsBar.Size = new System.Drawing.Size(608, 16);
            this.stsBar.TabIndex = 4;
            this.stsBar.Text = "statusBar1";
            // 
            // txtComment
            // 
            this.txtComment.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.txtComment.Name = "txtComment";
            this.txtComment.Text = "Idle";
            this.txtComment.Width = 380;
            // 
            // txtConnMgrMode
            // 
            this.txtConnMgrMode.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.txtConnMgrMode.Name = "txtConnMgrMode";
            this.txtConnMgrMode.Text = "Connection Manager: Pessimistic";
            this.txtConnMgrMode.Width = 182;
            // 
            // txtTotal
            // 
            this.txtTotal.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.txtTotal.Name = "txtTotal";
            this.txtTotal.Width = 10;
            // 
            // txtTotalErrors
            // 
            this.txtTotalErrors.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.txtTotalErrors.Name = "txtTotalErrors";
            this.txtTotalErrors.Width = 10;
            // 
            // txtElapsedTime
            // 
            this.txtElapsedTime.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.txtElapsedTime.Name = "txtElapsedTime";
            this.txtElapsedTime.Width = 10;
            // 
            // grpLogin
            // 
            this.grpLogin.Controls.Add(this.cmbServer);
            this.grpLogin.Controls.Add(this.btnSearch);
            this.grpLogin.Controls.Add(this.btnConn);
            this.grpLogin.Controls.Add(this.chkTrusted);
            this.grpLogin.Controls.Add(this.grpUser);
            this.grpLogin.Controls.Add(this.lblServer);
            this.grpLogin.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpLogin.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpLogin.Location = new System.Drawing.Point(0, 0);
            this.grpLogin.Name = "grpLogin";
            this.grpLogin.Size = new System.Drawing.Size(608, 96);
            this.grpLogin.TabIndex = 4;
            this.grpLogin.TabStop = false;
            this.grpLogin.Text = "SQL Server";
            // 
            // cmbServer
            // 
            this.cmbServer.Location = new System.Drawing.Point(104, 24);
            this.cmbServer.Name = "cmbServer";
            this.cmbServer.Size = new System.Drawing.Size(168, 21);
            this.cmbServer.TabIndex = 3;
            this.cmbServer.Text = "localhost";
            this.toolTip.SetToolTip(this.cmbServer, "Enter here the SQL Server instance name");
            // 
            // btnConn
            // 
            this.btnConn.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnConn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnConn.Location = new System.Drawing.Point(472, 24);
            this.btnConn.Name = "btnConn";
            this.btnConn.Size = new System.Drawing.Size(128, 24);
            this.btnConn.TabIndex = 11;
            this.btnConn.Text = "&Connect to SQL Server";
            this.toolTip.SetToolTip(this.btnConn, "Connects to selected SQL Server");
            this.btnConn.Click += new System.EventHandler(this.btnConn_Click);
            // 
            // chkTrusted
            // 
            this.chkTrusted.Checked = true;
            this.chkTrusted.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTrusted.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkTrusted.Location = new System.Drawing.Point(8, 64);
            this.chkTrusted.Name = "chkTrusted";
            this.chkTrusted.Size = new System.Drawing.Size(232, 16);
            this.chkTrusted.TabIndex = 6;
            this.chkTrusted.Text = "Trusted Connection";
            this.toolTip.SetToolTip(this.chkTrusted, "If selected it uses the Authenticated Windows user name to connect to the SQL Server");
            this.chkTrusted.CheckedChanged += new System.EventHandler(this.chkTrusted_CheckedChanged);
            // 
            // grpUser
            // 
            this.grpUser.Controls.Add(this.txtPwd);
            this.grpUser.Controls.Add(this.lblPassword);
            this.grpUser.Controls.Add(this.txtUser);
            this.grpUser.Controls.Add(this.lblUser);
            this.grpUser.Enabled = false;
            this.grpUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpUser.Location = new System.Drawing.Point(280, 16);
            this.grpUser.Name = "grpUser";
            this.grpUser.Size = new System.Drawing.Size(184, 72);
            this.grpUser.TabIndex = 10;
            this.grpUser.TabStop = false;
            this.grpUser.Text = "User details";
            // 
            // txtPwd
            // 
            this.txtPwd.Location = new System.Drawing.Point(72, 44);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.PasswordChar = '*';
            this.txtPwd.Size = new System.Drawing.Size(104, 20);
            this.txtPwd.TabIndex = 10;
            this.toolTip.SetToolTip(this.txtPwd, "Password for selected SQL user");
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(8, 44);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(64, 24);
            this.lblPassword.TabIndex = 9;
            this.lblPassword.Text = "User &pwd:";
            // 
            // txtUser
            // 
            this.txtUser.Location = new System.Drawing.Point(72, 20);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(104, 20);
            this.txtUser.TabIndex = 8;
            this.toolTip.SetToolTip(this.txtUser, "SQL user name");
            // 
            // lblUser
            // 
            this.lblUser.Location = new System.Drawing.Point(8, 20);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(64, 24);
            this.lblUser.TabIndex = 7;
            this.lblUser.Text = "&User name:";
            // 
            // lblServer
            // 
            this.lblServer.Location = new System.Drawing.Point(8, 24);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new System.Drawing.Size(96, 24);
            this.lblServer.TabIndex = 2;
            this.lblServer.Text = "&Server name:";
            // 
            // grpSQLPath
            // 
            this.grpSQLPath.Controls.Add(this.btnDown);
            this.grpSQLPath.Controls.Add(this.btnUp);
            this.grpSQLPath.Controls.Add(this.btnClearFolders);
            this.grpSQLPath.Controls.Add(this.btnRemove);
            this.grpSQLPath.Controls.Add(this.lstFolders);
            this.grpSQLPath.Controls.Add(this.btnFolder);
            this.grpSQLPath.Controls.Add(this.chkSubFolders);
            this.grpSQLPath.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpSQLPath.Enabled = false;
            this.grpSQLPath.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpSQLPath.Location = new System.Drawing.Point(0, 152);
            this.grpSQLPath.Name = "grpSQLPath";
            this.grpSQLPath.Size = new System.Drawing.Size(608, 128);
            this.grpSQLPath.TabIndex = 9;
            this.grpSQLPath.TabStop = false;
            this.grpSQLPath.Text = "SQL Script files path";
            // 
            // btnDown
            // 
            this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDown.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDown.Location = new System.Drawing.Point(560, 88);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(40, 24);
            this.btnDown.TabIndex = 6;
            this.btnDown.Text = "Dwn";
            this.toolTip.SetToolTip(this.btnDown, "Move the selected folder down in the list");
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnUp.Location = new System.Drawing.Point(520, 88);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(40, 24);
            this.btnUp.TabIndex = 5;
            this.btnUp.Text = "Up";
            this.toolTip.SetToolTip(this.btnUp, "Move selected folder up in the list");
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnClearFolders
            // 
            this.btnClearFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearFolders.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnClearFolders.Location = new System.Drawing.Point(520, 64);
            this.btnClearFolders.Name = "btnClearFolders";
            this.btnClearFolders.Size = new System.Drawing.Size(80, 24);
            this.btnClearFolders.TabIndex = 4;
            this.btnClearFolders.Text = "Clear Folders";
            this.toolTip.SetToolTip(this.btnClearFolders, "Clear the folder list");
            this.btnClearFolders.Click += new System.EventHandler(this.btnClearFolders_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRemove.Location = new System.Drawing.Point(520, 40);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(80, 24);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "Remove";
            this.toolTip.SetToolTip(this.btnRemove, "Remove the selected folder from the list");
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // lstFolders
            // 
            this.lstFolders.AllowDrop = true;
            this.lstFolders.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lstFolders.Location = new System.Drawing.Point(16, 40);
            this.lstFolders.Name = "lstFolders";
            this.lstFolders.Size = new System.Drawing.Size(496, 64);
            this.lstFolders.TabIndex = 2;
            this.lstFolders.DragDrop += new System.Windows.Forms.DragEventHandler(this.lstFolders_DragDrop);
            this.lstFolders.DragEnter += new System.Windows.Forms.DragEventHandler(this.lstFolders_DragEnter);
            // 
            // btnFolder
            // 
            this.btnFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnFolder.Location = new System.Drawing.Point(520, 16);
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.Size = new System.Drawing.Size(80, 24);
            this.btnFolder.TabIndex = 0;
            this.btnFolder.Text = "Add";
            this.toolTip.SetToolTip(this.btnFolder, "Add a folder to the list");
            this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
            // 
            // chkSubFolders
            // 
            this.chkSubFolders.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkSubFolders.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSubFolders.Location = new System.Drawing.Point(19, 16);
            this.chkSubFolders.Name = "chkSubFolders";
            this.chkSubFolders.Size = new System.Drawing.Size(208, 24);
            this.chkSubFolders.TabIndex = 0;
            this.chkSubFolders.Text = "Check/Uncheck all folders in the list";
            this.toolTip.SetToolTip(this.chkSubFolders, "If a folder is checked the script files stored in subfolders are also executed");
            this.chkSubFolders.CheckedChanged += new System.EventHandler(this.chkSubFolders_CheckedChanged);
            // 
            // grpRun
            // 
            this.grpRun.Controls.Add(this.progressPane);
            this.grpRun.Controls.Add(this.btnRun);
            this.grpRun.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpRun.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpRun.Location = new System.Drawing.Point(0, 280);
            this.grpRun.Name = "grpRun";
            this.grpRun.Size = new System.Drawing.Size(608, 48);
            this.grpRun.TabIndex = 10;
            this.grpRun.TabStop = false;
            this.grpRun.Text = "Run scripts";
            // 
            // progressPane
            // 
            this.progressPane.Controls.Add(this.btnAbort);
            this.progressPane.Controls.Add(this.progressBar);
            this.progressPane.Controls.Add(this.progressPict);
            this.progressPane.Location = new System.Drawing.Point(8, 14);
            this.progressPane.Name = "progressPane";
            this.progressPane.Size = new System.Drawing.Size(448, 30);
            this.progressPane.TabIndex = 2;
            this.progressPane.Visible = false;
            // 
            // btnAbort
            // 
            this.btnAbort.Location = new System.Drawing.Point(360, 3);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(80, 24);
            this.btnAbort.TabIndex = 2;
            this.btnAbort.Text = "Cancel";
            this.toolTip.SetToolTip(this.btnAbort, "Tries to stop the script processor");
            this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(32, 8);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(320, 14);
            this.progressBar.TabIndex = 1;
            // 
            // progressPict
            // 
            this.progressPict.Image = ((System.Drawing.Image)(resources.GetObject("progressPict.Image")));
            this.progressPict.Location = new System.Drawing.Point(8, 4);
            this.progressPict.Name = "progressPict";
            this.progressPict.Size = new System.Drawing.Size(16, 16);
            this.progressPict.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.progressPict.TabIndex = 0;
            this.progressPict.TabStop = false;
            // 
            // btnRun
            // 
            this.btnRun.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnRun.Enabled = false;
            this.btnRun.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRun.Location = new System.Drawing.Point(472, 16);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(128, 24);
            this.btnRun.TabIndex = 1;
            this.btnRun.Text = "&Run Scripts";
            this.toolTip.SetToolTip(this.btnRun, "Run all the scripts");
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // grpScriptList
            // 
            this.grpScriptList.Controls.Add(this.btnClear);
            this.grpScriptList.Controls.Add(this.treeScripts);
            this.grpScriptList.Dock = System.Windows.Forms.DockStyle.Left;
            this.grpScriptList.Enabled = false;
            this.grpScriptList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpScriptList.Location = new System.Drawing.Point(0, 328);
            this.grpScriptList.Name = "grpScriptList";
            this.grpScriptList.Size = new System.Drawing.Size(360, 133);
            this.grpScriptList.TabIndex = 13;
            this.grpScriptList.TabStop = false;
            this.grpScriptList.Text = "Script List";
            // 
            // btnClear
            // 
            this.btnClear.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnClear.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnClear.Location = new System.Drawing.Point(3, 106);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(354, 24);
            this.btnClear.TabIndex = 13;
            this.btnClear.Text = "C&lear List";
            this.toolTip.SetToolTip(this.btnClear, "Clears script tree list");
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // treeScripts
            // 
            this.treeScripts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.treeScripts.Location = new System.Drawing.Point(4, 16);
            this.treeScripts.Name = "treeScripts";
            this.treeScripts.Size = new System.Drawing.Size(350, 88);
            this.treeScripts.TabIndex = 12;
            this.treeScripts.DoubleClick += new System.EventHandler(this.treeScripts_DoubleClick);
            this.treeScripts.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeScripts_AfterSelect);
            // 
            // mnuMain
            // 
            this.mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFile,
            this.mnuConnMgr,
            this.mnuHelp});
            // 
            // mnuFile
            // 
            this.mnuFile.Index = 0;
            this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuNew,
            this.mnuOpen,
            this.mnuSave,
            this.mnuSaveAs,
            this.mnuSeparatorSave,
            this.mnuReset,
            this.mnuSeparatorExit,
            this.mnuExit});
            this.mnuFile.Text = "&File";
            // 
            // mnuNew
            // 
            this.mnuNew.Index = 0;
            this.mnuNew.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.mnuNew.Text = "New";
            this.mnuNew.Click += new System.EventHandler(this.mnuNew_Click);
            // 
            // mnuOpen
            // 
            this.mnuOpen.Index = 1;
            this.mnuOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.mnuOpen.Text = "&Open";
            this.mnuOpen.Click += new System.EventHandler(this.mnuOpen_Click);
            // 
            // mnuSave
            // 
            this.mnuSave.Enabled = false;
            this.mnuSave.Index = 2;
            this.mnuSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.mnuSave.Text = "&Save";
            this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
            // 
            // mnuSaveAs
            // 
            this.mnuSaveAs.Enabled = false;
            this.mnuSaveAs.Index = 3;
            this.mnuSaveAs.Text = "Save &As";
            this.mnuSaveAs.Click += new System.EventHandler(this.mnuSaveAs_Click);
            // 
            // mnuSeparatorSave
            // 
            this.mnuSeparatorSave.Index = 4;
            this.mnuSeparatorSave.Text = "-";
            // 
            // mnuReset
            // 
            this.mnuReset.Enabled = false;
            this.mnuReset.Index = 5;
            this.mnuReset.Text = "&Reset Connection";
            this.mnuReset.Click += new System.EventHandler(this.mnuReset_Click);
            // 
            // mnuSeparatorExit
            // 
            this.mnuSeparatorExit.Index = 6;
            this.mnuSeparatorExit.Text = "-";
            // 
            // mnuExit
            // 
            this.mnuExit.Index = 7;
            this.mnuExit.Text = "E&xit SQL Runner";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuConnMgr
            // 
            this.mnuConnMgr.Index = 1;
            this.mnuConnMgr.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuOptimisticMgr,
            this.mnuPessimisticMgr,
            this.mnuStrictMgr,
            this.mnuCommitMgr,
            this.mnuRollbackMgr});
            this.mnuConnMgr.Text = "&Connection Manager";
            // 
            // mnuOptimisticMgr
            // 
            this.mnuOptimisticMgr.Index = 0;
            this.mnuOptimisticMgr.Text = "Optimistic";
            this.mnuOptimisticMgr.Click += new System.EventHandler(this.mnuOptimisticMgr_Click);
            // 
            // mnuPessimisticMgr
            // 
            this.mnuPessimisticMgr.Checked = true;
            this.mnuPessimisticMgr.Index = 1;
            this.mnuPessimisticMgr.Text = "Pessimistic";
            this.mnuPessimisticMgr.Click += new System.EventHandler(this.mnuPessimisticMgr_Click);
            // 
            // mnuStrictMgr
            // 
            this.mnuStrictMgr.Index = 2;
            this.mnuStrictMgr.Text = "Strict";
            this.mnuStrictMgr.Click += new System.EventHandler(this.mnuStrictMgr_Click);
            // 
            // mnuCommitMgr
            // 
            this.mnuCommitMgr.Index = 3;
            this.mnuCommitMgr.Text = "Commit Transaction";
            this.mnuCommitMgr.Click += new System.EventHandler(this.mnuCommitMgr_Click);
            // 
            // mnuRollbackMgr
            // 
            this.mnuRollbackMgr.Index = 4;
            this.mnuRollbackMgr.Text = "Rollback Transaction";
            this.mnuRollbackMgr.Click += new System.EventHandler(this.mnuRollbackMgr_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.Index = 2;
            this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuAbout});
            this.mnuHelp.Text = "&Help";
            // 
            // mnuAbout
            // 
            this.mnuAbout.Index = 0;
            this.mnuAbout.Text = "&About";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 250;
            this.toolTip.AutoPopDelay = 2500;
            this.toolTip.InitialDelay = 250;
            this.toolTip.ReshowDelay = 250;
            // 
            // btnSQL
            // 
            this.btnSQL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSQL.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSQL.Location = new System.Drawing.Point(216, 12);
            this.btnSQL.Name = "btnSQL";
            this.btnSQL.Size = new System.Drawing.Size(24, 24);
            this.btnSQL.TabIndex = 2;
            this.btnSQL.Text = "...";
            this.toolTip.SetToolTip(this.btnSQL, "Opens script in SQL Editor");
            this.btnSQL.Click += new System.EventHandler(this.btnSQL_Click);
            // 
            // grpEvent
            // 
            this.grpEvent.Controls.Add(this.btnSQL);
            this.grpEvent.Controls.Add(this.txtEventError);
            this.grpEvent.Controls.Add(this.txtEventName);
            this.grpEvent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpEvent.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpEvent.Location = new System.Drawing.Point(360, 328);
            this.grpEvent.Name = "grpEvent";
            this.grpEvent.Size = new System.Drawing.Size(248, 133);
            this.grpEvent.TabIndex = 16;
            this.grpEvent.TabStop = false;
            this.grpEvent.Text = "Event Info";
            // 
            // txtEventError
            // 
            this.txtEventError.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEventError.Location = new System.Drawing.Point(3, 40);
            this.txtEventError.Multiline = true;
            this.txtEventError.Name = "txtEventError";
            this.txtEventError.ReadOnly = true;
            this.txtEventError.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtEventError.Size = new System.Drawing.Size(242, 88);
            this.txtEventError.TabIndex = 1;
            // 
            // txtEventName
            // 
            this.txtEventName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEventName.Location = new System.Drawing.Point(3, 16);
            this.txtEventName.Name = "txtEventName";
            this.txtEventName.ReadOnly = true;
            this.txtEventName.Size = new System.Drawing.Size(181, 20);
            this.txtEventName.TabIndex = 0;
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSearch.Location = new System.Drawing.Point(144, 57);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(128, 24);
            this.btnSearch.TabIndex = 11;
            this.btnSearch.Text = "&Search for SQL Servers";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // FormMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(608, 477);
            this.Controls.Add(this.grpEvent);
            this.Controls.Add(this.grpScriptList);
            this.Controls.Add(this.grpRun);
            this.Controls.Add(this.grpSQLPath);
            this.Controls.Add(this.grpDB);
            this.Controls.Add(this.stsBar);
            this.Controls.Add(this.grpLogin);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mnuMain;
            this.MinimumSize = new System.Drawing.Size(616, 504);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SQL Runner";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMain_Closing);
            this.grpDB.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtComment)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtConnMgrMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtTotal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtTotalErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtElapsedTime)).EndInit();
            this.grpLogin.ResumeLayout(false);
            this.grpUser.ResumeLayout(false);
            this.grpUser.PerformLayout();
            this.grpSQLPath.ResumeLayout(false);
            this.grpRun.ResumeLayout(false);
            this.progressPane.ResumeLayout(false);
            this.progressPane.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressPict)).EndInit();
            this.grpScriptList.ResumeLayout(false);
            this.grpEvent.ResumeLayout(false);
            this.grpEvent.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region event handling
        #region form control events
        /// <summary>
        /// Fires when the form is up and running.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The first time the form becomes visible, the splash is closed. CloseSplash then sets
            // splashForm to null, so later visibility changes do nothing.
            if (splashForm != null && Visible)
            {
                CloseSplash();
            }
        }

        /// <summary>
        /// Fires when the form is being loaded into the memory.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void frmMain_Load(object sender, EventArgs e)
        {
            // Forces status bar panels on so the comment, connection-manager, counter and
            // elapsed-time panels are shown.
            stsBar.ShowPanels = true;
            this.Text = "SQL Server Runner - [" + this.ProductVersion + "]";
            //Read configurations
            string propsName = ConfigurationSettings.AppSettings.Get("RunnerPropertiesFile");
            // The properties file name comes from the RunnerPropertiesFile app setting. If the
            // file does not exist, the form starts with empty settings instead of failing.
            FileInfo fInfo = new FileInfo(propsName);
            if (fInfo.Exists)
            {
                // The deserialized settings hold one or more property sets. The one named by
                // defaultProperties supplies the values restored into the login controls.
                AppSettings = RunnerSettings.Deserialize(fInfo.FullName);
                //Setting default SQL Server Name.
                RunnerProperties defaultSet = AppSettings.FindSetPropertiesByKeyField(AppSettings.defaultProperties);
                // The default set's servername fills the server box. The user-name branch below
                // only runs when a servername is present.
                RunnerProperty prop = defaultSet.FindProperty("servername");
                if (prop != null)
                {
                    cmbServer.Text = prop.value;
                    // A non-empty uid means SQL authentication was last used. Unchecking Trusted
                    // fires chkTrusted_CheckedChanged, which enables grpUser. Only the user name
                    // is restored; the password box stays empty.
                    if (defaultSet.FindProperty("uid") != null && !defaultSet.FindProperty("uid").value.Equals(string.Empty))
                    {
                        chkTrusted.Checked = false;
                        txtUser.Text = defaultSet.FindProperty("uid").value;
                    }
                    else
                    {
                        chkTrusted.Checked = true;
                    }
                }

                // Adds every stored set's server name to the dropdown so earlier servers can be
                // picked again. Names are added as they are, without checking for repeats.
                foreach (RunnerProperties props in AppSettings.Properties)
                {
                    cmbServer.Items.Add(props.FindProperty("servername").value);
                }

            }
            else
            {
                // With no properties file, an empty RunnerSettings is used, so later
                // DefaultSetProperties lookups run against empty settings.
                AppSettings = new RunnerSettings();
            }

            //Initialize application status
            SetGroups();
        }

        /// <summary>
        /// Fires when the form is closing.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void FormMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only a running or cancelling execution asks for confirmation. In any other state the
            // form closes without a prompt.
            if (applicationStatus == UserInterfaceStatus.Status.Executing
                || applicationStatus == UserInterfaceStatus.Status.Cancel)
            {
                DialogResult res = MessageBox.Show("Some scripts are being processed at this moment, do you want to finish the application?", "Exit SQL Runner", MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
                if (res == DialogResult.No)
                {
                    // Setting Cancel keeps the form open when the user declines to exit during a
                    // run.
                    e.Cancel = true;
                    return;
                }
                //Try to cancel gracefully any pending processes
                btnAbort_Click(this, new EventArgs());
                //Wait 5 seconds to give the whole applcation tiem to finish
                Thread.Sleep(5000);
                // First asks the runner to stop gracefully through btnAbort_Click, waits five
                // seconds, then forces it to stop. btnAbort_Click returns immediately when the
                // status is already Cancel, so in that state only the wait and the abort take
                // effect.
                controller.AbortRunner();
            }
        }

        /// <summary>
        /// Fires when search for SQL Server button is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // A null result is treated as nothing found. An empty list is not null, so it still
            // opens the search dialog.
            List<string> servers = ServiceContainer.SQLServerFinder.GetSQLServers();
            if (servers == null)
            {
                MessageBox.Show("No SQL Servers were found.");
                return;
            }
            SQLRunner.frmServerSearch frm = new SQLRunner.frmServerSearch(servers);
            DialogResult res = frm.ShowDialog(this);
            if (res != DialogResult.OK) return;
            // Avoids duplicate entries in the dropdown when the chosen server is already listed.
            if (!cmbServer.Items.Contains(frm.Server))
            {
                cmbServer.Items.Add(frm.Server);
            }
            cmbServer.Text = frm.Server;
        }
        #endregion

        #region scripts execution events
        /// <summary>
        /// Fires when Abort button is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void btnAbort_Click(object sender, EventArgs e)
        {
            // Ignored unless a run is in progress, which also makes a second click while
            // cancelling harmless.
            if (applicationStatus != UserInterfaceStatus.Status.Executing) return;
            setComment("Waiting for SQL Server to finish executing current script to close the connection to the server ... please wait");
            // Only requests cancellation. The runner finishes the current script first, which is
            // why the status text asks the user to wait.
            controller.CancelRunner();
            // Disabling the button prevents repeated cancel requests while the runner winds down.
            btnAbort.Enabled = false;
        }

        /// <summary>
        /// Fires when Runner button is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void btnRun_Click(object sender, EventArgs e)
        {
            // Rebuilds the project from the current folder list and check states. With no folders,
            // nothing else in the handler runs and the UI state is left unchanged.
            SQLRunnerLib.Project.SQLProject project = controller.RefreshSQLProject(lstFolders, this);

            if (project.Folders.Count == 0) return;

            // A trusted connection stores an empty user id. frmMain_Load reads an empty uid as
            // trusted, so the check box comes back the same way on the next start.
            string userId = chkTrusted.Checked ? "" : txtUser.Text;
            // Saves server, database and user into AppSettings before the run starts, so they are
            // recorded even if the run fails.
            controller.WriteProperties(AppSettings, cmbServer.Text, cmbDatabases.Text, userId);
            Cursor = Cursors.WaitCursor;
            ApplicationStatus = UserInterfaceStatus.Status.Executing;
            // This assignment and the ProjectStatus setter both store the current project status
            // in prevFolderStatus, so it ends up holding the status from before execution.
            prevFolderStatus = ProjectStatus;
            ProjectStatus = UserInterfaceStatus.Status.Executing;
            // Counters are reset and the panels redrawn before the run, so the status bar starts
            // at "Scripts: 0" and "Errors: 0".
            totalCounter = 0;
            errorCounter = 0;
            this.updateCounters();
            controller.Project = project;
            // The bar's maximum is the number of files the project will run. updateCounters keeps
            // Value within this limit.
            progressBar.Maximum = controller.TotalFiles();
            // The wait cursor is restored as soon as runScripts returns. Progress after that
            // arrives through the controller's calls to the internal update methods.
            controller.runScripts();
            ServiceContainer.Logger.LogMessage("btnRun - formMain-Run thread has started");

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Fires when "Connect To SQL Server" button is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void btnConn_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            setComment("Connecting to [{0}] SQL Server, please wait ...", cmbServer.Text);
            try
            {
                // The controller opens the connection and fills cmbDatabases. Any failure is
                // caught below and the status stays unchanged.
                controller.ConnectToSql(cmbDatabases,
                                        cmbServer.Text,
                                        txtUser.Text,
                                        txtPwd.Text,
                                        chkTrusted.Checked,
                                        AppSettings.DefaultSetProperties());

                // Connected enables grpDB through applicationGroups, so the database can be
                // chosen.
                ApplicationStatus = UserInterfaceStatus.Status.Connected;
                setComment("Connection was established to server [{0}], please select database", cmbServer.Text);
            }
            catch (Exception ex)
            {
                // Removes bracketed tags made only of word characters and spaces from the error
                // text. For example, "[Net Lib][Conn] Login failed" becomes " Login failed".
                // Brackets that contain punctuation are not matched and are kept.
                Regex logReg = new Regex(@"(\[(\w*\s*)*\])+");
                string errMessage = logReg.Replace(ex.Message, "");
                ServiceContainer.Logger.LogMessage(string.Format("Error openning connection: {0}",
                                                                 errMessage),
                                                                 MsgLevel.Error);
                MessageBox.Show(this, string.Format("The following error took place when connecting to the [{0}] SQL Server: \n\n{1}", cmbServer.Text, errMessage), "SQL Runner - Error openning connection");
                // The empty argument has no effect because the text contains no placeholders.
                setComment("Idle, please connect to SQL Server", "");
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Fires when "Open DataBase" button is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void btOpenDB_Click(object sender, EventArgs e)
        {
            // Uses whatever database name is selected in the dropdown.
            connectToDB(cmbDatabases.Text);
        }
        #endregion

        #region folder action events
        /// <summary>
        /// Fires when "Add Folder" button is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void btnFolder_Click(object sender, EventArgs e)
        {
            // If the default property set has a "path" that still exists on disk, the folder
            // browser starts there. Otherwise it opens at its previous or default location.
            RunnerProperties props = AppSettings.DefaultSetProperties();
            RunnerProperty prop = (props != null) ? props.FindProperty("path") : null;
            if (prop != null && prop.value.Length > 0)
            {
                DirectoryInfo dir = new DirectoryInfo(prop.value);
                if (dir.Exists)
                {
                    fBrowser.SelectedPath = prop.value;
                }
            }


            // Cancelling or returning an empty path falls to the else branch, which only resets
            // the UI when the folder list is empty.
            if (fBrowser.ShowDialog(this) == DialogResult.OK && fBrowser.SelectedPath.Length > 0)
            {
                DirectoryInfo dir = new DirectoryInfo(fBrowser.SelectedPath);
                // The selection is wrapped in a one-element ArrayList because AddFolders takes the
                // same list type that drag-and-drop passes in.
                ArrayList myDirs = new ArrayList(1);
                myDirs.Add(dir);
                controller.AddFolders(myDirs, lstFolders);

                if (lstFolders.Items.Count > 0)
                {
                    btnRun.Enabled = true;
                }
                txtComment.Text = "Press button to start running scripts";
                if (prop != null)
                {
                    // Updates the in-memory path property so the next Add dialog opens in the
                    // chosen folder.
                    prop.value = fBrowser.SelectedPath;
                }
                // The static LastPath on the controller also records the most recent folder.
                FormMainController.LastPath = fBrowser.SelectedPath;
            }
            else
            {
                // After a cancelled dialog, the Run button is disabled only if there are no
                // folders at all. Existing folders keep it enabled.
                if (lstFolders.Items.Count == 0)
                {
                    btnRun.Enabled = false;
                    txtComment.Text = "Select folder to run scripts from";
                }
            }
        }

        /// <summary>
        /// Fires when "clear List" button is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void btnClear_Click(object sender, EventArgs e)
        {
            // Resets the event logger as well as the tree, so the cleared entries are dropped from
            // the logger too, not just hidden.
            ServiceContainer.EventLogger.Reset();
            this.refreshTree();
        }

        /// <summary>
        /// Fires when "SQL" button is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void btnSQL_Click(object sender, EventArgs e)
        {
            bool executeNotepad = false;
            // Only script nodes carry an IItemLog in Tag. Folder nodes have no Tag, so selecting
            // one does nothing.
            if (treeScripts.SelectedNode == null
                || treeScripts.SelectedNode.Tag == null) return;

            SQLRunnerLib.DB.SQLUtil util = new SQLRunnerLib.DB.SQLUtil();

            //invoking SQL query
            int version = ServiceContainer.SQLConnection.VersionMajor;
            string app = util.SqlApplicationFactory(version);
            //invoking SQL query with arguments
            string args = util.SqlArgumentFactory(version,
                                             new SQLRunnerLib.DB.SQLArguments(cmbServer.Text,
                                             cmbDatabases.Text,
                                             txtUser.Text,
                                             txtPwd.Text,
                                             chkTrusted.Checked,
                                             ((IItemLog)treeScripts.SelectedNode.Tag).Path.FullPath() + '\\' + treeScripts.SelectedNode.Text));
            try
            {
                // If launching the query tool fails, the error is shown and the user is offered
                // Notepad instead.
                System.Diagnostics.Process.Start(app, args);
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, string.Format("An error took place when SQL Query application was called: {0}", exc.Message));
                executeNotepad = true;
            }

            if (executeNotepad)
            {
                openWithNotepad(((IItemLog)treeScripts.SelectedNode.Tag).Path.FullPath() + '\\' + treeScripts.SelectedNode.Text);
            }
        }

        /// <summary>
        /// Fires when "Remove" button is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            // Removing a folder marks the project Dirty, which enables Save and adds "*" to the
            // title.
            if (lstFolders.SelectedItem != null)
            {
                lstFolders.Items.Remove(lstFolders.SelectedItem);
                ProjectStatus = UserInterfaceStatus.Status.Dirty;
            }
        }

        /// <summary>
        /// Fires when "Clear Folders" button is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void btnClearFolders_Click(object sender, EventArgs e)
        {
            lstFolders.Items.Clear();
        }

        /// <summary>
        /// Fires when "Up" button is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void btnUp_Click(object sender, EventArgs e)
        {
            // Moves the selected folder up one place by removing it and reinserting it. For
            // example, selected index 2 is reinserted at 1 and stays selected. The first item
            // (index 0) cannot move up.
            if (lstFolders.SelectedItem != null && lstFolders.SelectedIndex > 0)
            {
                int index = lstFolders.SelectedIndex;
                object item = lstFolders.SelectedItem;
                lstFolders.Items.RemoveAt(index);
                index--;
                lstFolders.Items.Insert(index, item);
                lstFolders.SelectedIndex = index;
                ProjectStatus = UserInterfaceStatus.Status.Dirty;
            }

        }

        /// <summary>
        /// Fires when "Down" button is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Information about the event.</param>
        private void btnDown_Click(object sender, EventArgs e)
        {
            // The bound check stops the last item from moving down. With 3 items and index 2
            // selected, 2 + 1 < 3 is false, so nothing happens.
            if (lstFolders.SelectedItem != null && lstFolders.SelectedIndex + 1 < lstFolders.Items.Count)
            {
                int index = lstFolders.SelectedIndex;
                object item = lstFolders.SelectedItem;
                lstFolders.Items.RemoveAt(index);
                index++;
                lstFolders.Items.Insert(index, item);
                lstFolders.SelectedIndex = index;
                ProjectStatus = UserInterfaceStatus.Status.Dirty;
            }
        }
        #endregion

        #region script display event handling
        /// <summary>
        /// Fires when a script item is selected in the tree control.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void treeScripts_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ServiceContainer.Logger.LogMessage("TreeScripts - After Select was started");
            // Only script nodes have a Tag, so selecting a folder node leaves the event panel
            // unchanged.
            if (treeScripts.SelectedNode != null && treeScripts.SelectedNode.Tag != null)
            {
                IItemLog log = (IItemLog)treeScripts.SelectedNode.Tag;
                // The error is split on newlines and reformatted by the controller before it is
                // shown.
                string[] errMessage = log.Error.Split('\n');
                StringBuilder sb = controller.ParseErrorMessage(errMessage);
                txtEventError.Text = sb.ToString();
                txtEventName.Text = log.Name;
            }
            ServiceContainer.Logger.LogMessage("TreeScripts - After Select has finished");
        }

        /// <summary>
        /// Fires when a node is double clicked in the tree control.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void treeScripts_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking a node opens the script the same way as the "..." button.
            btnSQL_Click(sender, e);
        }
        #endregion

        #region drag and drop event handling
        /// <summary>
        /// Fires when an item is dropped in the control to select the folders to search from.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void lstFolders_DragDrop(object sender, DragEventArgs e)
        {
            // The factory picks a reader that matches the dropped data's format. DragEnter only
            // accepts CSV and file-drop data.
            IFolderReader reader = ReaderFactory.GetReader(e.Data);
            ArrayList folders = reader.ReadFolders(e);
            controller.AddFolders(folders, lstFolders);
            // As with the Add button, Run is enabled once at least one folder is listed.
            if (lstFolders.Items.Count > 0)
            {
                btnRun.Enabled = true;
            }
        }

        /// <summary>
        /// Fires when a dragging operation is in progress in the control to select the folders to search from.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void lstFolders_DragEnter(object sender, DragEventArgs e)
        {
            // Uses non-short-circuit |, so both formats are queried. The result is the same as
            // with ||.
            if (e.Data.GetDataPresent(DataFormats.CommaSeparatedValue)
                | e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        #endregion

        #region menu event handling
        /// <summary>
        /// Fires when "Reset SQL Server Connection" item menu is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void mnuReset_Click(object sender, System.EventArgs e)
        {
            // Drops the current server connection, then returns to Initial. applicationGroups then
            // re-evaluates the controls for that status.
            ServiceContainer.SQLConnection.Reset();
            ApplicationStatus = UserInterfaceStatus.Status.Initial;
        }

        /// <summary>
        /// Fires when "Exit SQL Runner" item menu is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void mnuExit_Click(object sender, System.EventArgs e)
        {
            // Close raises Closing, so the confirmation in FormMain_Closing still applies during a
            // run.
            this.Close();
        }

        /// <summary>
        /// Fires when "About" item menu is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void mnuAbout_Click(object sender, EventArgs e)
        {
            frmAbout dialog = new frmAbout();
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Fires when "Open" item menu is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void mnuOpen_Click(object sender, EventArgs e)
        {
            // Offers to save unsaved changes first. The open dialog is shown whatever the user
            // answers.
            this.CheckIfIsDirty(sender, e);
            openFile.CheckPathExists = true;
            openFile.Filter = "SQL Runner (*.sqlrunner)|*.sqlrunner";

            if (openFile.ShowDialog(this) == DialogResult.OK)
            {
                // The list is cleared before unchecking the box. If the box was checked, its
                // CheckedChanged handler then loops over zero items and does not mark the project
                // Dirty.
                this.clearFolders();
                this.chkSubFolders.Checked = false;
                // The controller loads the file and fills the folder list back through addFolder.
                controller.OpenSQLProject(openFile.FileName, this);
                // A freshly opened project counts as unchanged.
                ProjectStatus = UserInterfaceStatus.Status.Initial;
            }
        }

        /// <summary>
        /// Refresh window title using the project file name.
        /// </summary>
        private void RefreshWindowTitle()
        {
            // Builds the title as "SQL Server Runner - [version]", then appends " - " and the
            // project file path when a project exists, then "*" while the project is Dirty.
            this.Text = "SQL Server Runner - [" + this.ProductVersion + "]";
            if (controller.Project != null)
            {
                this.Text += " - " + controller.Project.FileFullPath();
                if (ProjectStatus == UserInterfaceStatus.Status.Dirty)
                {
                    this.Text += "*";
                }
            }
        }

        /// <summary>
        /// Fires when "Save" item menu is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void mnuSave_Click(object sender, EventArgs e)
        {
            // Saving with no folders only shows a warning.
            if (lstFolders.Items.Count == 0)
            {
                MessageBox.Show("Please some folder/s before you try to save the project",
                    "Save Project", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // No project yet, a project with no path, or one whose file no longer exists, falls through to Save As.
            if (controller.Project == null || controller.Project.FileFullPath().Equals(string.Empty)
                || !File.Exists(controller.Project.FileFullPath()))
            {
                this.mnuSaveAs_Click(sender, e);
                return;
            }
            // Rebuilds the project from the current list and overwrites its existing file, then
            // marks it unchanged.
            controller.RefreshSQLProject(lstFolders, this).Serialize(controller.Project.FileFullPath());
            ProjectStatus = UserInterfaceStatus.Status.Initial;
        }

        /// <summary>
        /// Fires when "Save As" item menu is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void mnuSaveAs_Click(object sender, EventArgs e)
        {
            // Save As uses the same no-folder check as Save, since Save can fall through to it.
            if (lstFolders.Items.Count == 0)
            {
                MessageBox.Show("Please some folder/s before you try to save the project",
                    "Save Project", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            saveFile.CheckPathExists = true;
            saveFile.AddExtension = true;
            saveFile.Filter = "SQL Runner (*.sqlrunner)|*.sqlrunner";
            // Cancelling the dialog leaves the project status unchanged.
            if (saveFile.ShowDialog(this) == DialogResult.OK)
            {
                // Serializes to the chosen file, and ProjectStatus returns to Initial so Save is
                // disabled again.
                controller.RefreshSQLProject(lstFolders, this).Serialize(saveFile.FileName);
                ProjectStatus = UserInterfaceStatus.Status.Initial;
            }
        }

        /// <summary>
        /// Fires when "New" item menu is clicked by the user.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void mnuNew_Click(object sender, EventArgs e)
        {
            // The save prompt runs before the list is cleared, so any pending changes can still be
            // saved.
            this.CheckIfIsDirty(sender, e);
            this.clearFolders();
            this.chkSubFolders.Checked = false;
            SQLRunnerLib.Project.SQLProject project = new SQLRunnerLib.Project.SQLProject();
            // New projects start with the "sql" extension as the file type to pick up.
            project.Extensions.Add("sql");
            controller.Project = project;
            ProjectStatus = UserInterfaceStatus.Status.Initial;
        }
        #endregion

        #region check box event handling
        /// <summary>
        /// Fires when value altered in "Trusted connection" item check box
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void chkTrusted_CheckedChanged(object sender, System.EventArgs e)
        {
            // The user-name and password fields are usable only when Trusted Connection is off.
            grpUser.Enabled = !chkTrusted.Checked;
        }

        /// <summary>
        /// Fires when value altered in "Check / uncheck all folders" item check box
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void chkSubFolders_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the check box state to every listed folder. Dirty is set inside the loop, so
            // an empty list leaves ProjectStatus unchanged.
            for (int i = 0; i < lstFolders.Items.Count; i++)
            {
                lstFolders.SetItemChecked(i, chkSubFolders.Checked);
                ProjectStatus = UserInterfaceStatus.Status.Dirty;
            }
        }
        #endregion
        #endregion

        #region class properties
        /// <summary>
        /// Read / Writes the applicaion status.
        /// </summary>
        /// <remarks>If the status is being changed updates the availability of all controls within the UI accordingly.</remarks>
        internal UserInterfaceStatus.Status ApplicationStatus
        {
            get
            {
                return applicationStatus;
            }
            set
            {
                // Every assignment re-evaluates the connection and execution groups, even when the
                // value is unchanged.
                this.applicationStatus = value;
                this.applicationGroups.UpdateStatus(value);
            }
        }

        /// <summary>
        /// Read / Writes the application status of the ongoing project.
        /// </summary>
        /// <remarks>If the status is being changed updates the availability of all controls within the UI accordingly.</remarks>
        private UserInterfaceStatus.Status ProjectStatus
        {
            get
            {
                return projectStatus;
            }
            set
            {
                // The previous value is kept before overwriting. folderGroups and the window title
                // are then refreshed, so the "*" and the Save menu follow each change.
                prevFolderStatus = projectStatus;
                this.projectStatus = value;
                this.folderGroups.UpdateStatus(value);
                this.RefreshWindowTitle();
            }
        }

        /// <summary>
        /// Read previous folder project status value.
        /// </summary>
        public UserInterfaceStatus.Status PrevFolderStatus
        {
            // Read-only view of the project status as it was before the most recent change.
            get
            {
                return prevFolderStatus;
            }
        }

        /// <summary>
        /// Gets the connection manager mode option selected in the menu.
        /// </summary>
        /// <remarks>By default the value is set to <seealso cref="ConnectionMgrType.PessimisticConnMgr"/>.</remarks>
        public ConnectionMgrType ConnectionMgrMode
        {
            // Reports the connection manager chosen from the menu. Only setConnMgr changes it.
            get { return _connMgrType; }
        }
        #endregion

        #region class methods
        /// <summary>
        /// Increased the total scripts control variable.
        /// </summary>
        internal void increaseTotalCounter()
        {
            ServiceContainer.Logger.LogMessage("increaseTotalCounter was called");
            // Each processed script increments the total and redraws the progress bar and status
            // panels.
            totalCounter++;
            this.updateCounters();
        }
        /// <summary>
        /// Increased the errors passed scripts control variable.
        /// </summary>
        internal void increaseErrorCounter()
        {
            ServiceContainer.Logger.LogMessage("increaseErrorCounter was called");
            // Only the error count changes here. The total is counted separately through
            // increaseTotalCounter.
            errorCounter++;
            this.updateCounters();
        }

        /// <summary>
        /// Adds a log item to the log list.
        /// </summary>
        /// <param name="item">The log item to add.</param>
        internal void addLog(IItemLog item)
        {
            ServiceContainer.Logger.LogMessage("AddLog method was called");

            // Adds the item to the script tree through logItem.
            logItem(item);
        }

        /// <summary>
        /// Changes the status manually of the application.
        /// </summary>
        /// <param name="status">New status to change to.</param>
        internal void changeAppStatus(UserInterfaceStatus.Status status)
        {
            // Goes through the property so control availability is updated, not just the field.
            this.ApplicationStatus = status;
        }

        /// <summary>
        /// Changes the status manually of the current project.
        /// </summary>
        /// <param name="status">New status to change to.</param>
        internal void changeProjectStatus(UserInterfaceStatus.Status status)
        {
            // Goes through the property so menus and the window title follow the new status.
            this.ProjectStatus = status;
        }

        /// <summary>
        /// Sets a comment to be shown in the status bar.
        /// </summary>
        /// <param name="format">A composite format string</param>
        /// <param name="args">An object array containing zero or more objects to format.</param>
        internal void setComment(string format, params object[] args)
        {
            ServiceContainer.Logger.LogMessage("setComment method was called");
            // The text passes through string.Format, so a literal brace in it must be doubled. For
            // example, ("Connecting to [{0}]", "srv") shows "Connecting to [srv]".
            txtComment.Text = string.Format(format, args);
        }

        /// <summary>
        /// Adds a folder item to the folder list.
        /// </summary>
        /// <param name="folder">The item to add</param>
        /// <param name="isChecked">True value to check the item, false value no to check it.</param>
        internal void addFolder(string folder, bool isChecked)
        {
            // Adds the folder with its check state. A checked folder means its subfolders are run
            // as well, according to the chkSubFolders tooltip.
            this.lstFolders.Items.Add(folder, isChecked);
        }

        /// <summary>
        /// Clears the folder list.
        /// </summary>
        internal void clearFolders()
        {
            // Only empties the list. ProjectStatus is not changed here.
            this.lstFolders.Items.Clear();
        }

        #region private methods
        /// <summary>
        /// Shows the splash form on the calling thread.
        /// </summary>
        public void StartSplash()
        {
            // Runs on the thread created in the constructor. Application.Run blocks that thread in
            // the splash's message loop until CloseSplash ends it.
            splashForm = new frmSplash(this);
            Application.Run(splashForm);
        }

        /// <summary>
        /// Assigns the controls to group and link to the application and project status.
        /// </summary>
        private void SetGroups()
        {
            // Each GroupControls pairs a control property with a status mask combined using |.
            // Here grpLogin is enabled only in Initial.
            UserInterfaceStatus.GroupControls group = new GroupControls("Enabled", Status.Initial);
            group.AddControl(grpLogin);
            applicationGroups.AddGroup(group);
            group = new GroupControls("Enabled", Status.Connected);
            group.AddControl(grpDB);
            applicationGroups.AddGroup(group);
            // Selecting a database unlocks running, the event panel, tree clearing, the folder
            // list and the Reset menu item.
            group = new GroupControls("Enabled", Status.DBSelected);
            group.AddControl(btnRun);
            group.AddControl(grpEvent);
            group.AddControl(btnClear);
            group.AddControl(grpSQLPath);
            group.AddControl(mnuReset);
            applicationGroups.AddGroup(group);

            // The connection manager can only be changed while no run is in progress.
            group = new GroupControls("Enabled", Status.Initial | Status.Connected | Status.DBSelected);
            group.AddControl(mnuConnMgr);
            applicationGroups.AddGroup(group);


            // The script tree stays usable while executing, so results can be inspected as they
            // arrive.
            group = new GroupControls("Enabled", Status.DBSelected | Status.Executing);
            group.AddControl(grpScriptList);
            applicationGroups.AddGroup(group);
            group = new GroupControls("Visible", Status.Executing | Status.Cancel);
            group.AddControl(progressPane);
            applicationGroups.AddGroup(group);
            // The elapsed-time timer keeps ticking during Cancel, because the current script is
            // still finishing.
            group = new GroupControls("Enabled", Status.Executing | Status.Cancel);
            group.AddControl(timerExecution);
            applicationGroups.AddGroup(group);
            // Abort is limited to Executing, matching the check at the top of btnAbort_Click.
            group = new GroupControls("Enabled", Status.Executing);
            group.AddControl(btnAbort);
            applicationGroups.AddGroup(group);

            // These menu groups follow ProjectStatus rather than ApplicationStatus. Open, Save As
            // and New are available in Initial or Dirty, while Save needs Dirty.
            group = new GroupControls("Enabled", Status.Initial | Status.Dirty);
            group.AddControl(mnuOpen);
            group.AddControl(mnuSaveAs);
            group.AddControl(mnuNew);
            folderGroups.AddGroup(group);

            group = new GroupControls("Enabled", Status.Dirty);
            group.AddControl(mnuSave);
            folderGroups.AddGroup(group);
        }

        /// <summary>
        /// Update total and error count.
        /// </summary>
        private void updateCounters()
        {
            ServiceContainer.Logger.LogMessage("updateCounters was called");
            // Clamps the bar at its maximum. For example, with Maximum 10 and totalCounter 12,
            // Value is set to 10.
            progressBar.Value = (totalCounter <= progressBar.Maximum) ? totalCounter : progressBar.Maximum;
            txtTotal.Text = "Scripts: " + totalCounter;
            txtTotalErrors.Text = "Errors: " + errorCounter;
        }

        /// <summary>
        /// Clears tree log, event name and error.
        /// </summary>
        private void refreshTree()
        {
            // Clears the tree together with the event name and error boxes, so no details of a
            // removed node remain.
            treeScripts.Nodes.Clear();
            txtEventName.Text = "";
            txtEventError.Text = "";
        }

        /// <summary>
        /// Adds an item to the tree log.
        /// </summary>
        /// <param name="log">The item to add.</param>
        private void logItem(IItemLog log)
        {

            // The controller finds or creates the folder node that matches the log item's first
            // path node.
            TreeNode node = controller.GetParentNode(treeScripts.Nodes, log.Path.FirstNode());

            // TreeNode.ImageIndex is -1 until set, so only newly created folder nodes get the
            // default folder icons.
            if (node.ImageIndex == -1)
            {
                node.ImageIndex = (int)IconList.Folder;
                node.SelectedImageIndex = (int)IconList.Folder_Open;
            }
            // The script node keeps its IItemLog in Tag. AfterSelect, btnSQL_Click and errorInNode
            // use Tag to tell scripts from folders.
            TreeNode file = new TreeNode(log.Name);
            file.Tag = log;
            file.ImageIndex = (int)IconList.File;
            file.SelectedImageIndex = file.ImageIndex;
            node.Nodes.Add(file);
            // A failed script is painted as an error. That marking also spreads up to its parent
            // folders.
            if (log.Type == EventType.Error)
            {
                errorInNode(file);
            }
        }

        /// <summary>
        /// Sets a node to appear as having an error.
        /// </summary>
        /// <param name="node">The node to paint as an error.</param>
        private void errorInNode(TreeNode node)
        {
            // Paints the node red and recurses through its parents. A failing script therefore
            // turns its folder and every ancestor red with cancelled icons. A null Tag marks the
            // node as a folder, which selects the folder icons.
            node.ForeColor = Color.Red;
            if (node.Tag == null)
            {
                node.ImageIndex = (int)IconList.Folder_Cancelled;
                node.SelectedImageIndex = (int)IconList.Folder_Open_Cancelled;
            }
            else
            {
                node.ImageIndex = (int)IconList.File_Cancelled;
                node.SelectedImageIndex = node.ImageIndex;
            }
            if (node.Parent != null)
            {
                errorInNode(node.Parent);
            }
        }

        /// <summary>
        /// Changes the application to connect to a database.
        /// </summary>
        /// <param name="dbName">DB name to connect to.</param>
        private void connectToDB(string dbName)
        {
            setComment("connecting to {0} database", dbName);
            // Switches the open connection to the chosen database before the status advances to
            // DBSelected.
            ServiceContainer.SQLConnection.GetDatabase(dbName);
            setComment("Select folder with scripts to run", "");
            // DBSelected enables Run, the folder list, the event panel, Clear List and Reset
            // Connection through applicationGroups.
            ApplicationStatus = UserInterfaceStatus.Status.DBSelected;
        }

        /// <summary>
        /// Asks the user if it wants to open the script file in the Notepad.
        /// </summary>
        /// <param name="path">The path of the file to open.</param>
        private void openWithNotepad(string path)
        {
            // Used as the fallback when the query tool cannot be started. Errors launching Notepad
            // are shown but not rethrown.
            DialogResult res = MessageBox.Show("Do you want to open the script in notepad?", "Opening script", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
            if (res == DialogResult.Yes)
            {
                try
                {
                    System.Diagnostics.Process.Start("notepad.exe", path);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(this, string.Format("An error took place when the notepad was called: {0}", exc.Message));
                }
            }
        }

        /// <summary>
        /// Refresh elapsed time
        /// </summary>
        private void timerExecution_Tick(object sender, EventArgs e)
        {
            // The extended timer supplies the elapsed time since it was enabled for the run.
            txtElapsedTime.Text = string.Format("Elapsed Time: {0}", timerExecution.ElapsedTime);
        }

        /// <summary>
        /// Sends signal to Splash Screen to close and ends any waiting for it.
        /// </summary>
        private void CloseSplash()
        {
            if (splashForm == null)
            {
                return;
            }
            // The splash form belongs to the splash thread, so KillMe is marshalled there with
            // Invoke. The field is then cleared so the splash is closed only once.
            splashForm.Invoke(new EventHandler(splashForm.KillMe));
            splashForm.Dispose();
            splashForm = null;
        }

        /// <summary>
        /// Asks the user to save any changes if the project is dirty.
        /// </summary>
        /// <param name="sender">The object that is calling the event.</param>
        /// <param name="e">Contains information about the event.</param>
        private void CheckIfIsDirty(object sender, EventArgs e)
        {
            // The && short-circuits, so the prompt appears only when the project is Dirty.
            // Answering No continues without saving.
            if (ProjectStatus == UserInterfaceStatus.Status.Dirty
                && MessageBox.Show("Do you want to save project changes?",
                                "Save Project", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk)
                                == DialogResult.Yes)
            {
                mnuSave_Click(sender, e);
            }
        }

        /// <summary>
        /// Checks for new version
        /// </summary>
        private void CheckForNewVersion()
        {
            // The CheckForNewVersion app setting must parse as a boolean ("true" or "false"), or
            // bool.Parse throws. When false, no check is made.
            bool checkVersion = bool.Parse(ConfigurationSettings.AppSettings.Get("CheckForNewVersion"));
            if (!checkVersion) return;
            SQLRunnerLib.VersionCheck.URLChecker checker = new SQLRunnerLib.VersionCheck.URLChecker();
            // BeginInvoke runs CheckVersion on a thread-pool thread with the update URL and this
            // assembly's version. AsyncCheckVersion receives the result.
            SQLRunnerLib.VersionCheck.CheckVersionHandler handler = checker.CheckVersion;
            handler.BeginInvoke(ConfigurationSettings.AppSettings.Get("NewVersionUrl"), Assembly.GetExecutingAssembly().GetName().Version,
            new AsyncCallback(AsyncCheckVersion), null);
        }

        /// <summary>
        /// Handle version check callback
        /// </summary>
        /// <param name="receipt">Asynch result </param>
        private void AsyncCheckVersion(IAsyncResult receipt)
        {
            // Casting to AsyncResult gives access to the original delegate, which EndInvoke must
            // be called on.
            AsyncResult result = (AsyncResult)receipt;
            SQLRunnerLib.VersionCheck.CheckVersionHandler handler = (SQLRunnerLib.VersionCheck.CheckVersionHandler)result.AsyncDelegate;
            SQLRunnerLib.VersionCheck.SQLRunnerVersion vNum = handler.EndInvoke(receipt);
            // A null result means no version information was returned, so nothing is shown.
            if (vNum == null) return;

            // Converts the running assembly version into the checker's format and compares it with
            // the published version. A positive result means a newer release exists.
            bool isOutOfDate = vNum.Version.CompareTo(SQLRunnerLib.VersionCheck.AppVersion.ConvertFromSystemVersion(Assembly.GetExecutingAssembly().GetName().Version)) > 0;
            if (!isOutOfDate) return;
            checkVersionForm = new frmCheckNewVersion(vNum.MsiUrl, SQLRunnerLib.VersionCheck.AppVersion.TransformToSystemVersion(vNum.Version), vNum.LinkText);
            // Shows the update notice with its own message loop on the callback thread,
            // independent of the main form.
            Application.Run(checkVersionForm);
        }

        /// <summary>
        /// Each connection-manager menu handler passes its item and mode to setConnMgr.
        /// </summary>
        private void mnuPessimisticMgr_Click(object sender, EventArgs e)
        {
            setConnMgr(mnuPessimisticMgr, ConnectionMgrType.PessimisticConnMgr);
        }

        /// <summary>
        /// Sets the connection manager mode.
        /// </summary>
        /// <param name="mode">The selected mode.</param>
        private void setConnMgr(MenuItem menuItem, ConnectionMgrType mode)
        {
            // All five mode items are unchecked before the chosen one is checked, so exactly one
            // mode is shown as active.
            mnuPessimisticMgr.Checked = false;
            mnuOptimisticMgr.Checked = false;
            mnuRollbackMgr.Checked = false;
            mnuStrictMgr.Checked = false;
            mnuCommitMgr.Checked = false;

            menuItem.Checked = true;
            this._connMgrType = mode;
            string connManager = Enum.GetName(typeof(ConnectionMgrType), mode);
            // Every ConnectionMgrType name must contain "ConnMgr", or IndexOf returns -1 and
            // Substring throws. For example, "PessimisticConnMgr" becomes "Pessimistic" and
            // "CommitTransactionConnMgr" becomes "CommitTransaction".
            connManager = connManager.Substring(0, connManager.IndexOf("ConnMgr"));
            // For example, OptimisticConnMgr shows "Connection Mgr: Optimistic" in the status bar.
            txtConnMgrMode.Text = "Connection Mgr: " + connManager;
        }

        private void mnuOptimisticMgr_Click(object sender, EventArgs e)
        {
            // Picks the optimistic connection manager.
            setConnMgr(mnuOptimisticMgr, ConnectionMgrType.OptimisticConnMgr);
        }

        private void mnuStrictMgr_Click(object sender, EventArgs e)
        {
            // Picks the strict connection manager.
            setConnMgr(mnuStrictMgr, ConnectionMgrType.StrictConnMgr);
        }

        private void mnuCommitMgr_Click(object sender, EventArgs e)
        {
            // Picks the commit-transaction connection manager.
            setConnMgr(mnuCommitMgr, ConnectionMgrType.CommitTransactionConnMgr);
        }

        private void mnuRollbackMgr_Click(object sender, EventArgs e)
        {
            // Picks the rollback-transaction connection manager.
            setConnMgr(mnuRollbackMgr, ConnectionMgrType.RollbackTransactionConnMgr);
        }
        #endregion
        #endregion
    }
}
