using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace BuildMaster.Tests
{
	/// <summary>
	/// Every test class joins this one collection: the classes under test keep static state, so
	/// the tests run one after another.
	/// </summary>
	[CollectionDefinition("BuildMaster")]
	public class BuildMasterCollection : ICollectionFixture<TestEnvironment>
	{
	}

	/// <summary>
	/// Set up before the first test: the program's folder as the code expects it, and the user's
	/// BuildMaster registry values kept while the tests write their own, put back at the end.
	/// </summary>
	public class TestEnvironment : IDisposable
	{
		private static readonly string[] m_astrKeys = { "SourceSafe", "VisualStudio", "Build", "InstallShield" };
		private readonly Dictionary<string, Dictionary<string, object>> m_Saved = new Dictionary<string, Dictionary<string, object>>();

		public TestEnvironment()
		{
			// The program's folder ends with a separator, and the code appends file names to it
			// (BuildMaster.xml, StampVer.exe, SS.EXE). The test host's lacks it, so it is added.
			AppDomainSetup setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy",
				BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
			if (!setup.ApplicationBase.EndsWith("/"))
				setup.ApplicationBase += "/";
			foreach (string strKey in m_astrKeys)
			{
				RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\" + strKey);
				if (rKey == null)
					continue;
				m_Saved[strKey] = new Dictionary<string, object>();
				foreach (string strName in rKey.GetValueNames())
					m_Saved[strKey][strName] = rKey.GetValue(strName);
				rKey.Close();
			}
		}

		public void Dispose()
		{
			foreach (string strKey in m_astrKeys)
			{
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\BuildMaster\" + strKey, false);
				if (!m_Saved.ContainsKey(strKey))
					continue;
				RegistryKey rKey = Registry.CurrentUser.CreateSubKey(@"Software\BuildMaster\" + strKey);
				foreach (KeyValuePair<string, object> value in m_Saved[strKey])
					rKey.SetValue(value.Key, value.Value);
				// Mono writes its registry to disk later; the test host may end before that.
				rKey.Flush();
				rKey.Close();
			}
		}
	}

	/// <summary>
	/// Temporary folders, the settings file and registry values for the tests, the events that
	/// the managers send, and the one SourceSafe database that SourceSafeMgr keeps open.
	/// </summary>
	static class TestSupport
	{
		public static readonly List<string> Events = new List<string>();
		private static string m_strDatabase = null;

		static TestSupport()
		{
			Event.Notify += (id, msg) => Events.Add(id + ": " + msg);
			Event.Exception += (id, msg) => Events.Add("ERROR " + id + ": " + msg);
		}

		/// <summary>
		/// A new empty folder, returned with its trailing separator as the settings expect.
		/// </summary>
		public static string NewFolder()
		{
			string strPath = Path.Combine(Path.GetTempPath(), "bmtest_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strPath);
			return strPath + "/";
		}

		public static void WriteFile(string strPath, string strText)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(strPath));
			File.WriteAllText(strPath, strText);
		}

		/// <summary>
		/// $/Product holds product.sln and the projects WebMail (with the subproject Sub) and Core.
		/// </summary>
		public static string Database
		{
			get
			{
				if (m_strDatabase == null)
				{
					string strDB = NewFolder();
					WriteFile(strDB + "srcsafe.ini", "");
					WriteFile(strDB + "data/Product/product.sln", "solution");
					WriteFile(strDB + "data/Product/WebMail/a.cs", "class A {}");
					WriteFile(strDB + "data/Product/WebMail/Sub/b.cs", "class B {}");
					WriteFile(strDB + "data/Product/Core/c.cs", "class C {}");
					m_strDatabase = strDB;
				}
				return m_strDatabase;
			}
		}

		/// <summary>
		/// Points SourceSafeMgr at the shared database and, like the main window, at $/Product.
		/// </summary>
		public static string UseDatabase()
		{
			string strLocal = NewFolder();
			SourceSafeMgr.SSDBPath = Database + "srcsafe.ini";
			SourceSafeMgr.LocalPath = strLocal;
			SourceSafeMgr.SSProjectPath = "$/Product";
			SourceSafeMgr.FakeMode = false;
			return strLocal;
		}

		public static string FileEntry(string strProject, string strName, int nOrder, string strRemote)
		{
			return "<File project=\"" + strProject + "\" enabled=\"false\" name=\"" + strName + "\" uniqueName=\""
				+ strProject + "\\" + strProject + ".csproj\" buildOrder=\"" + nOrder + "\" iFolderSource=\"\" iFolderRemote=\"" + strRemote + "\" />";
		}

		/// <summary>
		/// Writes BuildMaster.xml next to the test assembly, where BuildConfigMgr reads it: version
		/// 1.2.3.4 with the given File entries, and the given InstallShield and Email nodes.
		/// </summary>
		public static string WriteSettings(string strFiles, string strRest)
		{
			string strPath = AppDomain.CurrentDomain.BaseDirectory + "BuildMaster.xml";
			File.WriteAllText(strPath, "<BuildMaster><Components verMajor=\"1\" verMinor=\"2\" verRevision=\"3\" verBuildNumber=\"4\""
				+ " currentConfig=\"Release\" useBuildMasterBuildOrder=\"false\">" + strFiles + "</Components>" + strRest + "</BuildMaster>");
			return strPath;
		}

		public static string WriteSettings(string strFiles)
		{
			return WriteSettings(strFiles, "<InstallShield setupFilesSSPath=\"\" setupFilesRootFolder=\"\" />"
				+ "<Email SMTPServer=\"\"><Product name=\"BuildMaster\" buildType=\"BETA\" /><Impersonate userID=\"\" /></Email>");
		}

		public static void SetRegistry(string strKey, string strName, string strValue)
		{
			RegistryKey rKey = Registry.CurrentUser.CreateSubKey(@"Software\BuildMaster\" + strKey);
			rKey.SetValue(strName, strValue);
			rKey.Close();
		}
	}
}
