/*
 * Static file-system helpers for recursive counting, deletion, folder creation and attribute
 * setting. Two static counters track progress: the counting methods add to the total, and the
 * delete methods advance the current item and raise TriggerItemDeleted with both values. Callers
 * therefore count a tree first and then delete it. Setting TotalItems to zero resets both counters
 * for a fresh run, and delete failures are reported through Event.Error instead of being thrown.
 */
using System;
using System.Collections;
using System.IO;

namespace BuildMaster
{
	public class FileUtility
	{
		public delegate void DeleteItemEvent(int nTotalFiles, int nCurrentFile, string strItemDesc);
		public static event DeleteItemEvent TriggerItemDeleted;
		/// <summary>
		/// Added to by GetItemCountFromDir and GetFileCountFromDir, which never reset it, so
		/// repeated counts add up.
		/// </summary>
		private static int g_nTotalItems = 0;
		/// <summary>
		/// Advanced once for each deleted file or directory.
		/// </summary>
		private static int g_nCurrentItem = 0;

		public FileUtility()
		{
		}

		public static int TotalItems
		{
            get {return g_nTotalItems;}
			// Zero also resets the current item, so progress restarts from the beginning.
			set
			{
				g_nTotalItems = value;
				if(g_nTotalItems == 0)
				{
					g_nCurrentItem = 0;
				}
			}
		}

		/// <summary>
		/// Returns null when the folder is missing; with bFullPath false each entry is cut to its
		/// last segment, e.g. "C:\A\B" becomes "B".
		/// </summary>
		public static string[] GetSubDirs(string strDirPath, bool bFullPath)
		{
			string[] strDirectories = null;
			if(Directory.Exists(strDirPath))
			{
 				strDirectories = Directory.GetDirectories( strDirPath);
			}

			if(bFullPath == false && strDirectories != null)
			{
				int i = 0;
				int nDirCount = strDirectories.Length;
				for (i = 0; i < nDirCount; i++)
				{
					FileInfo fi = new FileInfo(strDirectories[i]);
					strDirectories[i] = fi.Name;
				}
			}

			return strDirectories;
		}

		//call this function when I need all dirs from a given path
		public static int GetSubDirsEx(string strDirPath, ref ArrayList aryDirs)
		{
			// Depth first, appends one array of paths for each folder that has subfolders and
			// returns the count of all nested folders; e.g. a root holding X and Y, with X holding
			// Z, adds [X,Y] then [Z] and returns 3.
			int nDirs = 0;
			string[] strDirectories = null;
			string strCurrentPath = strDirPath;
			
			if(Directory.Exists(strCurrentPath))
			{
				strDirectories = Directory.GetDirectories(strCurrentPath);
				nDirs += strDirectories.Length;
				if(strDirectories.Length > 0)
				{
					aryDirs.Add(strDirectories);
				}

				foreach(string strFolder in strDirectories)
				{
					nDirs += GetSubDirsEx(strFolder, ref aryDirs);
				}
			}
			return nDirs;
		}

		public static void DeleteFilesAndSubdirectories(string strDirPath, bool bRecursive)
		{
			if(Directory.Exists(strDirPath))
			{
				//delete sub directories
				string[] strFolders = GetSubDirs(strDirPath, true);
				// GetSubDirs cannot return null here because existence was checked just above.
				foreach(string strFolder in strFolders)
				{
					// With bRecursive false, a non-empty subfolder fails to delete and the error
					// is reported rather than thrown.
					DeleteDirectory(strFolder, bRecursive);
				}

				//delete files in current path
				DeleteFilesFromDir(strDirPath);
			}
		}

		public static void DeleteDirectory(string strDirPath, bool bRecursive)
		{
			if(Directory.Exists(strDirPath))
			{
				try
				{
					// FileInfo serves only to get the folder's last path segment for the progress
					// event.
					FileInfo fi = new FileInfo(strDirPath);
					Directory.Delete(strDirPath, bRecursive);
					// Counts one item for the directory even when a recursive delete removed many
					// items inside it.
					g_nCurrentItem++;
					TriggerItemDeleted(g_nTotalItems, g_nCurrentItem, fi.Name);
				}
				catch(UnauthorizedAccessException ex)
				{
					Event.Error(Event.ID.HelperObject, ex.GetType().ToString(), ex.Message);
				}
				catch(Exception ex2)
				{
					Event.Error(Event.ID.HelperObject, ex2.GetType().ToString(), ex2.Message);
				}
			}
		}

		public static void DeleteFilesFromDir(string strDirPath)
		{
			string[] files = Directory.GetFiles(strDirPath);
			foreach(string strFilePath in files)
			{
				DeleteFile(strFilePath);
			}
		}

		public static void DeleteFile(string strFilePath)
		{
			if(File.Exists(strFilePath))
			{
				try
				{
					FileInfo fi = new FileInfo(strFilePath);
					// Paths containing ".tmp", "~" or "INDEX.DAT" anywhere, folder names included,
					// are left in place and not counted; the match is case-sensitive.
					if(strFilePath.IndexOf(".tmp") < 0 && strFilePath.IndexOf("~") < 0 && strFilePath.IndexOf("INDEX.DAT") < 0)
					{
						File.Delete(strFilePath);
						g_nCurrentItem++;
						TriggerItemDeleted(g_nTotalItems, g_nCurrentItem, fi.Name);
					}
				}
				catch(UnauthorizedAccessException ex)
				{
					Event.Error(Event.ID.HelperObject, ex.GetType().ToString(), ex.Message);
				}
				catch(Exception ex2)
				{
					Event.Error(Event.ID.HelperObject, ex2.GetType().ToString(), ex2.Message);
				}
			}
		}

		/// <summary>
		/// Counts files and folders at every level below the path and adds them to the total; e.g.
		/// two files and one subfolder holding three files give 3 at the top plus 3 below, so it
		/// returns 6.
		/// </summary>
		public static int GetItemCountFromDir(string strDirPath)
		{
			int nCount = 0;
			if(Directory.Exists(strDirPath))
			{
				nCount = Directory.GetFiles(strDirPath).Length;
				nCount += Directory.GetDirectories(strDirPath).Length;
				// Each level adds only its own items; the nested ones are added by their calls.
				g_nTotalItems += nCount;
				string[] strDirs = FileUtility.GetSubDirs(strDirPath, true);
				foreach(string strDir in strDirs)
				{
					nCount += FileUtility.GetItemCountFromDir(strDir);
				}
			}

			return nCount;
		}

		/// <summary>
		/// Counts only the files directly in the folder; a missing folder adds zero.
		/// </summary>
		public static int GetFileCountFromDir(string strDirPath)
		{
			int nCount = 0;
			if(Directory.Exists(strDirPath))
			{
				nCount = Directory.GetFiles(strDirPath).Length;
			}

			g_nTotalItems += nCount;
			return nCount;
		}

		public static string[] GetFilesFromDir(string strDirPath)
		{
			string[] files = null;
			if(Directory.Exists(strDirPath))
			{
				files = Directory.GetFiles(strDirPath);
			}
			return files;
		}

		/// <summary>
		/// Returns true only when this call created the folder; false for an existing folder or an
		/// empty path.
		/// </summary>
		public static bool CreateDirIfNeeded(string strDirPath)
		{
			bool bCreated = false;
			DirectoryInfo di = null;
			if(Directory.Exists(strDirPath)==false && strDirPath.Length > 0)
			{
				di = Directory.CreateDirectory(strDirPath);
			}

			if(di != null)
			{
				bCreated = true;
			}

			return bCreated;
		}

		/// <summary>
		/// With bRecursive, the nested folder count is written to nFolderCount and every nested
		/// folder gets the attribute on its files and on itself; otherwise nFolderCount is left
		/// unchanged. The root is handled last, and the return counts files only.
		/// </summary>
		public static int SetDirAndFilesAttribute(string strDirPath, System.IO.FileAttributes fileAttribute, ref int nFolderCount, bool bRecursive)
		{
			int nFileCount = 0;
			if(Directory.Exists(strDirPath))
			{
				if(bRecursive)
				{
					ArrayList aryDirs = new ArrayList();
					nFolderCount = GetSubDirsEx(strDirPath, ref aryDirs);
					for(int i = 0; i < aryDirs.Count; i++)
					{
						string[] strDirs = (string[]) aryDirs[i];
						foreach(string strDir in strDirs)
						{
							nFileCount +=  SetFilesAttribute(strDir, fileAttribute);
						}
					}
				}
				nFileCount +=  SetFilesAttribute(strDirPath, fileAttribute);
			}
			return nFileCount;
		}

		public static int SetFilesAttribute(string strDirPath, System.IO.FileAttributes fileAttribute)
		{
			int nFileCount = 0;
			if(Directory.Exists(strDirPath))
			{
				string[] strFiles = Directory.GetFiles(strDirPath);


				foreach(string strFile in strFiles)
				{
					nFileCount +=  SetFileAttribute(strFile, fileAttribute);
				}

				// The directory itself also receives the attribute, after its files.
				System.IO.File.SetAttributes(strDirPath, fileAttribute);

			}
			return nFileCount;
		}

		public static int SetFileAttribute(string strFilePath, System.IO.FileAttributes fileAttribute)
		{
			int nFileSet = 0;
			if(File.Exists(strFilePath))
			{
				System.IO.File.SetAttributes(strFilePath, fileAttribute);
				nFileSet++;
			}
			return nFileSet;
		}
	}
}
