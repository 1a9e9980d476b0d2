/*
 * Exercises SourceSafeMgr against the temporary database that TestSupport builds under $/Product.
 * Each test points the manager at a fresh local folder, writes a settings file listing the
 * projects and reloads it, then clears the captured events. It then calls one operation and checks
 * the files, label lines, LastError text or events left behind. Events are cleared just before the
 * call so the last one reflects that call alone.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace BuildMaster.Tests
{
	[Collection("BuildMaster")]
	public class SourceSafeMgrTests
	{
		/// <summary>
		/// Builds one disabled File entry per name, named name.dll with buildOrder starting at 1,
		/// so ("WebMail", "Core") gives orders 1 and 2. It then reloads the configuration from the
		/// written file.
		/// </summary>
		private static void LoadProjects(params string[] astrProjects)
		{
			string strFiles = "";
			for (int i = 0; i < astrProjects.Length; i++)
				strFiles += TestSupport.FileEntry(astrProjects[i], astrProjects[i] + ".dll", i + 1, "");
			TestSupport.WriteSettings(strFiles);
			BuildConfigMgr.GetInstance().LoadConfigurationSettings(false);
		}

		[Fact]
		public void GetLatestFetchesEachProjectAndTheRootFiles()
		{
			string strLocal = TestSupport.UseDatabase();
			LoadProjects("WebMail", "Core");
			TestSupport.Events.Clear();

			SourceSafeMgr.GetLatest();

			Assert.True(File.Exists(strLocal + "WebMail/a.cs"));
			Assert.True(File.Exists(strLocal + "WebMail/Sub/b.cs"));
			Assert.True(File.Exists(strLocal + "Core/c.cs"));
			Assert.True(File.Exists(strLocal + "product.sln"));
			Assert.Equal("SourceSafeGet: Done", TestSupport.Events[TestSupport.Events.Count - 1]);
		}

		[Fact]
		public void GetLatestOfAMissingProjectReportsAnErrorAndNoDone()
		{
			TestSupport.UseDatabase();
			LoadProjects("Missing");
			TestSupport.Events.Clear();

			SourceSafeMgr.GetLatest();

			Assert.Contains(TestSupport.Events, e => e.StartsWith("ERROR SourceSafeGet: System.Runtime.InteropServices.COMException @") && e.Contains("$/Product/Missing"));
			Assert.DoesNotContain("SourceSafeGet: Done", TestSupport.Events);
		}

		[Fact]
		public void AFailedOpenIsTriedAgainByTheNextGetLatest()
		{
			string strLocal = TestSupport.UseDatabase();
			LoadProjects("Core");
			// Clearing the private static database handle forces the next GetLatest to open the
			// database again. The open fails against missing.ini, and the following call with the
			// real path must still fetch the files.
			typeof(SourceSafeMgr).GetField("m_vssDB", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			SourceSafeMgr.SSDBPath = TestSupport.Database + "missing.ini";
			SourceSafeMgr.GetLatest();
			SourceSafeMgr.SSDBPath = TestSupport.Database + "srcsafe.ini";
			TestSupport.Events.Clear();

			SourceSafeMgr.GetLatest();

			Assert.True(File.Exists(strLocal + "Core/c.cs"));
			Assert.Equal("SourceSafeGet: Done", TestSupport.Events[TestSupport.Events.Count - 1]);
		}

		[Fact]
		public void LabelMarksEachProjectAndTheRoot()
		{
			TestSupport.UseDatabase();
			LoadProjects("WebMail", "Core");
			SourceSafeMgr.ProjectLabel = "1.2.3.77";
			SourceSafeMgr.LabelComment = "BETA";
			TestSupport.Events.Clear();

			SourceSafeMgr.Label();

			// The test database records each label as one line: the project path, the label and
			// the comment, separated by tabs.
			string strLabels = File.ReadAllText(TestSupport.Database + "labels.txt");
			Assert.Contains("$/Product/WebMail\t1.2.3.77\tBETA", strLabels);
			Assert.Contains("$/Product/Core\t1.2.3.77\tBETA", strLabels);
			Assert.Contains("$/Product\t1.2.3.77\tBETA", strLabels);
			Assert.Equal("SourceSafeLabel: Done", TestSupport.Events[TestSupport.Events.Count - 1]);
		}

		[Fact]
		public void CheckOutCheckInAndUndoCheckOut()
		{
			string strLocal = TestSupport.UseDatabase();
			string strDBFile = TestSupport.Database + "data/Product/Core/c.cs";

			SourceSafe6Lib.VSSItem vssItem = SourceSafeMgr.CheckOut("$/Product/Core/c.cs", strLocal);
			Assert.True(File.Exists(strLocal + "c.cs"));
			File.WriteAllText(strLocal + "c.cs", "class C { int n; }");
			SourceSafeMgr.CheckIn(ref vssItem, strLocal, "changed");
			Assert.Equal("class C { int n; }", File.ReadAllText(strDBFile));

			vssItem = SourceSafeMgr.CheckOut("$/Product/Core/c.cs", strLocal);
			// The item is already checked out, so this second call fails; its return value is
			// ignored and only LastError is checked.
			SourceSafeMgr.CheckOut("$/Product/Core/c.cs", strLocal);
			Assert.Contains("Check Out $/Product/Core/c.cs", SourceSafeMgr.LastError);
			Assert.Contains("already checked out", SourceSafeMgr.LastError);

			SourceSafeMgr.UndoCheckOut(ref vssItem, strLocal);
			// After the undo the item is no longer checked out, so the check-in fails with a
			// LastError that names the local path.
			SourceSafeMgr.CheckIn(ref vssItem, strLocal, "not out");
			Assert.Contains("Check In " + strLocal, SourceSafeMgr.LastError);
			Assert.Contains("not checked out", SourceSafeMgr.LastError);
		}

		[Fact]
		public void GetLatestWithSSExeHasSSGetEachProjectIntoTheCurrentFolder()
		{
			string strCurrent = TestSupport.UseDatabase();
			LoadProjects("WebMail");
			// SS.EXE finds the database through SSDIR and gets into the current folder, so files
			// land in strCurrent rather than a per-project folder.
			Environment.SetEnvironmentVariable("SSDIR", TestSupport.Database);
			Environment.CurrentDirectory = strCurrent;
			TestSupport.Events.Clear();

			SourceSafeMgr.GetLatestWithSSExe();

			Assert.True(File.Exists(strCurrent + "a.cs"));
			Assert.True(File.Exists(strCurrent + "Sub/b.cs"));
			Assert.Equal(new string[] { "SourceSafeGet: SS Getting Latest For Project WebMail", "SourceSafeGet: Done" }, TestSupport.Events);
		}
	}
}
