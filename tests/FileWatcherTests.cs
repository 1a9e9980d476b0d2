using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

namespace BuildMaster.Tests
{
	[Collection("BuildMaster")]
	public class FileWatcherTests
	{
		private readonly List<string> m_aryChanges = new List<string>();

		private void OnFileChanged(string strAction, string strFileName)
		{
			lock (m_aryChanges)
				m_aryChanges.Add(strAction + " " + strFileName);
		}

		/// <summary>
		/// The watcher reports on its own thread, so the test waits a while for the change.
		/// </summary>
		private bool Seen(string strChange)
		{
			for (int i = 0; i < 50; i++)
			{
				lock (m_aryChanges)
				{
					if (m_aryChanges.Contains(strChange))
						return true;
				}
				Thread.Sleep(100);
			}
			return false;
		}

		[Fact]
		public void ChangesAreLoggedAndReportedUntilStop()
		{
			// FileWatcher upper-cases its log path, so the log folder is a relative upper-case one.
			Environment.CurrentDirectory = TestSupport.NewFolder();
			Directory.CreateDirectory("LOGS");
			string strWatched = TestSupport.NewFolder();
			string strLog = "LOGS/" + DateTime.Now.ToString("yyyy_MM_dd") + "_BUILD_WATCH.TXT";
			FileWatcher watcher = new FileWatcher();
			FileWatcher.FileChanged += OnFileChanged;
			try
			{
				watcher.Start("LOGS/", "watch", "_build", strWatched);
				// Mono sets up its watch on another thread; a change made at once can go unseen.
				Thread.Sleep(1000);
				// A file moved in is created there at once, with no write that Mono could report
				// in place of the creation.
				string strOutside = TestSupport.NewFolder();
				File.WriteAllText(strOutside + "new.txt", "new");
				File.Move(strOutside + "new.txt", strWatched + "new.txt");
				Assert.True(Seen("Created new.txt"), "seen: " + string.Join(", ", m_aryChanges));
				File.Delete(strWatched + "new.txt");
				Assert.True(Seen("Deleted new.txt"), "seen: " + string.Join(", ", m_aryChanges));
				string strLogText = File.ReadAllText(strLog);
				Assert.Contains("Created " + strWatched + "new.txt", strLogText);
				Assert.Contains("Deleted " + strWatched + "new.txt", strLogText);

				watcher.Stop();
				File.WriteAllText(strWatched + "late.txt", "late");
				Thread.Sleep(2000);
				Assert.DoesNotContain(m_aryChanges, strChange => strChange.Contains("late.txt"));
				Assert.DoesNotContain("late.txt", File.ReadAllText(strLog));
			}
			finally
			{
				watcher.Stop();
				FileWatcher.FileChanged -= OnFileChanged;
			}
		}
	}
}
