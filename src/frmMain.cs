/*
 * Builds the main window that runs one build from the loaded settings. The constructor subscribes
 * the event list to Event's two static notifications, and the form's Load reads the settings
 * without raising the build number. Start reloads the settings with the number raised and copies
 * them into the static properties of BuildFileHandler, SourceSafeMgr and VisualStudioMgr. It then
 * calls their steps in a fixed order, and outside fake mode it saves the new number. Those
 * properties must be set before the steps run, because the steps read them. Dispose removes the
 * two subscriptions again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BuildMaster
{
	/// <summary>
	/// Main window. It loads the settings, hands them to the managers, runs the checked steps and
	/// lists every event they send.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView m_lvEvents;
		private System.Windows.Forms.ColumnHeader colEventID;
		private System.Windows.Forms.ColumnHeader colMessage;
		private System.Windows.Forms.CheckBox m_chkGetLatest;
		private System.Windows.Forms.CheckBox m_chkBuildSolution;
		private System.Windows.Forms.CheckBox m_chkCleanBeforeBuild;
		private System.Windows.Forms.CheckBox m_chkCustomSteps;
		private System.Windows.Forms.CheckBox m_chkLabel;
		/// <summary>
		/// The one value handed to all three managers as FakeMode. When it is checked, the raised
		/// build number is also left unsaved.
		/// </summary>
		private System.Windows.Forms.CheckBox m_chkFakeMode;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Button btnConfig;
		private System.Windows.Forms.Button btnAbout;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Taken from GetInstance, so each load done here changes the state that every other
		/// GetInstance caller sees.
		/// </summary>
		private BuildConfigMgr m_buildConfigMgr = null;

		public frmMain()
		{
			InitializeComponent();

			// Event.Send and Event.Error throw when nobody listens, so the list view listens to
			// both before any step can run.
			Event.Notify += new Event.EventNotification(OnNotify);
			Event.Exception += new Event.ExceptionNotification(OnException);
			m_buildConfigMgr = BuildConfigMgr.GetInstance();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Event's handlers are static events, so without these removals they would keep
				// this disposed form reachable and keep adding rows to its list view. A new
				// delegate removes the old one because delegate equality compares the target and
				// the method.
				Event.Notify -= new Event.EventNotification(OnNotify);
				Event.Exception -= new Event.ExceptionNotification(OnException);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_lvEvents = new System.Windows.Forms.ListView();
			this.colEventID = new System.Windows.Forms.ColumnHeader();
			this.colMessage = new System.Windows.Forms.ColumnHeader();
			this.m_chkGetLatest = new System.Windows.Forms.CheckBox();
			this.m_chkBuildSolution = new System.Windows.Forms.CheckBox();
			this.m_chkCleanBeforeBuild = new System.Windows.Forms.CheckBox();
			this.m_chkCustomSteps = new System.Windows.Forms.CheckBox();
			this.m_chkLabel = new System.Windows.Forms.CheckBox();
			this.m_chkFakeMode = new System.Windows.Forms.CheckBox();
			this.btnStart = new System.Windows.Forms.Button();
			this.btnConfig = new System.Windows.Forms.Button();
			this.btnAbout = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lvEvents
			// 
			this.m_lvEvents.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_lvEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.colEventID,
																						 this.colMessage});
			this.m_lvEvents.FullRowSelect = true;
			this.m_lvEvents.GridLines = true;
			this.m_lvEvents.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_lvEvents.Location = new System.Drawing.Point(8, 64);
			this.m_lvEvents.Name = "m_lvEvents";
			this.m_lvEvents.Size = new System.Drawing.Size(576, 344);
			this.m_lvEvents.TabIndex = 0;
			this.m_lvEvents.View = System.Windows.Forms.View.Details;
			// 
			// colEventID
			// 
			this.colEventID.Text = "Event";
			this.colEventID.Width = 112;
			// 
			// colMessage
			// 
			this.colMessage.Text = "Message";
			this.colMessage.Width = 440;
			// 
			// m_chkGetLatest
			// 
			this.m_chkGetLatest.Location = new System.Drawing.Point(8, 8);
			this.m_chkGetLatest.Name = "m_chkGetLatest";
			this.m_chkGetLatest.Size = new System.Drawing.Size(112, 16);
			this.m_chkGetLatest.TabIndex = 1;
			this.m_chkGetLatest.Text = "Get Latest";
			// 
			// m_chkBuildSolution
			// 
			this.m_chkBuildSolution.Location = new System.Drawing.Point(128, 8);
			this.m_chkBuildSolution.Name = "m_chkBuildSolution";
			this.m_chkBuildSolution.Size = new System.Drawing.Size(112, 16);
			this.m_chkBuildSolution.TabIndex = 2;
			this.m_chkBuildSolution.Text = "Build Solution";
			// 
			// m_chkCleanBeforeBuild
			// 
			this.m_chkCleanBeforeBuild.Location = new System.Drawing.Point(248, 8);
			this.m_chkCleanBeforeBuild.Name = "m_chkCleanBeforeBuild";
			this.m_chkCleanBeforeBuild.Size = new System.Drawing.Size(128, 16);
			this.m_chkCleanBeforeBuild.TabIndex = 3;
			this.m_chkCleanBeforeBuild.Text = "Clean Before Build";
			// 
			// m_chkCustomSteps
			// 
			this.m_chkCustomSteps.Location = new System.Drawing.Point(8, 32);
			this.m_chkCustomSteps.Name = "m_chkCustomSteps";
			this.m_chkCustomSteps.Size = new System.Drawing.Size(112, 16);
			this.m_chkCustomSteps.TabIndex = 4;
			this.m_chkCustomSteps.Text = "Custom Steps";
			// 
			// m_chkLabel
			// 
			this.m_chkLabel.Location = new System.Drawing.Point(128, 32);
			this.m_chkLabel.Name = "m_chkLabel";
			this.m_chkLabel.Size = new System.Drawing.Size(112, 16);
			this.m_chkLabel.TabIndex = 5;
			this.m_chkLabel.Text = "Label";
			// 
			// m_chkFakeMode
			// 
			this.m_chkFakeMode.Location = new System.Drawing.Point(248, 32);
			this.m_chkFakeMode.Name = "m_chkFakeMode";
			this.m_chkFakeMode.Size = new System.Drawing.Size(128, 16);
			this.m_chkFakeMode.TabIndex = 6;
			this.m_chkFakeMode.Text = "Fake Mode";
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(400, 8);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(88, 24);
			this.btnStart.TabIndex = 7;
			this.btnStart.Text = "Start";
			this.btnStart.Click += new System.EventHandler(this.OnStart);
			// 
			// btnConfig
			// 
			this.btnConfig.Location = new System.Drawing.Point(496, 8);
			this.btnConfig.Name = "btnConfig";
			this.btnConfig.Size = new System.Drawing.Size(88, 24);
			this.btnConfig.TabIndex = 8;
			this.btnConfig.Text = "Configuration...";
			this.btnConfig.Click += new System.EventHandler(this.OnConfig);
			// 
			// btnAbout
			// 
			this.btnAbout.Location = new System.Drawing.Point(496, 36);
			this.btnAbout.Name = "btnAbout";
			this.btnAbout.Size = new System.Drawing.Size(88, 24);
			this.btnAbout.TabIndex = 9;
			this.btnAbout.Text = "About...";
			this.btnAbout.Click += new System.EventHandler(this.OnAbout);
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(592, 416);
			this.Controls.Add(this.m_lvEvents);
			this.Controls.Add(this.m_chkGetLatest);
			this.Controls.Add(this.m_chkBuildSolution);
			this.Controls.Add(this.m_chkCleanBeforeBuild);
			this.Controls.Add(this.m_chkCustomSteps);
			this.Controls.Add(this.m_chkLabel);
			this.Controls.Add(this.m_chkFakeMode);
			this.Controls.Add(this.btnStart);
			this.Controls.Add(this.btnConfig);
			this.Controls.Add(this.btnAbout);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "BuildMaster";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new frmMain());
		}

		/// <summary>
		/// Passing false keeps the stored build number. For example, a stored 4 stays 4, where true
		/// would give 5.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// The configuration dialog edits the loaded values, so they are read at once.
			m_buildConfigMgr.LoadConfigurationSettings(false);
		}

		/// <summary>
		/// Each notification becomes one row, with the event ID in the first column and the message
		/// in the second. Rows build up until the next Start clears them.
		/// </summary>
		private void OnNotify(Event.ID a_nEventID, string a_strMessage)
		{
			ListViewItem item = this.m_lvEvents.Items.Add(a_nEventID.ToString());
			item.SubItems.Add(a_strMessage);
		}

		private void OnException(Event.ID a_nEventID, string a_strMessage)
		{
			ListViewItem item = this.m_lvEvents.Items.Add(a_nEventID.ToString());
			item.SubItems.Add(a_strMessage);
			// Error rows stand out in red.
			item.ForeColor = Color.Red;
		}

		/// <summary>
		/// Reloads the settings with the next build number, hands them to the managers and runs
		/// the checked steps in order: get latest, build, custom steps, label. Outside fake mode
		/// the new build number is then saved.
		/// </summary>
		private void OnStart(object sender, System.EventArgs e)
		{
			// Clearing first keeps the list to this run's events only.
			this.m_lvEvents.Items.Clear();
			// Passing true raises the build number by one in memory. For example, a stored 4
			// becomes 5, and the label then reads 1.2.3.5.
			m_buildConfigMgr.LoadConfigurationSettings(true);
			// Read once, so all three managers get the same value even if the box changes while
			// the steps run.
			bool bFakeMode = this.m_chkFakeMode.Checked;

			BuildFileHandler.SourceRootPath = m_buildConfigMgr.BuildSourcePath;
			BuildFileHandler.TransitionRootPath = m_buildConfigMgr.BuildTransitionPath;
			BuildFileHandler.OutputPath = m_buildConfigMgr.BuildOutputPath;
			BuildFileHandler.SSProject = m_buildConfigMgr.SSProject;
			BuildFileHandler.vMajor = m_buildConfigMgr.BuildMajor.ToString();
			BuildFileHandler.vMinor = m_buildConfigMgr.BuildMinor.ToString();
			BuildFileHandler.vRevision = m_buildConfigMgr.BuildRevision.ToString();
			BuildFileHandler.vBuildNumber = m_buildConfigMgr.BuildNumber.ToString();
			BuildFileHandler.DoCustomSteps = this.m_chkCustomSteps.Checked;
			BuildFileHandler.FakeMode = bFakeMode;

			SourceSafeMgr.SSDBPath = m_buildConfigMgr.SSDatabase;
			SourceSafeMgr.UserName = m_buildConfigMgr.SSUserID;
			SourceSafeMgr.LocalPath = m_buildConfigMgr.SSLocalPath;
			SourceSafeMgr.SSProjectPath = m_buildConfigMgr.SSProject;
			// Must follow the four version assignments above, because AssembleVersion reads them.
			// With 1, 2, 3 and 5 and a '.' separator, the label is 1.2.3.5.
			SourceSafeMgr.ProjectLabel = BuildFileHandler.AssembleVersion('.');
			SourceSafeMgr.LabelComment = m_buildConfigMgr.BuildType;
			SourceSafeMgr.FakeMode = bFakeMode;

			string strConfig = m_buildConfigMgr.VSConfig;
			VisualStudioMgr.SolutionPath = m_buildConfigMgr.VSSolutionPath;
			VisualStudioMgr.Configuration = strConfig;
			// "All" turns on both flags, "Debug" or "Release" turns on only its own, and any other
			// value leaves both off.
			VisualStudioMgr.BuildDebug = strConfig.Equals("All") || strConfig.Equals("Debug");
			VisualStudioMgr.BuildRelease = strConfig.Equals("All") || strConfig.Equals("Release");
			VisualStudioMgr.UseBuildMasterBuildOrder = m_buildConfigMgr.UseBuildMasterBuildOrder;
			VisualStudioMgr.CleanBeforeBuild = this.m_chkCleanBeforeBuild.Checked;
			VisualStudioMgr.FakeMode = bFakeMode;

			// Steps run in this order and each one only when its box is checked.
			if (this.m_chkGetLatest.Checked)
				SourceSafeMgr.GetLatest();
			if (this.m_chkBuildSolution.Checked)
				VisualStudioMgr.BuildSolution();
			// Called every time. When DoCustomSteps is false it only reports NoAction.
			BuildFileHandler.PerformCustomBuild();
			if (this.m_chkLabel.Checked)
				SourceSafeMgr.Label();

			// The loader raised the build number in memory only; the setter writes it to the
			// document so that Save keeps it.
			if (!bFakeMode)
			{
				m_buildConfigMgr.BuildNumber = m_buildConfigMgr.BuildNumber;
				m_buildConfigMgr.Save();
			}
		}

		private void OnConfig(object sender, System.EventArgs e)
		{
			// ShowDialog does not dispose the form when it closes, so the dialog is disposed here.
			frmConfig dlg = new frmConfig();
			dlg.ShowDialog(this);
			dlg.Dispose();
		}

		private void OnAbout(object sender, System.EventArgs e)
		{
			frmAbout dlg = new frmAbout();
			dlg.ShowDialog(this);
			dlg.Dispose();
		}
	}
}
