/*
 * Checks that loading the settings reads the XML file and the registry, and that the update
 * methods change only the in-memory document until Save writes it. Load writes a fresh settings
 * file with two component entries plus an installer section and an email section, sets the
 * registry release path and loads through the shared instance. Saved reads the file back from
 * disk, so its asserts see only what was actually written.
 */
using System.Xml;
using Xunit;

namespace BuildMaster.Tests
{
	/// <summary>
	/// Classes in one xUnit collection run one at a time. This matters because they share the same
	/// instance, the registry and static state.
	/// </summary>
	[Collection("BuildMaster")]
	public class BuildConfigMgrTests
	{
		/// <summary>
		/// One installer project, and two recipients of which only the first is active.
		/// </summary>
		private const string InstallAndEmail =
			"<InstallShield setupFilesSSPath=\"$/Setup\" setupFilesRootFolder=\"/setup/\">"
			+ "<Project name=\"Main.ism\" Description=\"Main Setup\" Enabled=\"false\" iFolderRemote=\"\" iFolderSetup=\"/setup/main/\" iFolderFTP=\"\" SetupRoot=\"/out/\" />"
			+ "</InstallShield>"
			+ "<Email SMTPServer=\"mail\"><Product name=\"BuildMaster\" buildType=\"ALPHA\" /><Impersonate userID=\"builder\" />"
			+ "<Users><builder name=\"Build Robot\" address=\"robot@example.com\"><Signature line1=\"a\" line2=\"b\" line3=\"c\" /></builder></Users>"
			+ "<Recipients>"
			+ "<Recipient alias=\"ann\" address=\"ann@example.com\" pager=\"\" active=\"true\" />"
			+ "<Recipient alias=\"bob\" address=\"bob@example.com\" pager=\"\" active=\"false\" />"
			+ "</Recipients></Email>";

		private static string m_strPath;

		private static BuildConfigMgr Load(bool bUpdateVersion)
		{
			// Entries with an empty iFolderSource take this path, so Core gets /release/ while App
			// keeps its own /own/.
			TestSupport.SetRegistry("Build", "ReleasePath", "/release/");
			// Core has build order 1 and App has 2. The Replace gives App its own source folder in
			// place of the empty attribute.
			m_strPath = TestSupport.WriteSettings(
				TestSupport.FileEntry("Core", "Core.dll", 1, "")
				+ TestSupport.FileEntry("App", "App.exe", 2, "/remote/").Replace("iFolderSource=\"\"", "iFolderSource=\"/own/\""),
				InstallAndEmail);
			BuildConfigMgr buildConfigMgr = BuildConfigMgr.GetInstance();
			buildConfigMgr.LoadConfigurationSettings(bUpdateVersion);
			return buildConfigMgr;
		}

		private static XmlNode Saved(string strXPath)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(m_strPath);
			return xmlDoc.DocumentElement.SelectSingleNode(strXPath);
		}

		[Fact]
		public void LoadReadsTheFileAndTheRegistry()
		{
			// The Email object is never emptied, so a load adds to what is there.
			int nBefore = BuildConfigMgr.GetInstance().m_Email.RecipientCount;
			BuildConfigMgr buildConfigMgr = Load(true);

			// The stored number is 4, and loading with true adds one.
			Assert.Equal(5, buildConfigMgr.BuildNumber);
			Assert.Equal(2, buildConfigMgr.m_aryVSFiles.Count);
			Assert.Equal("/release/", ((VSFile)buildConfigMgr.m_aryVSFiles[0]).FolderSource);
			Assert.Equal("/own/", ((VSFile)buildConfigMgr.m_aryVSFiles[1]).FolderSource);
			Assert.Equal("Main Setup", ((ISFile)buildConfigMgr.m_aryISFiles[0]).Description);
			Assert.Equal(2, buildConfigMgr.m_aryRecipients.Count);
			Assert.Equal(nBefore + 1, buildConfigMgr.m_Email.RecipientCount);
			Assert.Equal("ann@example.com", buildConfigMgr.m_Email.GetRecipient(nBefore));
			// The raised number was not written to disk.
			Assert.Equal("4", Saved("Components").Attributes["verBuildNumber"].Value);

			// Loading with false keeps the stored 4.
			Assert.Equal(4, Load(false).BuildNumber);
		}

		[Fact]
		public void UpdatesChangeTheDocumentAndSaveWritesIt()
		{
			BuildConfigMgr buildConfigMgr = Load(false);

			Assert.True(buildConfigMgr.UpdateVSProject("Core", true));
			// Sets entry 0 (Core, order 1) to order 2. After Save, App, which held 2, shows 1.
			buildConfigMgr.SetVSFileBuildOrder(0, 2);
			Assert.True(buildConfigMgr.UpdateEmailRecipient("bob", true));
			Assert.True(buildConfigMgr.UpdateInstallProject("Main Setup", true));
			// An unknown alias returns false and changes nothing.
			Assert.False(buildConfigMgr.UpdateEmailRecipient("nobody", true));
			// Updates change nothing on disk before Save.
			Assert.Equal("1", Saved("Components/File[@project='Core']").Attributes["buildOrder"].Value);
			buildConfigMgr.Save();

			Assert.Equal("true", Saved("Components/File[@project='Core']").Attributes["enabled"].Value);
			Assert.Equal("2", Saved("Components/File[@project='Core']").Attributes["buildOrder"].Value);
			Assert.Equal("1", Saved("Components/File[@project='App']").Attributes["buildOrder"].Value);
			// App's remote folder survives the save round trip.
			Assert.Equal("/remote/", Saved("Components/File[@project='App']").Attributes["iFolderRemote"].Value);
			Assert.Equal("true", Saved("Email/Recipients/Recipient[@alias='bob']").Attributes["active"].Value);
			Assert.Equal("true", Saved("InstallShield/Project").Attributes["Enabled"].Value);
			// Save clears the modified flag.
			Assert.False(buildConfigMgr.ConfigModified);
		}
	}
}
