/*
 * Watches a folder tree, appends each create, change, delete and rename to a daily text log, then
 * raises the static FileChanged or FileRenamed events for listeners. Start fixes the log path once
 * from the folder, current date, postfix and identifier, then attaches the handlers and enables
 * the watcher; Stop undoes both. Change events for the log file itself are skipped by comparing
 * upper-cased paths, so a log write inside the watched tree does not trigger another entry.
 */
using System.IO;

namespace BuildMaster
{
	public class FileWatcher
	{
		public delegate void ActionChangedMsg(string strAction, string strFileName);
		public static event ActionChangedMsg FileChanged;
		public delegate void ActionRenamedMsg(string strAction, string strOldFileName, string strNewFileName);
		public static event ActionRenamedMsg FileRenamed;

		private string m_strLogFolder;
		private string m_strIdentyfier;
		private string m_strLogPostfix;
		private string m_strWatchFolder;
		/// <summary>
		/// Upper-cased when built, so it can be compared with upper-cased event paths.
		/// </summary>
		private string m_strLogFilePath;
		private FileSystemWatcher m_Watcher;
		private bool m_bWatching = false;

		public FileWatcher()
		{
			m_Watcher = new FileSystemWatcher();
		}

		/// <summary>
		/// Opens, appends to and closes the log for each event, so no handle stays open between
		/// events.
		/// </summary>
		private void OnFileChanged(object sender, FileSystemEventArgs args)
		{
			string strAction = args.ChangeType.ToString();
			string strLogMessage = strAction + " " + args.FullPath;
			string strUpper = args.FullPath.ToUpper();
			
			if(m_strLogFilePath.Equals(strUpper) == false)
			{
				StreamWriter strWriter = new StreamWriter(
					m_strLogFilePath, 
					true, 
					System.Text.Encoding.UTF8);
				strWriter.WriteLine(strLogMessage);
				strWriter.Close();
				
				if(FileChanged != null)
					FileChanged(strAction, args.Name);
			}
		}

		private void OnFileRenamed(object sender, RenamedEventArgs args)
		{
			string strAction = args.ChangeType.ToString();
			// Logs the old full path but only the new relative name, as in "Renamed C:\W\a.txt
			// -->>> b.txt".
			string strLogMessage = strAction + " " + args.OldFullPath + " -->>> " + args.Name;
			StreamWriter strWriter = new StreamWriter(
				m_strLogFilePath, 
				true, 
				System.Text.Encoding.UTF8);
			strWriter.WriteLine(strLogMessage);
			strWriter.Close();

			if(FileRenamed != null)
				FileRenamed(strAction, args.OldName, args.Name);
		}

		void WatchFiles()
		{
			//relate to the directory to be watched
			m_Watcher.Path = m_strWatchFolder;
			
			//watch all files
			m_Watcher.Filter = "";
			
			//watch in subdirs
			m_Watcher.IncludeSubdirectories = true;
			
			//begin watching
			m_Watcher.EnableRaisingEvents = true;

			m_Watcher.Changed += new FileSystemEventHandler(OnFileChanged);
			m_Watcher.Created += new FileSystemEventHandler(OnFileChanged);
			m_Watcher.Deleted += new FileSystemEventHandler(OnFileChanged);
			m_Watcher.Renamed += new RenamedEventHandler(OnFileRenamed);

			m_bWatching = true;
		}

		void SetLogFilePath()
		{
			// Pattern is <log folder><date as yyyy_MM_dd><postfix>_<identifier>.TXT, so the folder
			// needs a trailing separator. The date is taken at Start, so a run spanning midnight
			// keeps writing to the first day's file.
			m_strLogFilePath = m_strLogFolder + System.DateTime.Now.ToString("yyyy_MM_dd") + m_strLogPostfix + "_" + m_strIdentyfier + ".TXT";
			m_strLogFilePath = m_strLogFilePath.ToUpper();
		}

		public void Start(string strLogFolder, string strIdentyfier, string strLogPostfix, string strWatchFolder)
		{
			m_strLogFolder = strLogFolder;
			m_strIdentyfier = strIdentyfier;
			m_strLogPostfix = strLogPostfix;
			m_strWatchFolder = strWatchFolder;

			SetLogFilePath();

			WatchFiles();
		}

		public void Stop()
		{
			// Removing fresh delegate instances works because delegates for the same method and
			// target compare equal.
			if(m_bWatching)
			{
				m_Watcher.Changed -= new FileSystemEventHandler(OnFileChanged);
				m_Watcher.Created -= new FileSystemEventHandler(OnFileChanged);
				m_Watcher.Deleted -= new FileSystemEventHandler(OnFileChanged);
				m_Watcher.Renamed -= new RenamedEventHandler(OnFileRenamed);
				m_Watcher.EnableRaisingEvents = false;

				m_bWatching = false;
			}
		}
	}
}
