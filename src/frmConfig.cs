/*
 * Shows the build settings held by a BuildConfigMgr instance in a four-tab window and writes the
 * user's changes back to that instance. On Load, the text boxes, the two combos, the check box and
 * three checkable lists (Visual Studio projects, InstallShield projects and email recipients) are
 * filled from the manager. After that, each check, build-type pick, order toggle or browse result
 * is pushed to the manager at once, keyed by one column of the list row. The user ID, project and
 * configuration text are copied only when the form closes, just before the manager is saved.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BuildMaster
{
    /// <summary>
    /// The window has no OK or Cancel button: every edit goes straight to the manager, and closing
    /// the form is what commits the settings, because OnClose calls Save.
    /// </summary>
    public class frmConfig : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ListView lvISProjects;
        private System.Windows.Forms.ListView lvEmailRecipients;
        private System.Windows.Forms.ColumnHeader colEmailRecipient;
        private System.Windows.Forms.Button btnEmailInactiveAll;
        private System.Windows.Forms.Button btnEmailActiveAll;
        private System.Windows.Forms.ColumnHeader colBuildOrder;
        private System.Windows.Forms.ColumnHeader colUniqueName;
        private System.Windows.Forms.ColumnHeader colRemoteFolder;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colProject2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button btnISProjectEnableAll;
        private System.Windows.Forms.Button btnISProjectDisableAll;
        private System.Windows.Forms.Button btnVSProjectSelectAll;
        private System.Windows.Forms.Button btnVSProjectUnselectAll;
        private System.Windows.Forms.ListView lvVSProjects;
        private System.Windows.Forms.TabControl tabConfig;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.TabPage tabEmail;
        private System.Windows.Forms.TabPage tabVisualStudio;
        private System.Windows.Forms.TabPage tabInstallShield;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox m_comboBuildType;
        private System.Windows.Forms.ComboBox m_comboVSConfig;
        private System.Windows.Forms.TextBox m_txtSSUserID;
        private System.Windows.Forms.TextBox m_txtSSProject;
        private System.Windows.Forms.TextBox m_txtSSDatabase;
        private System.Windows.Forms.TextBox m_txtSSLocalPath;
        private System.Windows.Forms.CheckBox m_chkUseBuildMasterBuildOrder;
        private System.Windows.Forms.TextBox m_txtBuildOutputPath;
        private System.Windows.Forms.TextBox m_txtVSSolutionPath;
        private System.Windows.Forms.TextBox m_txtBuildTransitionPath;
        private System.Windows.Forms.TextBox m_txtBuildSourcePath;
        private System.Windows.Forms.ColumnHeader colISProject;
        private System.Windows.Forms.TextBox m_txtInstallProjectsPath;
        /// <summary>
        /// A single file picker serves both the database and the solution browse handlers. Its
        /// filter lists INI files first, so it opens on that filter unless the user switches.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog m_OFD;
        /// <summary>
        /// The five folder browse handlers use this picker through GetSelectedPath.
        /// </summary>
        private System.Windows.Forms.FolderBrowserDialog m_FBD;
        private System.Windows.Forms.Button btnBrowseBuildOutput;
        private System.Windows.Forms.Button btnBrowseBuildTransition;
        private System.Windows.Forms.Button btnBrowseVSSolution;
        private System.Windows.Forms.Button btnBrowseInstallShieldProjects;
        private System.Windows.Forms.Button btnBrowseComponentSource;
        private System.Windows.Forms.Button btnBrowseSSLocalPath;
        private System.Windows.Forms.Button btnBrowseSSDadabase;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        
        /// <summary>
        /// Set once in the constructor. Every read on Load and every write from the handlers goes
        /// through this instance.
        /// </summary>
        private BuildConfigMgr m_buildConfigMgr = null;

        public frmConfig()
        {
            // The controls and their event wiring must exist before Load fires. The manager is
            // first used in Load, so fetching it after InitializeComponent is enough.
            InitializeComponent();

            m_buildConfigMgr = BuildConfigMgr.GetInstance();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is disposed here. The manager is not disposed by this
            // form.
            if( disposing )
            {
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmConfig));
            this.lvISProjects = new System.Windows.Forms.ListView();
            this.colISProject = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.lvEmailRecipients = new System.Windows.Forms.ListView();
            this.colEmailRecipient = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.btnEmailInactiveAll = new System.Windows.Forms.Button();
            this.btnEmailActiveAll = new System.Windows.Forms.Button();
            this.btnISProjectEnableAll = new System.Windows.Forms.Button();
            this.btnISProjectDisableAll = new System.Windows.Forms.Button();
            this.lvVSProjects = new System.Windows.Forms.ListView();
            this.colBuildOrder = new System.Windows.Forms.ColumnHeader();
            this.colProject2 = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colUniqueName = new System.Windows.Forms.ColumnHeader();
            this.colRemoteFolder = new System.Windows.Forms.ColumnHeader();
            this.btnVSProjectSelectAll = new System.Windows.Forms.Button();
            this.btnVSProjectUnselectAll = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.tabConfig = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.btnBrowseBuildOutput = new System.Windows.Forms.Button();
            this.btnBrowseBuildTransition = new System.Windows.Forms.Button();
            this.btnBrowseVSSolution = new System.Windows.Forms.Button();
            this.btnBrowseInstallShieldProjects = new System.Windows.Forms.Button();
            this.btnBrowseComponentSource = new System.Windows.Forms.Button();
            this.btnBrowseSSLocalPath = new System.Windows.Forms.Button();
            this.btnBrowseSSDadabase = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.m_comboVSConfig = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_txtInstallProjectsPath = new System.Windows.Forms.TextBox();
            this.m_txtBuildSourcePath = new System.Windows.Forms.TextBox();
            this.m_txtBuildTransitionPath = new System.Windows.Forms.TextBox();
            this.m_txtVSSolutionPath = new System.Windows.Forms.TextBox();
            this.m_txtSSLocalPath = new System.Windows.Forms.TextBox();
            this.m_txtBuildOutputPath = new System.Windows.Forms.TextBox();
            this.m_txtSSDatabase = new System.Windows.Forms.TextBox();
            this.m_txtSSProject = new System.Windows.Forms.TextBox();
            this.m_txtSSUserID = new System.Windows.Forms.TextBox();
            this.m_chkUseBuildMasterBuildOrder = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_comboBuildType = new System.Windows.Forms.ComboBox();
            this.tabVisualStudio = new System.Windows.Forms.TabPage();
            this.tabInstallShield = new System.Windows.Forms.TabPage();
            this.tabEmail = new System.Windows.Forms.TabPage();
            this.m_OFD = new System.Windows.Forms.OpenFileDialog();
            this.m_FBD = new System.Windows.Forms.FolderBrowserDialog();
            this.tabConfig.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.tabVisualStudio.SuspendLayout();
            this.tabInstallShield.SuspendLayout();
            this.tabEmail.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvISProjects
            // 
            this.lvISProjects.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvISProjects.CheckBoxes = true;
            this.lvISProjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                            this.colISProject,
                                                                                            this.columnHeader2,
                                                                                            this.columnHeader4,
                                                                                            this.columnHeader5});
            this.lvISProjects.FullRowSelect = true;
            this.lvISProjects.GridLines = true;
            this.lvISProjects.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvISProjects.Location = new System.Drawing.Point(8, 24);
            this.lvISProjects.Name = "lvISProjects";
            this.lvISProjects.Size = new System.Drawing.Size(520, 400);
            this.lvISProjects.TabIndex = 9;
            this.lvISProjects.View = System.Windows.Forms.View.Details;
            this.lvISProjects.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnISProjectCheck);
            // 
            // colISProject
            // 
            this.colISProject.Text = "Description";
            this.colISProject.Width = 102;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Name";
            this.columnHeader2.Width = 99;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Output Root";
            this.columnHeader4.Width = 96;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Setup Folder";
            this.columnHeader5.Width = 192;
            // 
            // lvEmailRecipients
            // 
            this.lvEmailRecipients.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvEmailRecipients.CheckBoxes = true;
            this.lvEmailRecipients.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                                this.colEmailRecipient,
                                                                                                this.columnHeader1,
                                                                                                this.columnHeader3});
            this.lvEmailRecipients.FullRowSelect = true;
            this.lvEmailRecipients.GridLines = true;
            this.lvEmailRecipients.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvEmailRecipients.Location = new System.Drawing.Point(8, 24);
            this.lvEmailRecipients.Name = "lvEmailRecipients";
            this.lvEmailRecipients.Size = new System.Drawing.Size(520, 400);
            this.lvEmailRecipients.TabIndex = 10;
            this.lvEmailRecipients.View = System.Windows.Forms.View.Details;
            this.lvEmailRecipients.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnEmailRecipientCheck);
            // 
            // colEmailRecipient
            // 
            this.colEmailRecipient.Text = "Alias";
            this.colEmailRecipient.Width = 127;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Address";
            this.columnHeader1.Width = 164;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Pager";
            this.columnHeader3.Width = 195;
            // 
            // btnEmailInactiveAll
            // 
            this.btnEmailInactiveAll.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnEmailInactiveAll.Location = new System.Drawing.Point(456, 432);
            this.btnEmailInactiveAll.Name = "btnEmailInactiveAll";
            this.btnEmailInactiveAll.Size = new System.Drawing.Size(72, 18);
            this.btnEmailInactiveAll.TabIndex = 11;
            this.btnEmailInactiveAll.Text = "Inactive All";
            this.btnEmailInactiveAll.Click += new System.EventHandler(this.btnEmailInactiveAll_Click);
            // 
            // btnEmailActiveAll
            // 
            this.btnEmailActiveAll.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnEmailActiveAll.Location = new System.Drawing.Point(376, 432);
            this.btnEmailActiveAll.Name = "btnEmailActiveAll";
            this.btnEmailActiveAll.Size = new System.Drawing.Size(72, 18);
            this.btnEmailActiveAll.TabIndex = 12;
            this.btnEmailActiveAll.Text = "Active All";
            this.btnEmailActiveAll.Click += new System.EventHandler(this.btnEmailActiveAll_Click);
            // 
            // btnISProjectEnableAll
            // 
            this.btnISProjectEnableAll.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnISProjectEnableAll.Location = new System.Drawing.Point(376, 432);
            this.btnISProjectEnableAll.Name = "btnISProjectEnableAll";
            this.btnISProjectEnableAll.Size = new System.Drawing.Size(72, 18);
            this.btnISProjectEnableAll.TabIndex = 13;
            this.btnISProjectEnableAll.Text = "Enable All";
            this.btnISProjectEnableAll.Click += new System.EventHandler(this.btnISProjectEnableAll_Click);
            // 
            // btnISProjectDisableAll
            // 
            this.btnISProjectDisableAll.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnISProjectDisableAll.Location = new System.Drawing.Point(456, 432);
            this.btnISProjectDisableAll.Name = "btnISProjectDisableAll";
            this.btnISProjectDisableAll.Size = new System.Drawing.Size(72, 18);
            this.btnISProjectDisableAll.TabIndex = 14;
            this.btnISProjectDisableAll.Text = "Disable All";
            this.btnISProjectDisableAll.Click += new System.EventHandler(this.btnISProjectDisableAll_Click);
            // 
            // lvVSProjects
            // 
            this.lvVSProjects.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvVSProjects.CheckBoxes = true;
            this.lvVSProjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                            this.colBuildOrder,
                                                                                            this.colProject2,
                                                                                            this.colName,
                                                                                            this.colUniqueName,
                                                                                            this.colRemoteFolder});
            this.lvVSProjects.FullRowSelect = true;
            this.lvVSProjects.GridLines = true;
            this.lvVSProjects.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvVSProjects.LabelEdit = true;
            this.lvVSProjects.Location = new System.Drawing.Point(8, 24);
            this.lvVSProjects.Name = "lvVSProjects";
            this.lvVSProjects.Size = new System.Drawing.Size(520, 400);
            this.lvVSProjects.TabIndex = 17;
            this.lvVSProjects.View = System.Windows.Forms.View.Details;
            this.lvVSProjects.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnVSProjectCheck);
            // 
            // colBuildOrder
            // 
            this.colBuildOrder.Text = "Build Order";
            this.colBuildOrder.Width = 65;
            // 
            // colProject2
            // 
            this.colProject2.Text = "Project";
            this.colProject2.Width = 80;
            // 
            // colName
            // 
            this.colName.Text = "Name";
            this.colName.Width = 88;
            // 
            // colUniqueName
            // 
            this.colUniqueName.Text = "Unique Name";
            this.colUniqueName.Width = 121;
            // 
            // colRemoteFolder
            // 
            this.colRemoteFolder.Text = "Remote Folder";
            this.colRemoteFolder.Width = 141;
            // 
            // btnVSProjectSelectAll
            // 
            this.btnVSProjectSelectAll.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnVSProjectSelectAll.Location = new System.Drawing.Point(376, 432);
            this.btnVSProjectSelectAll.Name = "btnVSProjectSelectAll";
            this.btnVSProjectSelectAll.Size = new System.Drawing.Size(72, 18);
            this.btnVSProjectSelectAll.TabIndex = 19;
            this.btnVSProjectSelectAll.Text = "Select All";
            this.btnVSProjectSelectAll.Click += new System.EventHandler(this.btnVSProjectSelectAll_Click);
            // 
            // btnVSProjectUnselectAll
            // 
            this.btnVSProjectUnselectAll.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnVSProjectUnselectAll.Location = new System.Drawing.Point(456, 432);
            this.btnVSProjectUnselectAll.Name = "btnVSProjectUnselectAll";
            this.btnVSProjectUnselectAll.Size = new System.Drawing.Size(72, 18);
            this.btnVSProjectUnselectAll.TabIndex = 20;
            this.btnVSProjectUnselectAll.Text = "Unselect All";
            this.btnVSProjectUnselectAll.Click += new System.EventHandler(this.btnVSProjectUnselectAll_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(176, 16);
            this.label1.TabIndex = 21;
            this.label1.Text = "Visual Studio Solution\'s Projects:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(368, 16);
            this.label2.TabIndex = 22;
            this.label2.Text = "InstallShield:";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 8);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 16);
            this.label4.TabIndex = 23;
            this.label4.Text = "Email Recipients:";
            // 
            // tabConfig
            // 
            this.tabConfig.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabConfig.Controls.Add(this.tabGeneral);
            this.tabConfig.Controls.Add(this.tabVisualStudio);
            this.tabConfig.Controls.Add(this.tabInstallShield);
            this.tabConfig.Controls.Add(this.tabEmail);
            this.tabConfig.Location = new System.Drawing.Point(8, 8);
            this.tabConfig.Name = "tabConfig";
            this.tabConfig.SelectedIndex = 0;
            this.tabConfig.Size = new System.Drawing.Size(544, 512);
            this.tabConfig.TabIndex = 24;
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.btnBrowseBuildOutput);
            this.tabGeneral.Controls.Add(this.btnBrowseBuildTransition);
            this.tabGeneral.Controls.Add(this.btnBrowseVSSolution);
            this.tabGeneral.Controls.Add(this.btnBrowseInstallShieldProjects);
            this.tabGeneral.Controls.Add(this.btnBrowseComponentSource);
            this.tabGeneral.Controls.Add(this.btnBrowseSSLocalPath);
            this.tabGeneral.Controls.Add(this.btnBrowseSSDadabase);
            this.tabGeneral.Controls.Add(this.label14);
            this.tabGeneral.Controls.Add(this.m_comboVSConfig);
            this.tabGeneral.Controls.Add(this.label13);
            this.tabGeneral.Controls.Add(this.label12);
            this.tabGeneral.Controls.Add(this.label11);
            this.tabGeneral.Controls.Add(this.label10);
            this.tabGeneral.Controls.Add(this.label9);
            this.tabGeneral.Controls.Add(this.label8);
            this.tabGeneral.Controls.Add(this.label7);
            this.tabGeneral.Controls.Add(this.label6);
            this.tabGeneral.Controls.Add(this.label5);
            this.tabGeneral.Controls.Add(this.m_txtInstallProjectsPath);
            this.tabGeneral.Controls.Add(this.m_txtBuildSourcePath);
            this.tabGeneral.Controls.Add(this.m_txtBuildTransitionPath);
            this.tabGeneral.Controls.Add(this.m_txtVSSolutionPath);
            this.tabGeneral.Controls.Add(this.m_txtSSLocalPath);
            this.tabGeneral.Controls.Add(this.m_txtBuildOutputPath);
            this.tabGeneral.Controls.Add(this.m_txtSSDatabase);
            this.tabGeneral.Controls.Add(this.m_txtSSProject);
            this.tabGeneral.Controls.Add(this.m_txtSSUserID);
            this.tabGeneral.Controls.Add(this.m_chkUseBuildMasterBuildOrder);
            this.tabGeneral.Controls.Add(this.label3);
            this.tabGeneral.Controls.Add(this.m_comboBuildType);
            this.tabGeneral.Location = new System.Drawing.Point(4, 25);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Size = new System.Drawing.Size(536, 483);
            this.tabGeneral.TabIndex = 3;
            this.tabGeneral.Text = "General";
            // 
            // btnBrowseBuildOutput
            // 
            this.btnBrowseBuildOutput.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnBrowseBuildOutput.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowseBuildOutput.Image")));
            this.btnBrowseBuildOutput.Location = new System.Drawing.Point(496, 248);
            this.btnBrowseBuildOutput.Name = "btnBrowseBuildOutput";
            this.btnBrowseBuildOutput.Size = new System.Drawing.Size(20, 20);
            this.btnBrowseBuildOutput.TabIndex = 54;
            this.btnBrowseBuildOutput.Click += new System.EventHandler(this.OnBrowseBuildOutputPath);
            // 
            // btnBrowseBuildTransition
            // 
            this.btnBrowseBuildTransition.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnBrowseBuildTransition.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowseBuildTransition.Image")));
            this.btnBrowseBuildTransition.Location = new System.Drawing.Point(496, 192);
            this.btnBrowseBuildTransition.Name = "btnBrowseBuildTransition";
            this.btnBrowseBuildTransition.Size = new System.Drawing.Size(20, 20);
            this.btnBrowseBuildTransition.TabIndex = 53;
            this.btnBrowseBuildTransition.Click += new System.EventHandler(this.OnBrowseBuildTransitionPath);
            // 
            // btnBrowseVSSolution
            // 
            this.btnBrowseVSSolution.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnBrowseVSSolution.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowseVSSolution.Image")));
            this.btnBrowseVSSolution.Location = new System.Drawing.Point(496, 136);
            this.btnBrowseVSSolution.Name = "btnBrowseVSSolution";
            this.btnBrowseVSSolution.Size = new System.Drawing.Size(20, 20);
            this.btnBrowseVSSolution.TabIndex = 52;
            this.btnBrowseVSSolution.Click += new System.EventHandler(this.OnBrowseVSSolutionPath);
            // 
            // btnBrowseInstallShieldProjects
            // 
            this.btnBrowseInstallShieldProjects.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnBrowseInstallShieldProjects.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowseInstallShieldProjects.Image")));
            this.btnBrowseInstallShieldProjects.Location = new System.Drawing.Point(244, 248);
            this.btnBrowseInstallShieldProjects.Name = "btnBrowseInstallShieldProjects";
            this.btnBrowseInstallShieldProjects.Size = new System.Drawing.Size(20, 20);
            this.btnBrowseInstallShieldProjects.TabIndex = 51;
            this.btnBrowseInstallShieldProjects.Click += new System.EventHandler(this.OnBrowseInstallProjectPath);
            // 
            // btnBrowseComponentSource
            // 
            this.btnBrowseComponentSource.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnBrowseComponentSource.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowseComponentSource.Image")));
            this.btnBrowseComponentSource.Location = new System.Drawing.Point(244, 192);
            this.btnBrowseComponentSource.Name = "btnBrowseComponentSource";
            this.btnBrowseComponentSource.Size = new System.Drawing.Size(20, 20);
            this.btnBrowseComponentSource.TabIndex = 50;
            this.btnBrowseComponentSource.Click += new System.EventHandler(this.OnBrowseVSComponentSourcePath);
            // 
            // btnBrowseSSLocalPath
            // 
            this.btnBrowseSSLocalPath.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnBrowseSSLocalPath.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowseSSLocalPath.Image")));
            this.btnBrowseSSLocalPath.Location = new System.Drawing.Point(244, 136);
            this.btnBrowseSSLocalPath.Name = "btnBrowseSSLocalPath";
            this.btnBrowseSSLocalPath.Size = new System.Drawing.Size(20, 20);
            this.btnBrowseSSLocalPath.TabIndex = 49;
            this.btnBrowseSSLocalPath.Click += new System.EventHandler(this.OnBrowseSSLocalPath);
            // 
            // btnBrowseSSDadabase
            // 
            this.btnBrowseSSDadabase.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnBrowseSSDadabase.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowseSSDadabase.Image")));
            this.btnBrowseSSDadabase.Location = new System.Drawing.Point(496, 80);
            this.btnBrowseSSDadabase.Name = "btnBrowseSSDadabase";
            this.btnBrowseSSDadabase.Size = new System.Drawing.Size(20, 20);
            this.btnBrowseSSDadabase.TabIndex = 48;
            this.btnBrowseSSDadabase.Click += new System.EventHandler(this.OnBrowseSSDatabase);
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(136, 8);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(100, 16);
            this.label14.TabIndex = 47;
            this.label14.Text = "Configuration:";
            // 
            // m_comboVSConfig
            // 
            this.m_comboVSConfig.Items.AddRange(new object[] {
                                                                 "All",
                                                                 "Debug",
                                                                 "Release"});
            this.m_comboVSConfig.Location = new System.Drawing.Point(136, 24);
            this.m_comboVSConfig.Name = "m_comboVSConfig";
            this.m_comboVSConfig.Size = new System.Drawing.Size(121, 21);
            this.m_comboVSConfig.TabIndex = 46;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(8, 232);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(152, 16);
            this.label13.TabIndex = 45;
            this.label13.Text = "InstallShield Projects Path:";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(8, 176);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(144, 16);
            this.label12.TabIndex = 44;
            this.label12.Text = "Components Source Path:";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(280, 176);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(96, 16);
            this.label11.TabIndex = 43;
            this.label11.Text = "Transition Path:";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(280, 120);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(100, 16);
            this.label10.TabIndex = 42;
            this.label10.Text = "Solution Path:";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(280, 232);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(152, 16);
            this.label9.TabIndex = 41;
            this.label9.Text = "Output Path: (bin, map, pdb)";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(280, 64);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(208, 16);
            this.label8.TabIndex = 40;
            this.label8.Text = "Source Safe Database: (srcsafe.ini path)";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 120);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(100, 16);
            this.label7.TabIndex = 39;
            this.label7.Text = "Local Path:";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(136, 64);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(112, 16);
            this.label6.TabIndex = 38;
            this.label6.Text = "Source Safe Project:";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 64);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(112, 16);
            this.label5.TabIndex = 37;
            this.label5.Text = "Source Safe User ID:";
            // 
            // m_txtInstallProjectsPath
            // 
            this.m_txtInstallProjectsPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtInstallProjectsPath.Location = new System.Drawing.Point(8, 248);
            this.m_txtInstallProjectsPath.Name = "m_txtInstallProjectsPath";
            this.m_txtInstallProjectsPath.Size = new System.Drawing.Size(240, 20);
            this.m_txtInstallProjectsPath.TabIndex = 36;
            this.m_txtInstallProjectsPath.Text = "";
            // 
            // m_txtBuildSourcePath
            // 
            this.m_txtBuildSourcePath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtBuildSourcePath.Location = new System.Drawing.Point(8, 192);
            this.m_txtBuildSourcePath.Name = "m_txtBuildSourcePath";
            this.m_txtBuildSourcePath.Size = new System.Drawing.Size(240, 20);
            this.m_txtBuildSourcePath.TabIndex = 35;
            this.m_txtBuildSourcePath.Text = "";
            // 
            // m_txtBuildTransitionPath
            // 
            this.m_txtBuildTransitionPath.Location = new System.Drawing.Point(280, 192);
            this.m_txtBuildTransitionPath.Name = "m_txtBuildTransitionPath";
            this.m_txtBuildTransitionPath.Size = new System.Drawing.Size(216, 20);
            this.m_txtBuildTransitionPath.TabIndex = 34;
            this.m_txtBuildTransitionPath.Text = "";
            // 
            // m_txtVSSolutionPath
            // 
            this.m_txtVSSolutionPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtVSSolutionPath.Location = new System.Drawing.Point(280, 136);
            this.m_txtVSSolutionPath.Name = "m_txtVSSolutionPath";
            this.m_txtVSSolutionPath.Size = new System.Drawing.Size(224, 20);
            this.m_txtVSSolutionPath.TabIndex = 33;
            this.m_txtVSSolutionPath.Text = "";
            // 
            // m_txtSSLocalPath
            // 
            this.m_txtSSLocalPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtSSLocalPath.Location = new System.Drawing.Point(8, 136);
            this.m_txtSSLocalPath.Name = "m_txtSSLocalPath";
            this.m_txtSSLocalPath.Size = new System.Drawing.Size(240, 20);
            this.m_txtSSLocalPath.TabIndex = 32;
            this.m_txtSSLocalPath.Text = "";
            // 
            // m_txtBuildOutputPath
            // 
            this.m_txtBuildOutputPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtBuildOutputPath.Location = new System.Drawing.Point(280, 248);
            this.m_txtBuildOutputPath.Name = "m_txtBuildOutputPath";
            this.m_txtBuildOutputPath.Size = new System.Drawing.Size(224, 20);
            this.m_txtBuildOutputPath.TabIndex = 31;
            this.m_txtBuildOutputPath.Text = "";
            // 
            // m_txtSSDatabase
            // 
            this.m_txtSSDatabase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtSSDatabase.Location = new System.Drawing.Point(280, 80);
            this.m_txtSSDatabase.Name = "m_txtSSDatabase";
            this.m_txtSSDatabase.Size = new System.Drawing.Size(224, 20);
            this.m_txtSSDatabase.TabIndex = 30;
            this.m_txtSSDatabase.Text = "";
            // 
            // m_txtSSProject
            // 
            this.m_txtSSProject.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtSSProject.Location = new System.Drawing.Point(136, 80);
            this.m_txtSSProject.Name = "m_txtSSProject";
            this.m_txtSSProject.Size = new System.Drawing.Size(128, 20);
            this.m_txtSSProject.TabIndex = 29;
            this.m_txtSSProject.Text = "";
            // 
            // m_txtSSUserID
            // 
            this.m_txtSSUserID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtSSUserID.Location = new System.Drawing.Point(8, 80);
            this.m_txtSSUserID.Name = "m_txtSSUserID";
            this.m_txtSSUserID.Size = new System.Drawing.Size(112, 20);
            this.m_txtSSUserID.TabIndex = 28;
            this.m_txtSSUserID.Text = "";
            // 
            // m_chkUseBuildMasterBuildOrder
            // 
            this.m_chkUseBuildMasterBuildOrder.Location = new System.Drawing.Point(280, 29);
            this.m_chkUseBuildMasterBuildOrder.Name = "m_chkUseBuildMasterBuildOrder";
            this.m_chkUseBuildMasterBuildOrder.Size = new System.Drawing.Size(200, 16);
            this.m_chkUseBuildMasterBuildOrder.TabIndex = 27;
            this.m_chkUseBuildMasterBuildOrder.Text = "Use BuildMaster Build Order";
            this.m_chkUseBuildMasterBuildOrder.CheckedChanged += new System.EventHandler(this.OnUseBuildMasterBuildOrderChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 16);
            this.label3.TabIndex = 25;
            this.label3.Text = "Build Type:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_comboBuildType
            // 
            this.m_comboBuildType.ItemHeight = 13;
            this.m_comboBuildType.Items.AddRange(new object[] {
                                                                  "ALPHA",
                                                                  "BETA",
                                                                  "RELEASE"});
            this.m_comboBuildType.Location = new System.Drawing.Point(8, 24);
            this.m_comboBuildType.Name = "m_comboBuildType";
            this.m_comboBuildType.Size = new System.Drawing.Size(112, 21);
            this.m_comboBuildType.TabIndex = 26;
            this.m_comboBuildType.SelectedIndexChanged += new System.EventHandler(this.OnBuildTypeChanged);
            // 
            // tabVisualStudio
            // 
            this.tabVisualStudio.Controls.Add(this.label1);
            this.tabVisualStudio.Controls.Add(this.lvVSProjects);
            this.tabVisualStudio.Controls.Add(this.btnVSProjectUnselectAll);
            this.tabVisualStudio.Controls.Add(this.btnVSProjectSelectAll);
            this.tabVisualStudio.Location = new System.Drawing.Point(4, 25);
            this.tabVisualStudio.Name = "tabVisualStudio";
            this.tabVisualStudio.Size = new System.Drawing.Size(536, 483);
            this.tabVisualStudio.TabIndex = 1;
            this.tabVisualStudio.Text = "VisualStudio";
            // 
            // tabInstallShield
            // 
            this.tabInstallShield.Controls.Add(this.label2);
            this.tabInstallShield.Controls.Add(this.lvISProjects);
            this.tabInstallShield.Controls.Add(this.btnISProjectEnableAll);
            this.tabInstallShield.Controls.Add(this.btnISProjectDisableAll);
            this.tabInstallShield.Location = new System.Drawing.Point(4, 25);
            this.tabInstallShield.Name = "tabInstallShield";
            this.tabInstallShield.Size = new System.Drawing.Size(536, 483);
            this.tabInstallShield.TabIndex = 2;
            this.tabInstallShield.Text = "InstallShield";
            // 
            // tabEmail
            // 
            this.tabEmail.Controls.Add(this.lvEmailRecipients);
            this.tabEmail.Controls.Add(this.btnEmailActiveAll);
            this.tabEmail.Controls.Add(this.btnEmailInactiveAll);
            this.tabEmail.Controls.Add(this.label4);
            this.tabEmail.Location = new System.Drawing.Point(4, 25);
            this.tabEmail.Name = "tabEmail";
            this.tabEmail.Size = new System.Drawing.Size(536, 483);
            this.tabEmail.TabIndex = 0;
            this.tabEmail.Text = "Email";
            // 
            // m_OFD
            // 
            this.m_OFD.DefaultExt = "sln";
            this.m_OFD.Filter = "INI Files (*.ini)|*.ini|Solutions (*.sln)|*.sln|All files (*.*)|*.*";
            // 
            // frmConfig
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(554, 528);
            this.Controls.Add(this.tabConfig);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configuration";
            this.Load += new System.EventHandler(this.frmConfig_Load);
            this.Closed += new System.EventHandler(this.OnClose);
            this.tabConfig.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabVisualStudio.ResumeLayout(false);
            this.tabInstallShield.ResumeLayout(false);
            this.tabEmail.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private void frmConfig_Load(object sender, System.EventArgs e)
        {
            // FindString is a case-insensitive prefix search that returns -1 when nothing matches,
            // and then no selection is made. For example, a stored "Debug" gives index 1.
            int nIndex = this.m_comboVSConfig.FindString(m_buildConfigMgr.VSConfig);	
            if (0 <= nIndex)
            {
                this.m_comboVSConfig.SelectedIndex = nIndex;
            }
            // Assigning Checked raises CheckedChanged when the value differs, which writes the
            // same value straight back to the manager.
            this.m_chkUseBuildMasterBuildOrder.Checked = m_buildConfigMgr.UseBuildMasterBuildOrder;
            this.m_txtSSUserID.Text = m_buildConfigMgr.SSUserID;
            this.m_txtSSProject.Text = m_buildConfigMgr.SSProject;
            this.m_txtSSDatabase.Text = m_buildConfigMgr.SSDatabase;
            this.m_txtSSLocalPath.Text = m_buildConfigMgr.SSLocalPath;
            // The path boxes are filled here, but no handler reads them on close. Their text
            // reaches the manager only through the browse handlers below.
            this.m_txtBuildOutputPath.Text = m_buildConfigMgr.BuildOutputPath;
            this.m_txtInstallProjectsPath.Text = m_buildConfigMgr.InstallProjectsPath;
            this.m_txtVSSolutionPath.Text = m_buildConfigMgr.VSSolutionPath;
            this.m_txtBuildTransitionPath.Text = m_buildConfigMgr.BuildTransitionPath;
            this.m_txtBuildSourcePath.Text = m_buildConfigMgr.BuildSourcePath;

            ListViewItem item = null;

            VSFile file;
            int nCounter = 0;
            // Rows are built in the manager's order. GetVSFile is given 1 through Count rather
            // than the 0-based counter, so three files are fetched as 1, 2 and 3, while the other
            // two lists index their arrays from 0.
            while (nCounter < m_buildConfigMgr.m_aryVSFiles.Count)
            {
                file = m_buildConfigMgr.GetVSFile(nCounter+1);
                // The build order becomes the row text, which puts the project name in
                // SubItems[1]. The check handler and the select-all buttons depend on that column
                // position.
                item = this.lvVSProjects.Items.Add(file.BuildOrder.ToString());
                item.SubItems.Add(file.Project);
                item.SubItems.Add(file.Name);
                item.SubItems.Add(file.UniqueName);
                item.SubItems.Add(file.FolderRemote);
                item.Checked = file.Enabled;
                nCounter++;
            }

            ISFile isFile;
            nCounter = 0;
            while (nCounter < m_buildConfigMgr.m_aryISFiles.Count)
            {
                isFile = (ISFile)m_buildConfigMgr.m_aryISFiles[nCounter];
                // The description is the row text and is the key that EnableISProject later passes
                // to the manager.
                item = this.lvISProjects.Items.Add(isFile.Description);          
                item.SubItems.Add(isFile.Name);
                item.SubItems.Add(isFile.SetupRoot);
                item.SubItems.Add(isFile.FolderSetup);
                item.Checked = isFile.Enabled;
                nCounter++;
            }
            
            // BuildType is upper-cased to suit the ALPHA, BETA and RELEASE items. A match sets
            // SelectedIndex, which raises SelectedIndexChanged. As a result, a stored "beta" is
            // written back as "BETA" by OnBuildTypeChanged during Load.
            nIndex = this.m_comboBuildType.FindString(m_buildConfigMgr.BuildType.ToUpper());	
            if (0 <= nIndex)
            {
                this.m_comboBuildType.SelectedIndex = nIndex;
            }

            EmailRecipient recipient;
            nCounter = 0;
            while (nCounter < m_buildConfigMgr.m_aryRecipients.Count)
            {
                recipient = (EmailRecipient)m_buildConfigMgr.m_aryRecipients[nCounter];
                // The alias is the row text and is the key that ActivateRecipient hands to the
                // manager.
                item = this.lvEmailRecipients.Items.Add(recipient.Alias);
                item.SubItems.Add(recipient.Address);
                item.SubItems.Add(recipient.Pager);
                item.Checked = recipient.Active;
                nCounter++;
            }
      
        }

        private void OnBuildTypeChanged(object sender, System.EventArgs e)
        {
            // The item text is stored as shown, so after any pick BuildType holds one of the three
            // upper-case items.
            string strSelection = this.m_comboBuildType.SelectedItem.ToString();
            m_buildConfigMgr.BuildType = strSelection;
        }

        private void OnEmailRecipientCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // ItemCheck fires before the row's Checked flag changes, so the new state must come
            // from e.NewValue. Reading the item here would give the old state.
            ActivateRecipient(this.lvEmailRecipients.Items[e.Index].Text, e.NewValue);
        }

        private void OnISProjectCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // The key is the row text, which is the Description column.
            EnableISProject(this.lvISProjects.Items[e.Index].Text, e.NewValue);
        }

        private void OnVSProjectCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // SubItems[1] is the Project column. SubItems[0] is the build order shown as the row
            // text.
            SelectVSProject(this.lvVSProjects.Items[e.Index].SubItems[1].Text, e.NewValue);
        }


        /// <summary>
        /// Passes through the manager's ConfigModified flag. Nothing in this form sets that flag
        /// directly.
        /// </summary>
        public bool ConfigFileChanged
        {
            get { return m_buildConfigMgr.ConfigModified; }
        }

        /// <summary>
        /// Maps the three-state CheckState to a bool. Only Checked counts as active, so
        /// Indeterminate is treated like Unchecked.
        /// </summary>
        private void ActivateRecipient(string strAlias, CheckState checkState)
        {
            bool bActive = false;
            if (CheckState.Checked == checkState)
            {
                bActive = true;
            }
            m_buildConfigMgr.UpdateEmailRecipient(strAlias, bActive);
        }
        
        /// <summary>
        /// Uses the same mapping as ActivateRecipient. Here the manager is told to enable or
        /// disable the install project whose description matches.
        /// </summary>
        private void EnableISProject(string strISProject, CheckState checkState)
        {
            bool bEnable = false;
            if (CheckState.Checked == checkState)
            {
                bEnable = true;
            }
            m_buildConfigMgr.UpdateInstallProject(strISProject, bEnable);
        }

        private void SelectVSProject(string strVSProject, CheckState checkState)
        {
            bool bSelect = false;
            if (CheckState.Checked == checkState)
            {
                bSelect = true;
            }
            // The key is the project name, not the build order or the unique name.
            m_buildConfigMgr.UpdateVSProject(strVSProject, bSelect);
        }

        private void btnEmailInactiveAll_Click(object sender, System.EventArgs e)
        {
           ListViewItem item = null;
           for (int i=0; i<this.lvEmailRecipients.Items.Count; i++)
           {
               item = this.lvEmailRecipients.Items[i];
               // The explicit call below still updates the manager for rows whose check was
               // already clear, where assigning Checked changes nothing.
               item.Checked = false;
               ActivateRecipient(item.Text, CheckState.Unchecked);               
           }
        }

        private void btnEmailActiveAll_Click(object sender, System.EventArgs e)
        {
            ListViewItem item = null;
           	for (int i=0; i<this.lvEmailRecipients.Items.Count; i++)
            {
                item = this.lvEmailRecipients.Items[i];
                // Follows the same pattern as Inactive All: set the check, then update the manager
                // directly so rows already checked are covered too.
                item.Checked = true;
                ActivateRecipient(item.Text, CheckState.Checked);
            }          
        }

        private void btnISProjectEnableAll_Click(object sender, System.EventArgs e)
        {
            ListViewItem item = null;
           	for (int i=0; i<this.lvISProjects.Items.Count; i++)
            {
               item = this.lvISProjects.Items[i];
               item.Checked = true;
               EnableISProject(item.Text, CheckState.Checked);           
            }          
        }

        private void btnISProjectDisableAll_Click(object sender, System.EventArgs e)
        {
            ListViewItem item = null;
           	for (int i=0; i<this.lvISProjects.Items.Count; i++)
            {
               item = this.lvISProjects.Items[i];
               item.Checked = false;
               EnableISProject(item.Text, CheckState.Unchecked);
            }          
        }

        private void btnVSProjectSelectAll_Click(object sender, System.EventArgs e)
        {
            ListViewItem item = null;
           	for (int i=0; i<this.lvVSProjects.Items.Count; i++)
            {
               item = this.lvVSProjects.Items[i];
               item.Checked = true;
               // The Project column is the key, matching OnVSProjectCheck.
               SelectVSProject(item.SubItems[1].Text, CheckState.Checked);
            }          
        }

        private void btnVSProjectUnselectAll_Click(object sender, System.EventArgs e)
        {
            ListViewItem item = null;
            for (int i=0; i<this.lvVSProjects.Items.Count; i++)
            {
               item = this.lvVSProjects.Items[i];
               item.Checked = false;
               SelectVSProject(item.SubItems[1].Text, CheckState.Unchecked);
            }          
        }

        /// <summary>
        /// Returns the picked folder with a trailing backslash added when it is missing, or the
        /// current path unchanged when the dialog is cancelled. For example, C:\Builds becomes
        /// C:\Builds\ and C:\ stays C:\.
        /// </summary>
        private string GetSelectedPath(string a_strCurrentPath)
        {
            string strPath = a_strCurrentPath;
            if (DialogResult.OK == this.m_FBD.ShowDialog())
            {
                if (m_FBD.SelectedPath.EndsWith("\\"))
                {
                    strPath = m_FBD.SelectedPath;
                }
                else
                {
                    strPath = m_FBD.SelectedPath + "\\";
                }
            }
            return strPath;
        }

        private void OnBrowseSSDatabase(object sender, System.EventArgs e)
        {
            // Cancel leaves both the box and the manager untouched. Unlike the folder handlers,
            // only a confirmed pick writes anything.
            if (DialogResult.OK == this.m_OFD.ShowDialog())
            {
                this.m_txtSSDatabase.Text = this.m_OFD.FileName;
                this.m_buildConfigMgr.SSDatabase = this.m_OFD.FileName;
            }
        }

        private void OnBrowseSSLocalPath(object sender, System.EventArgs e)
        {
            // The box is written first and then copied to the manager. A cancelled dialog
            // therefore still writes the box's current text to the manager, including text typed
            // by hand.
            this.m_txtSSLocalPath.Text = this.GetSelectedPath(this.m_txtSSLocalPath.Text);
            m_buildConfigMgr.SSLocalPath = this.m_txtSSLocalPath.Text;
        }

        private void OnBrowseVSSolutionPath(object sender, System.EventArgs e)
        {
            if (DialogResult.OK == this.m_OFD.ShowDialog())
            {
                // The solution file is chosen with the same dialog as the database, so its filter
                // and default extension are shared.
                this.m_txtVSSolutionPath.Text = this.m_OFD.FileName;
                this.m_buildConfigMgr.VSSolutionPath = this.m_OFD.FileName;
            }
        }

        private void OnBrowseVSComponentSourcePath(object sender, System.EventArgs e)
        {
            // This writes BuildSourcePath, the value labelled Components Source Path on the
            // General tab.
            this.m_txtBuildSourcePath.Text = this.GetSelectedPath(this.m_txtBuildSourcePath.Text);
            m_buildConfigMgr.BuildSourcePath = this.m_txtBuildSourcePath.Text;
        }

        private void OnBrowseBuildTransitionPath(object sender, System.EventArgs e)
        {
            // Follows the same box-then-manager order as the local path, so a cancel still pushes
            // the box's text.
            this.m_txtBuildTransitionPath.Text = this.GetSelectedPath(this.m_txtBuildTransitionPath.Text);
            m_buildConfigMgr.BuildTransitionPath = this.m_txtBuildTransitionPath.Text;
        }

        private void OnBrowseInstallProjectPath(object sender, System.EventArgs e)
        {
            this.m_txtInstallProjectsPath.Text = this.GetSelectedPath(this.m_txtInstallProjectsPath.Text);
            m_buildConfigMgr.InstallProjectsPath = this.m_txtInstallProjectsPath.Text;
        }

        private void OnBrowseBuildOutputPath(object sender, System.EventArgs e)
        {
            this.m_txtBuildOutputPath.Text = this.GetSelectedPath(this.m_txtBuildOutputPath.Text);
            m_buildConfigMgr.BuildOutputPath = this.m_txtBuildOutputPath.Text;
        }

        /// <summary>
        /// Settings are saved on every close, including a close that changes nothing. The typed
        /// user and project and the chosen configuration are handed back first.
        /// </summary>
        private void OnClose(object sender, System.EventArgs e)
        {
            m_buildConfigMgr.SSUserID = this.m_txtSSUserID.Text;
            m_buildConfigMgr.SSProject = this.m_txtSSProject.Text;
            m_buildConfigMgr.VSConfig = this.m_comboVSConfig.Text;
            m_buildConfigMgr.Save();
        }

        private void OnUseBuildMasterBuildOrderChanged(object sender, System.EventArgs e)
        {
            // Written through immediately, unlike the user ID and project boxes, which wait for
            // OnClose.
            m_buildConfigMgr.UseBuildMasterBuildOrder = this.m_chkUseBuildMasterBuildOrder.Checked;
        }
    }
}
