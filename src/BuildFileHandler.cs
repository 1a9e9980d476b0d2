/*
 * Runs a fixed post-build sequence over the file list held by BuildConfigMgr. It uses paths and
 * version parts kept in static fields, which callers fill through the setter properties before
 * calling PerformCustomBuild. The sequence clears old copies from the transition folder, copies
 * fresh binaries there from each file's source folder, rebases them and stamps them with the
 * assembled version. It then copies binaries, PDB and MAP files into version-named output folders
 * and each file's remote folder. Progress goes out through Event.Send and any exception through
 * Event.Error; with FakeMode on, steps report what they would do without copying, deleting or
 * launching tools.
 */
using System;
using System.IO;

namespace BuildMaster
{
	public class BuildFileHandler
	{
		public BuildFileHandler()
		{
		}

		#region Statics
		/// <summary>
		/// Gate for PerformCustomBuild: when false the method only sends "NoAction".
		/// </summary>
		private static bool m_bDoCustomSteps = false;
		/// <summary>
		/// When true, each step still sends its events but skips deletes, copies and tool launches;
		/// output folder creation is not gated and still happens.
		/// </summary>
		private static bool m_bIsFakeModeOn = false;
		/// <summary>
		/// Root where PDB and MAP files are read from; paths are joined by plain concatenation, so
		/// this and the other path fields need a trailing separator.
		/// </summary>
		private static string m_strSrcRootPath = "";
		/// <summary>
		/// Staging folder between source and output; rebasing and stamping act on the copies held
		/// here.
		/// </summary>
		private static string m_strTransitionRootPath = "";
		private static string m_strOutputPath = "";
		private static string m_strSSProject = "";
		private static string m_strVMajor = "";
		private static string m_strVMinor = "";
		private static string m_strVRevision = "";
		private static string m_strVBuildNumber = "";
		/// <summary>
		/// Fetched from BuildConfigMgr.GetInstance at the start of each run; its m_aryVSFiles list
		/// drives every loop.
		/// </summary>
		private static BuildConfigMgr m_buildConfigMgr = null;

		/// <summary>
		/// Runs five numbered steps in order: rebasing and stamping act on the transition copies
		/// made in step two, and step five copies those stamped files out. Any exception ends the
		/// run where it occurs and is reported through Event.Error, so later steps are skipped.
		/// </summary>
		public static void PerformCustomBuild()
		{
			string strEvent = "";
			string strAssemblyVersion = AssembleVersion('.');
			string strArguments = "";
			string strArgs2 = "";
			// Application base directory; StampVer.exe is expected beside the executable.
			string strExePath = AppDomain.CurrentDomain.BaseDirectory;
			VSFile vsFile = null;
			int nStep = 0;
			string strSrc = "";
			string strDest = "";

			try
			{
				if(m_bDoCustomSteps)
				{
					m_buildConfigMgr = BuildConfigMgr.GetInstance();

					Event.Send(Event.ID.BuildFileHandler, "Initializing...");

					Event.Send(Event.ID.BuildFileHandler, "Performing Step " + (++nStep).ToString() + "...");
						
					//delete files from TransitionFolder
					for(int i=0; i<m_buildConfigMgr.m_aryVSFiles.Count; i++)
					{
						// Entries with an empty Project are skipped here and in the copy, stamp
						// and output loops.
						vsFile = (VSFile) m_buildConfigMgr.m_aryVSFiles[i];
						if(vsFile.Project.Length > 0)
						{
							strSrc = m_strTransitionRootPath + vsFile.Name;
							strEvent = "Deleting " + strSrc;
							// The Deleting event is sent only when there is a file to delete.
							if(File.Exists(strSrc))
							{
								Event.Send(Event.ID.BuildFileHandler, strEvent);
								if (m_bIsFakeModeOn == false)
									File.Delete(strSrc);
							}
						}
					}

					// Waits three seconds after the deletions before copying new files.
					System.Threading.Thread.Sleep(3000);

					Event.Send(Event.ID.BuildFileHandler, "Performing Step " + (++nStep).ToString() + "...");
						
					//Copy dll & exe from Source Folder to Transition Folder
					for(int i=0; i<m_buildConfigMgr.m_aryVSFiles.Count; i++)
					{
						vsFile = (VSFile) m_buildConfigMgr.m_aryVSFiles[i];
						if(vsFile.Project.Length > 0)
						{
							// Each binary comes from its entry's own FolderSource, not from the
							// source root, and overwrites any existing copy.
							strSrc = vsFile.FolderSource + vsFile.Name;
							strDest = m_strTransitionRootPath + vsFile.Name;
							strEvent = "Copying " + vsFile.Name + " To " + m_strTransitionRootPath;
							Event.Send(Event.ID.BuildFileHandler, strEvent);
							if (m_bIsFakeModeOn == false)
								File.Copy(strSrc, strDest, true);
						}
					}

					Event.Send(Event.ID.BuildFileHandler, "Performing Step " + (++nStep).ToString() + "...");
						
					//Call ReBase.exe
					strArgs2 = " -b 0x6000000 ";

					strEvent = "";
					strArguments = "";
					// Rebase.exe is launched by bare name, unlike StampVer.exe which gets a full
					// path. The arguments start with the fixed -b option and then list every
					// transition path whose name holds no ".exe", whatever its Project.
					string strPath = "Rebase.exe";
					for(int i=0; i<m_buildConfigMgr.m_aryVSFiles.Count; i++)
					{
						vsFile = (VSFile) m_buildConfigMgr.m_aryVSFiles[i];
						if(vsFile.Name.IndexOf(".exe") < 0)
						{
							strArguments += m_strTransitionRootPath + vsFile.Name + " ";
						}
					}
					// Trim drops the trailing space left by the loop; e.g. a.dll and b.dll give "
					// -b 0x6000000 <transition>a.dll <transition>b.dll".
					strArguments = strArguments.Trim();
					strArgs2 += strArguments;
					strEvent = "Performing Rebase.exe " + strArgs2;
					Event.Send(Event.ID.BuildFileHandler, strEvent);
					// ExeLauncher.Launch blocks until the tool exits, so stamping starts only
					// after rebasing has finished.
					if (m_bIsFakeModeOn == false)
						ExeLauncher.Launch(strPath, strArgs2);

					Event.Send(Event.ID.BuildFileHandler, "Performing Step " + (++nStep).ToString() + "...");
						
					//Stamp dll & exe
					strArguments = " -f\"" + strAssemblyVersion + "\" ";
					string strFile = strExePath + "StampVer.exe";

					for(int i=0; i<m_buildConfigMgr.m_aryVSFiles.Count; i++)
					{
						vsFile = (VSFile) m_buildConfigMgr.m_aryVSFiles[i];
						if(vsFile.Project.Length > 0)
						{
							strArgs2 = strArguments + m_strTransitionRootPath + vsFile.Name;
							strEvent = "Stamping " + vsFile.Name + " with version " + strAssemblyVersion;
							Event.Send(Event.ID.BuildFileHandler, strEvent);
							if (m_bIsFakeModeOn == false)
								ExeLauncher.Launch(strFile, strArgs2);
						}
					}

					Event.Send(Event.ID.BuildFileHandler, "Performing Step " + (++nStep).ToString() + "...");

					//Check/Create Output Folders, plus Folders for each vsFile
					string strBINFolderPath = m_strOutputPath + strAssemblyVersion + "\\BIN\\";
					string strPDBFolderPath = m_strOutputPath + strAssemblyVersion + "\\PDB\\";
					string strMAPFolderPath = m_strOutputPath + strAssemblyVersion + "\\MAP\\";
					// Output layout is <output path><version>\BIN\, \PDB\ and \MAP\; each folder
					// is created only when missing, and an event is sent only when one was
					// actually created.
					if(FileUtility.CreateDirIfNeeded(strBINFolderPath))
					{
						strEvent = "Created Folder " + strBINFolderPath;
						Event.Send(Event.ID.BuildFileHandler, strEvent);
					}
					if(FileUtility.CreateDirIfNeeded(strPDBFolderPath))
					{
						strEvent = "Created Folder " + strPDBFolderPath;
						Event.Send(Event.ID.BuildFileHandler, strEvent);
					}
					if(FileUtility.CreateDirIfNeeded(strMAPFolderPath))
					{
						strEvent = "Created Folder " + strMAPFolderPath;
						Event.Send(Event.ID.BuildFileHandler, strEvent);
					}
					for(int i=0; i<m_buildConfigMgr.m_aryVSFiles.Count; i++)
					{
						vsFile = (VSFile) m_buildConfigMgr.m_aryVSFiles[i];
						if(vsFile.Project.Length > 0)
						{
							// An empty FolderRemote is never created, because CreateDirIfNeeded
							// ignores empty paths, so Directory.Exists fails below and the remote
							// copies are skipped.
							if(FileUtility.CreateDirIfNeeded(vsFile.FolderRemote))
							{
								strEvent = "Created Folder " + vsFile.FolderRemote;
								Event.Send(Event.ID.BuildFileHandler, strEvent);
							}

							//Copy stamped files dll, exe to BIN and remote folders
							if(Directory.Exists(strBINFolderPath))
							{
								strSrc = m_strTransitionRootPath + vsFile.Name;
								strDest = strBINFolderPath + vsFile.Name;
								strEvent = "Copying " + vsFile.Name + " To " + strBINFolderPath;
								Event.Send(Event.ID.BuildFileHandler, strEvent);
								if (m_bIsFakeModeOn == false)
									File.Copy(strSrc, strDest, true);
							}
							if(Directory.Exists(vsFile.FolderRemote))
							{
								strSrc = m_strTransitionRootPath + vsFile.Name;
								strDest = vsFile.FolderRemote + vsFile.Name;
								strEvent = "Copying " + vsFile.Name + " To " + vsFile.FolderRemote;
								Event.Send(Event.ID.BuildFileHandler, strEvent);
								if (m_bIsFakeModeOn == false)
									File.Copy(strSrc, strDest, true);
							}

							//Copy PDB to PDB folder
							if(Directory.Exists(strPDBFolderPath))
							{
								// PDB and MAP files are read from the source root using
								// NameNoExtension; only the binaries were staged in the transition
								// folder.
								strSrc = m_strSrcRootPath + vsFile.NameNoExtension + ".pdb";
								strDest = strPDBFolderPath + vsFile.NameNoExtension + ".pdb";
								strEvent = "Copying " + vsFile.NameNoExtension + ".pdb To " + strPDBFolderPath;
								Event.Send(Event.ID.BuildFileHandler, strEvent);
								if (m_bIsFakeModeOn == false)
									File.Copy(strSrc, strDest, true);
							}

							//Copy MAP to MAP and remote folders
							if(Directory.Exists(strMAPFolderPath))
							{
								strSrc = m_strSrcRootPath + vsFile.NameNoExtension + ".map";
								strDest = strMAPFolderPath + vsFile.NameNoExtension + ".map";
								strEvent = "Copying " + vsFile.NameNoExtension + ".map To " + strMAPFolderPath;
								Event.Send(Event.ID.BuildFileHandler, strEvent);
								if (m_bIsFakeModeOn == false)
									File.Copy(strSrc, strDest, true);
							}
							// The MAP file also goes to the remote folder, while the PDB goes only
							// to the PDB folder.
							if(Directory.Exists(vsFile.FolderRemote))
							{
								strSrc = m_strSrcRootPath + vsFile.NameNoExtension + ".map";
								strDest = vsFile.FolderRemote + vsFile.NameNoExtension + ".map";
								strEvent = "Copying " + vsFile.NameNoExtension + ".map To " + vsFile.FolderRemote;
								Event.Send(Event.ID.BuildFileHandler, strEvent);
								if (m_bIsFakeModeOn == false)
									File.Copy(strSrc, strDest, true);
							}
						}
					}

					// Sent only after all five steps finish without an exception.
					Event.Send(Event.ID.BuildFileHandler, "Done");
				}
				else
				{
					Event.Send(Event.ID.BuildFileHandler, "NoAction");
				}
			}
			catch(Exception ex)
			{
				Event.Error(Event.ID.BuildFileHandler, ex.GetType().ToString(), ex.Message);
			}
		}

		/// <summary>
		/// Must be set true before PerformCustomBuild for any step to run.
		/// </summary>
		public static bool DoCustomSteps
		{
			get {return m_bDoCustomSteps;}
			set {m_bDoCustomSteps = value;}
		}

		/// <summary>
		/// The path setters are write-only; set them before calling PerformCustomBuild.
		/// </summary>
		public static string SourceRootPath
		{
			set {m_strSrcRootPath = value;}
		}

		public static string TransitionRootPath
		{
			set {m_strTransitionRootPath = value;}
		}

		public static string OutputPath
		{
			set {m_strOutputPath = value;}
		}

		public static string SSProject
		{
			set {m_strSSProject = value;}
		}

		/// <summary>
		/// The four version parts are plain strings that AssembleVersion combines without any
		/// checking.
		/// </summary>
		public static string vMajor
		{
			get {return m_strVMajor;}
			set {m_strVMajor = value;}
		}

		public static string vMinor
		{
			get {return m_strVMinor;}
			set {m_strVMinor = value;}
		}

		public static string vRevision
		{
			get {return m_strVRevision;}
			set {m_strVRevision = value;}
		}

		public static string vBuildNumber
		{
			get {return m_strVBuildNumber;}
			set {m_strVBuildNumber = value;}
		}

		/// <summary>
		/// Joins major, minor, revision and build in that order with the given delimiter; an empty
		/// part leaves adjacent delimiters, e.g. "2..0.7" when minor is empty.
		/// </summary>
		public static string AssembleVersion(char a_chDelimiter)
		{
			string strAssembly = vMajor + a_chDelimiter + vMinor + a_chDelimiter + vRevision + a_chDelimiter + vBuildNumber;
			return strAssembly;
		}

		/// <summary>
		/// Checked at every file-changing step in PerformCustomBuild.
		/// </summary>
		public static bool FakeMode
		{
			get {return m_bIsFakeModeOn;}
			set {m_bIsFakeModeOn = value;}
		}
		#endregion
	}
}
