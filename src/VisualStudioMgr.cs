/*
 * Drives Visual Studio builds through the EnvDTE automation model. Static properties hold the
 * solution path and build flags. The two build methods read those settings, open the solution in a
 * COM-created solution object, build it, count the results and then close it. QuickBuildSolution
 * builds the whole solution in one call. BuildSolution first fixes a project order, taken either
 * from the BuildMaster configuration or from the solution's dependency data, and then builds one
 * project at a time. Progress and errors go out through Event, and the counts stay readable
 * afterwards.
 */
using System;
using System.Collections;
using EnvDTE;

namespace BuildMaster
{
	/// <summary>
	/// VisualStudioMgr
	/// Summary:
	///   Class used for controlling Visual Studio. This class make um of Automation
	///   Object Model (AOM).
	///   http://msdn.microsoft.com/vstudio/technical/articles/add_income_to_your_objects.asp
	/// </summary>
	public class VisualStudioMgr
	{
		/// <summary>
		/// All settings are static, so every caller shares them; set them before calling a build
		/// method.
		/// </summary>
		static private string		m_strSolutionPath = ""; 
		static private string		m_strConfiguration = "";
		static private bool		m_bCleanBeforeBuild = false; 
		static private bool		m_bUseBuildMasterBuildOrder = false; 
		static private bool		m_bBuildDebug = false; 
		static private bool		m_bBuildRelease = true; 
		/// <summary>
		/// The counters are reset when a build method starts (SuccessCount only by BuildSolution)
		/// and kept afterwards for ErrorCount and SuccessCount.
		/// </summary>
		static private int		m_nErrorCount = 0;
        static private int      m_nSuccessCount = 0;
		/// <summary>
		/// When set, the clean and build calls are skipped but every progress message is still
		/// sent.
		/// </summary>
		static private bool		m_bIsFakeModeOn = false; 

		public VisualStudioMgr()
		{
		}

		/// <summary>
		/// Quick Build Solution
		/// </summary>
		static public void QuickBuildSolution()
		{
			m_nErrorCount = 0;

			EnvDTE.Solution	sln = null;
			System.Type		serviceType = System.Type.GetTypeFromProgID("VisualStudio.Solution.7.1");
			sln = (EnvDTE.Solution) System.Activator.CreateInstance(serviceType);

			try
			{
				string	strMsg = "Opening Solution...";
				Event.Send(Event.ID.VisualStudio, strMsg);
				sln.Open(m_strSolutionPath);
				Event.Send(Event.ID.VisualStudio, "Starting Build Process...");
				if( !m_bIsFakeModeOn )
				{
					sln.SolutionBuild.Build(true);
					// LastBuildInfo is the number of projects that failed in the last build, so
					// ErrorCount counts failed projects here; in fake mode it stays 0.
					m_nErrorCount = sln.SolutionBuild.LastBuildInfo;
				}
				Event.Send(Event.ID.VisualStudio, "Finished Build Process");
				// For example, "1 of 4 Projects Failed." uses the solution's project count as the
				// total.
				strMsg = m_nErrorCount.ToString() + " of " + sln.Projects.Count.ToString() + " Projects Failed.";
				Event.Send(Event.ID.VisualStudio, strMsg);
				Event.Send(Event.ID.VisualStudio, "Closing Solution...");
				sln.Close(false);
				sln.DTE.Quit();
				Event.Send(Event.ID.VisualStudio, "Done");
			}
			catch(System.Runtime.InteropServices.COMException v)
			{
				// Both catch paths close without saving and quit the automation instance, as the
				// success path does, before reporting the exception type and message.
				sln.Close(false);
				sln.DTE.Quit();
				Event.Error(Event.ID.VisualStudio, v.GetType().ToString(), v.Message);
			}
			catch(Exception e)
			{
				sln.Close(false);
				sln.DTE.Quit();
				Event.Error(Event.ID.VisualStudio, e.GetType().ToString(), e.Message);
			}
		}

		/// <summary>
		/// Build Solution
		/// </summary>
		static public void BuildSolution()
		{
            m_nErrorCount = 0;
            m_nSuccessCount = 0;

			EnvDTE.Solution	sln = null;
			System.Type		serviceType = System.Type.GetTypeFromProgID("VisualStudio.Solution.7.1");
			sln = (EnvDTE.Solution) System.Activator.CreateInstance(serviceType);

			try
			{
				string	strMsg = "";
				Event.Send(Event.ID.VisualStudio, "Opening Solution...");
				sln.Open(m_strSolutionPath);

				ArrayList			aryBuildOrder = new ArrayList();
				ArrayList			aryProjectsDone = new ArrayList();
				ArrayList			aryDependencies = new ArrayList();
				int					nDeepest = 0;
				int					nDependencies = 0;

				// The order is either the enabled BuildMaster entries or one derived from the
				// solution's own dependency data.
				if( m_bUseBuildMasterBuildOrder )
				{
					GetBuildMasterProjectsBuildOrder(ref aryBuildOrder);
				}
				else
				{
					foreach( BuildDependency project in sln.SolutionBuild.BuildDependencies )
					{
						// IsNotDone also records the name, so a project that appears twice is
						// taken only once.
						if( IsNotDone(ref aryProjectsDone, project.Project.Name) )
						{
							strMsg = "Getting Dependency for " + project.Project.Name;
							Event.Send(Event.ID.VisualStudio, strMsg);
							aryDependencies.Add(project);
							// RequiredProjects is an array of the projects this one depends on;
							// nDeepest keeps the largest count seen.
							nDependencies = ((Array) project.RequiredProjects).Length;
							if( nDependencies > nDeepest )
							{
								nDeepest = nDependencies;
							}
						}
					}

					// Projects are ordered by how many projects they require, from fewest to most.
					// Example: A needs none, B needs A, C needs A and B, so nDeepest is 2 and the
					// passes for d = 0, 1, 2 add A, B and C in that order.
					for( int d=0; d<=nDeepest; d++ )
					{
						for( int p=0; p<aryDependencies.Count; p++ )
						{
							BuildDependency project = (BuildDependency) aryDependencies[p];
							nDependencies = ((Array) project.RequiredProjects).Length; 
							if( nDependencies == d )
							{
								strMsg = "Project " + project.Project.Name + " has " + nDependencies + " Dependencies";
								Event.Send(Event.ID.VisualStudio, strMsg);
								aryBuildOrder.Add(project.Project.UniqueName);
							}
						}
					}
				}

				Event.Send(Event.ID.VisualStudio, "Starting Build Process...");
				int nCount = aryBuildOrder.Count; 
				
				// The clean runs once for the whole solution before any project is built, and the
				// true argument makes it wait until it finishes.
				if( m_bCleanBeforeBuild )
				{
					Event.Send(Event.ID.VisualStudio, "Cleaning Solution...");
					if( !m_bIsFakeModeOn )
					{
						sln.SolutionBuild.Clean(true);
					}
				}

				string		strBuild = "";
				string		strProject = "";
				for( int i=0; i<nCount; i++ )
				{
					strProject = aryBuildOrder[i].ToString();
					// The unique name is shortened to its first folder for messages only. For
					// example, "Core\Core.csproj" is shown as "Core", while BuildProject still
					// gets the full name.
					int nIndex = strProject.IndexOf("\\");
					if( nIndex > 0 )
					{
						strProject = strProject.Substring(0, nIndex);
					}
					
					// Debug only, Release only, or both in turn; if neither flag is set, no
					// configuration is built for the project.
					if( m_bBuildDebug && !m_bBuildRelease )
					{
						strBuild = "Debug";
						strMsg = "Building " + strProject + " " + strBuild; 
						Event.Send(Event.ID.VisualStudio, strMsg);
						if( !m_bIsFakeModeOn )
						{
							sln.SolutionBuild.BuildProject(strBuild, aryBuildOrder[i].ToString(), true);
						}
					}
					else if( m_bBuildRelease && !m_bBuildDebug )
					{
						strBuild = "Release";
						strMsg = "Building " + strProject + " " + strBuild; 
						Event.Send(Event.ID.VisualStudio, strMsg);
						if( !m_bIsFakeModeOn )
						{
							sln.SolutionBuild.BuildProject(strBuild, aryBuildOrder[i].ToString(), true);
						}
					}
					if( m_bBuildDebug && m_bBuildRelease )
					{
						strBuild = "Debug";
						strMsg = "Building " + strProject + " " + strBuild; 
						Event.Send(Event.ID.VisualStudio, strMsg);
						if( !m_bIsFakeModeOn )
						{
							sln.SolutionBuild.BuildProject(strBuild, aryBuildOrder[i].ToString(), true);
						}
						strBuild = "Release";
						strMsg = "Building " + strProject + " " + strBuild; 
						Event.Send(Event.ID.VisualStudio, strMsg);
						if( !m_bIsFakeModeOn )
						{
							sln.SolutionBuild.BuildProject(strBuild, aryBuildOrder[i].ToString(), true);
						}
					}
					// The result is counted once per project, and it is based on LastBuildInfo
					// from the most recent BuildProject call.
					if( sln.SolutionBuild.LastBuildInfo > 0 )
					{
						m_nErrorCount = m_nErrorCount + 1;
						strMsg = "      --> " + strProject + " " + strBuild + " FAILED.";
					}
					else
					{
						m_nSuccessCount = m_nSuccessCount + 1;
						strMsg = "      --> " + strProject + " " + strBuild + " SUCCESS.";
					}
					Event.Send(Event.ID.VisualStudio, strMsg);
				}
				Event.Send(Event.ID.VisualStudio, "Finished Build Process");
                // The summary reports failures if there were any; otherwise it reports successes
                // against the number of projects in the build order.
                if (m_nErrorCount > 0)
                {
                    strMsg = m_nErrorCount.ToString() + " of " + nCount.ToString() + " Projects FAILED.";
                }
                else
                {
                    strMsg = m_nSuccessCount.ToString() + " of " + nCount.ToString() + " Projects SUCCEEDED.";
                }
				Event.Send(Event.ID.VisualStudio, strMsg);


				Event.Send(Event.ID.VisualStudio, "Closing Solution...");
				sln.Close(false);
				sln.DTE.Quit();

				Event.Send(Event.ID.VisualStudio, "Done");
			}
			catch(System.Runtime.InteropServices.COMException v)
			{
				sln.Close(false);
				sln.DTE.Quit();
				Event.Error(Event.ID.VisualStudio, v.GetType().ToString(), v.Message);
			}
			catch(Exception e)
			{
				sln.Close(false);
				sln.DTE.Quit();
				Event.Error(Event.ID.VisualStudio, e.GetType().ToString(), e.Message);
			}
		}

		/// <summary>
		/// Appends the UniqueName of each enabled BuildMaster entry to the given list, keeping the
		/// stored order.
		/// </summary>
		static private void GetBuildMasterProjectsBuildOrder(ref ArrayList	aryProjects)
		{
			BuildConfigMgr			buildConfigMgr = BuildConfigMgr.GetInstance();
			VSFile					pVSFile = null;
			for( int i=0; i<buildConfigMgr.m_aryVSFiles.Count; i++ )
			{
				// GetVSFile is called with 1-based positions, 1 to Count, while the loop index
				// runs from 0. Only the enabled projects are built.
				pVSFile = buildConfigMgr.GetVSFile(i+1);
				if( pVSFile.Enabled )
				{
					aryProjects.Add(pVSFile.UniqueName);
				}
			}
		}

		/// <summary>
		/// Does a case-sensitive linear search for the name. If the name is absent, it adds the
		/// name and returns true; otherwise it returns false.
		/// </summary>
		static private bool IsNotDone(ref ArrayList arProjectsDone, string strProjecName)
		{
			bool bRes = true;

			int nCount = arProjectsDone.Count;
			for( int i=0; i<nCount; i++ )
			{
				if( strProjecName.Equals(arProjectsDone[i].ToString()) )
				{
					bRes = false;
					break;
				}
			}

			if( bRes )
			{
				arProjectsDone.Add(strProjecName);
			}
			return bRes;
		}

		/// <summary>
		/// Deletes files from one named output folder in each project's directory. Example: with
		/// root "C:\src\App.sln", project "Core\Core.csproj" and folder "bin", the target is
		/// "C:\src\Core\bin".
		/// </summary>
		static private void DeleteSolutionOutputFolder(ref ArrayList aryProjects, string strRootFolder, string strFolderName)
		{
            // The path is cut after its last backslash to leave the solution's directory, trailing
            // backslash included.
            int nIndex = strRootFolder.LastIndexOf('\\');
            if( nIndex > -1 )
            {
                strRootFolder = strRootFolder.Substring(0, nIndex+1);
            }

            // If the solution directory does not exist, nothing is deleted.
            if( System.IO.Directory.Exists(strRootFolder) )
            {
				string strProjectPath = "";
				int nCount = aryProjects.Count; 
				for( int i=0; i<nCount; i++ )
				{
					strProjectPath = aryProjects[i].ToString();
                    // The project path keeps its first folder and that folder's backslash; a name
                    // without a backslash is used whole.
                    nIndex = strProjectPath.IndexOf('\\');
                    if( nIndex > -1 )
                    {
                        strProjectPath = strProjectPath.Substring(0, nIndex+1);
                    }
                    if( strProjectPath.Length > 0 )
                    {
					    strProjectPath = strRootFolder + strProjectPath + strFolderName;
					    FileUtility.DeleteFilesFromDir(strProjectPath);
                    }
				}
            }
		}

		static public string SolutionPath
		{
			get { return m_strSolutionPath; }
			set { m_strSolutionPath = value; }
		}
		static public string Configuration
		{
			get { return m_strConfiguration; }
			set { m_strConfiguration = value; }
		}
		static public bool CleanBeforeBuild
		{
			get { return m_bCleanBeforeBuild; }
			set { m_bCleanBeforeBuild = value; }
		}
		static public bool UseBuildMasterBuildOrder
		{
			get { return m_bUseBuildMasterBuildOrder; }
			set { m_bUseBuildMasterBuildOrder = value; }
		}
		static public bool BuildDebug
		{
			get { return m_bBuildDebug; }
			set { m_bBuildDebug = value; }
		}
		static public bool BuildRelease
		{
			get { return m_bBuildRelease; }
			set { m_bBuildRelease = value; }
		}
		/// <summary>
		/// Read-only; the build methods set it.
		/// </summary>
		static public int ErrorCount
		{
			get { return m_nErrorCount; }
		}
        static public int SuccessCount
        {
            get { return m_nSuccessCount; }
        }
        static public bool FakeMode
		{
			get { return m_bIsFakeModeOn; }
			set { m_bIsFakeModeOn = value; }
		}
	}
}
