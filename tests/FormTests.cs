/*
 * Drives the main window and the configuration dialog through their private control fields and
 * checks the event rows, the registry and the saved settings file. PrepareSettings points the
 * registry at the shared database, project $/Product and new folders, and writes two entries.
 * Start opens a main window, checks the named boxes, clicks Start and collects the rows. The tests
 * cover step order in fake mode, a real get that saves the raised build number, a red error row,
 * and the dialog writing its fields back when it closes.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Xunit;

namespace BuildMaster.Tests
{
	/// <summary>
	/// The main window and the configuration dialog, driven as a user would: boxes checked,
	/// buttons clicked, the dialog closed.
	/// </summary>
	[Collection("BuildMaster")]
	public class FormTests
	{
		/// <summary>
		/// Reads a private designer field by its name through reflection.
		/// </summary>
		private static T Control<T>(Form form, string strName)
		{
			return (T)form.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		/// <summary>
		/// Loads the file from disk on each call, so it sees only what was saved.
		/// </summary>
		private static string Attribute(string strPath, string strXPath, string strName)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(strPath);
			return xmlDoc.DocumentElement.SelectSingleNode(strXPath).Attributes[strName].Value;
		}

		/// <summary>
		/// Settings as the configuration dialog leaves them: the shared database, $/Product with
		/// its projects WebMail and Core, and new local, release, transition and output folders.
		/// </summary>
		private static string PrepareSettings(out string strLocal)
		{
			strLocal = TestSupport.NewFolder();
			// The shared database holds $/Product with its WebMail and Core projects.
			TestSupport.SetRegistry("SourceSafe", "Database", TestSupport.Database + "srcsafe.ini");
			TestSupport.SetRegistry("SourceSafe", "UserID", "builder");
			TestSupport.SetRegistry("SourceSafe", "Project", "$/Product");
			TestSupport.SetRegistry("SourceSafe", "LocalPath", strLocal);
			TestSupport.SetRegistry("Build", "ReleasePath", TestSupport.NewFolder());
			TestSupport.SetRegistry("Build", "TransitionPath", TestSupport.NewFolder());
			TestSupport.SetRegistry("Build", "OutputPath", TestSupport.NewFolder());
			// WebMail gets build order 1 and Core gets build order 2.
			return TestSupport.WriteSettings(TestSupport.FileEntry("WebMail", "WebMail.dll", 1, "")
				+ TestSupport.FileEntry("Core", "Core.dll", 2, ""));
		}

		/// <summary>
		/// Runs Start with the named boxes checked and returns the rows as "ID: message".
		/// </summary>
		private static List<string> Start(params string[] astrChecked)
		{
			List<string> aryRows = new List<string>();
			// Disposing the form also removes its Event subscriptions, so later tests do not add
			// rows to it.
			using (frmMain form = new frmMain())
			{
				// PerformClick raises Click only when the button can be selected, and that needs
				// the form to be shown.
				form.Show();
				foreach (string strBox in astrChecked)
					Control<CheckBox>(form, strBox).Checked = true;
				// The click runs the whole Start handler at once, so every row is there
				// afterwards.
				Control<Button>(form, "btnStart").PerformClick();
				foreach (ListViewItem item in Control<ListView>(form, "m_lvEvents").Items)
					aryRows.Add(item.Text + ": " + item.SubItems[1].Text);
				form.Close();
			}
			return aryRows;
		}

		[Fact]
		public void StartInFakeModeListsTheStepsInOrderAndKeepsTheBuildNumber()
		{
			string strLocal;
			string strSettings = PrepareSettings(out strLocal);

			List<string> aryRows = Start("m_chkGetLatest", "m_chkCustomSteps", "m_chkLabel", "m_chkFakeMode");

			int nGet = aryRows.IndexOf("SourceSafeGet: Done");
			int nCustom = aryRows.IndexOf("BuildFileHandler: Done");
			int nLabel = aryRows.IndexOf("SourceSafeLabel: Done");
			// The get must finish before the custom steps, and the custom steps before the label.
			// The get's Done is never the first row.
			Assert.True(0 < nGet && nGet < nCustom && nCustom < nLabel, string.Join("\n", aryRows));
			// Even in fake mode the stored 4 is raised to 5 for the label.
			Assert.Contains("SourceSafeLabel: Labeling Product with version 1.2.3.5", aryRows);
			// A fake get copies no file.
			Assert.False(File.Exists(strLocal + "Core/c.cs"));
			// Fake mode leaves the stored number unsaved.
			Assert.Equal("4", Attribute(strSettings, "Components", "verBuildNumber"));
		}

		[Fact]
		public void StartGetsTheFilesAndKeepsTheNewBuildNumber()
		{
			string strLocal;
			string strSettings = PrepareSettings(out strLocal);

			List<string> aryRows = Start("m_chkGetLatest");

			Assert.Contains("SourceSafeGet: Done", aryRows);
			// With custom steps unchecked, the custom-build call still runs and ends the list with
			// NoAction.
			Assert.Equal("BuildFileHandler: NoAction", aryRows[aryRows.Count - 1]);
			Assert.True(File.Exists(strLocal + "Core/c.cs"));
			Assert.True(File.Exists(strLocal + "product.sln"));
			// Outside fake mode the raised number 5 is saved.
			Assert.Equal("5", Attribute(strSettings, "Components", "verBuildNumber"));
		}

		[Fact]
		public void ErrorRowsAreMarked()
		{
			string strLocal;
			PrepareSettings(out strLocal);
			// Replaces the entries with one whose project is not in the database, so the get fails
			// on $/Product/Missing.
			TestSupport.WriteSettings(TestSupport.FileEntry("Missing", "Missing.dll", 1, ""));

			using (frmMain form = new frmMain())
			{
				form.Show();
				Control<CheckBox>(form, "m_chkGetLatest").Checked = true;
				Control<Button>(form, "btnStart").PerformClick();
				// The failure is reported before any other row.
				ListViewItem item = Control<ListView>(form, "m_lvEvents").Items[0];
				Assert.Contains("$/Product/Missing", item.SubItems[1].Text);
				Assert.Equal(System.Drawing.Color.Red, item.ForeColor);
				form.Close();
			}
		}

		[Fact]
		public void TheConfigurationDialogSavesTheBuildTypeAndTheCheckedProject()
		{
			string strLocal;
			string strSettings = PrepareSettings(out strLocal);
			// Loads the settings so the dialog shows the two entries.
			BuildConfigMgr.GetInstance().LoadConfigurationSettings(false);

			frmConfig dlg = new frmConfig();
			dlg.Show();
			ComboBox comboBuildType = Control<ComboBox>(dlg, "m_comboBuildType");
			comboBuildType.SelectedIndex = comboBuildType.FindString("RELEASE");
			// Item 1 is Core, the second entry, and checking it enables Core.
			Control<ListView>(dlg, "lvVSProjects").Items[1].Checked = true;
			Control<TextBox>(dlg, "m_txtSSUserID").Text = "tester";
			Control<TextBox>(dlg, "m_txtSSProject").Text = "$/Product/WebMail";
			ComboBox comboVSConfig = Control<ComboBox>(dlg, "m_comboVSConfig");
			comboVSConfig.SelectedIndex = comboVSConfig.FindString("Debug");
			// Closing the dialog is what writes the values checked below.
			dlg.Close();

			// The user ID and project are saved in the registry, not in the settings file.
			RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\SourceSafe");
			Assert.Equal("tester", rKey.GetValue("UserID"));
			Assert.Equal("$/Product/WebMail", rKey.GetValue("Project"));
			rKey.Close();
			Assert.Equal("Debug", Attribute(strSettings, "Components", "currentConfig"));
			Assert.Equal("RELEASE", Attribute(strSettings, "Email/Product", "buildType"));
			Assert.Equal("true", Attribute(strSettings, "Components/File[@project='Core']", "enabled"));
			// WebMail was left unchecked, so it stays disabled.
			Assert.Equal("false", Attribute(strSettings, "Components/File[@project='WebMail']", "enabled"));
		}
	}
}
