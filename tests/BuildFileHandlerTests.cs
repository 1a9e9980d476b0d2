/*
 * Runs the custom build steps against fresh temporary folders and checks both the files and the
 * reported events. Prepare writes the release outputs, leaves an old Core.dll in the transition
 * folder, points the registry and settings at them, loads the settings and sets the handler's
 * static paths and version 1.2.3.4. The three tests cover a full run, a missing source file that
 * stops the steps, and fake mode followed by custom steps turned off.
 */
using System;
using System.IO;
using Xunit;

namespace BuildMaster.Tests
{
	/// <summary>
	/// Shares static handler state and the registry with the other classes, so the tests run one at
	/// a time.
	/// </summary>
	[Collection("BuildMaster")]
	public class BuildFileHandlerTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own new folders.
		/// </summary>
		private string m_strSource = TestSupport.NewFolder();
		private string m_strTransition = TestSupport.NewFolder();
		private string m_strOutput = TestSupport.NewFolder();
		/// <summary>
		/// This folder is not created here, so the remote-copy asserts pass only if the steps
		/// create it.
		/// </summary>
		private string m_strRemote = TestSupport.NewFolder() + "remote/";

		/// <summary>
		/// Core.dll (with a remote folder) and App.exe, built into the release folder with their
		/// .pdb and .map files, an old Core.dll left in the transition folder, and version 1.2.3.4.
		/// Rebase.exe is launched by its bare name, so the test runs in the folder that holds it.
		/// </summary>
		private void Prepare(bool bFakeMode)
		{
			foreach (string strName in new string[] { "Core.dll", "Core.pdb", "Core.map", "App.exe", "App.pdb", "App.map" })
				TestSupport.WriteFile(m_strSource + strName, strName);
			TestSupport.WriteFile(m_strTransition + "Core.dll", "old");
			// The release path is the source folder, so the loaded entries point at the files
			// written above.
			TestSupport.SetRegistry("Build", "ReleasePath", m_strSource);
			TestSupport.WriteSettings(TestSupport.FileEntry("Core", "Core.dll", 1, m_strRemote) + TestSupport.FileEntry("App", "App.exe", 2, ""));
			// Loads the two entries, Core with a remote folder and App without one, for the
			// handler to work on.
			BuildConfigMgr.GetInstance().LoadConfigurationSettings(false);

			BuildFileHandler.SourceRootPath = m_strSource;
			BuildFileHandler.TransitionRootPath = m_strTransition;
			BuildFileHandler.OutputPath = m_strOutput;
			BuildFileHandler.vMajor = "1";
			BuildFileHandler.vMinor = "2";
			BuildFileHandler.vRevision = "3";
			BuildFileHandler.vBuildNumber = "4";
			BuildFileHandler.DoCustomSteps = true;
			BuildFileHandler.FakeMode = bFakeMode;
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			// Clearing the events leaves only this run's events in the asserts.
			TestSupport.Events.Clear();
		}

		[Fact]
		public void CustomStepsDistributeTheFilesToTheVersionedFolders()
		{
			Prepare(false);

			BuildFileHandler.PerformCustomBuild();

			// The versioned folder is named by the four version fields joined with dots.
			string strVersion = m_strOutput + "1.2.3.4/";
			// The old copy in the transition folder was replaced with the built file.
			Assert.Equal("Core.dll", File.ReadAllText(m_strTransition + "Core.dll"));
			Assert.True(File.Exists(strVersion + "BIN/Core.dll"));
			Assert.True(File.Exists(strVersion + "BIN/App.exe"));
			Assert.True(File.Exists(strVersion + "PDB/Core.pdb"));
			Assert.True(File.Exists(strVersion + "MAP/App.map"));
			Assert.True(File.Exists(m_strRemote + "Core.dll"));
			Assert.True(File.Exists(m_strRemote + "Core.map"));
			// Only the dll and the map file reach the remote folder; the pdb does not.
			Assert.False(File.Exists(m_strRemote + "Core.pdb"));
			// Each of the five steps is announced by its number.
			for (int nStep = 1; nStep <= 5; nStep++)
				Assert.Contains("BuildFileHandler: Performing Step " + nStep + "...", TestSupport.Events);
			Assert.Contains("BuildFileHandler: Stamping App.exe with version 1.2.3.4", TestSupport.Events);
			Assert.Equal("BuildFileHandler: Done", TestSupport.Events[TestSupport.Events.Count - 1]);
		}

		[Fact]
		public void AMissingSourceFileEndsTheStepsWithAnError()
		{
			Prepare(false);
			// Removing one source file makes a later step throw.
			File.Delete(m_strSource + "App.exe");

			BuildFileHandler.PerformCustomBuild();

			// The error row carries the exception type followed by "@", and no Done row follows
			// it.
			Assert.StartsWith("ERROR BuildFileHandler: System.IO.FileNotFoundException @", TestSupport.Events[TestSupport.Events.Count - 1]);
			Assert.DoesNotContain("BuildFileHandler: Done", TestSupport.Events);
		}

		[Fact]
		public void FakeModeReportsTheStepsButTouchesNoFile()
		{
			Prepare(true);

			BuildFileHandler.PerformCustomBuild();

			Assert.Contains("BuildFileHandler: Deleting " + m_strTransition + "Core.dll", TestSupport.Events);
			// The message shows the target folder with backslashes.
			Assert.Contains("BuildFileHandler: Copying Core.dll To " + m_strOutput + "1.2.3.4\\BIN\\", TestSupport.Events);
			Assert.Equal("BuildFileHandler: Done", TestSupport.Events[TestSupport.Events.Count - 1]);
			Assert.Equal("old", File.ReadAllText(m_strTransition + "Core.dll"));
			// In fake mode the versioned BIN folder exists, because GetFiles would throw
			// otherwise, but no file was copied into it.
			Assert.Empty(Directory.GetFiles(m_strOutput + "1.2.3.4/BIN"));

			BuildFileHandler.DoCustomSteps = false;
			TestSupport.Events.Clear();
			BuildFileHandler.PerformCustomBuild();
			// With custom steps off, NoAction is the only event.
			Assert.Equal(new string[] { "BuildFileHandler: NoAction" }, TestSupport.Events);
		}
	}
}
