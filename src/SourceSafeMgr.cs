using System;
using SourceSafe6Lib;

namespace BuildMaster
{
	/// <summary>
	/// Summary description for SourceSafeMgr.
	/// </summary>
	public class SourceSafeMgr
	{
		static private string			m_strSSDBPath;
		static private string			m_strUserName;
		static private string			m_strUserPassword;
		static private string			m_strLocalPath;
		static private string			m_strSSProjectPath;
		static private string			m_strProjectLabel;
		static private string			m_strLabelComment;
		static private string			m_strLastError;												 
		/// <summary>
		/// A single connection shared by every method. It is opened on first use and never closed
		/// or reopened, so SSDBPath, UserName and UserPassword must be set before the first call,
		/// and changing them later has no effect.
		/// </summary>
		static private SourceSafe6Lib.VSSDatabase m_vssDB = null;
		static private bool				m_bIsFakeModeOn = false;
		static private BuildConfigMgr	m_buildConfigMgr = null;
		public SourceSafeMgr()
		{}
		// Internal variables getters and setters
		static public string SSDBPath
		{
			get
			{
				return m_strSSDBPath;
			}
			set
			{
				m_strSSDBPath = value;
			}
		}
		static public string UserName
		{
			get
			{
				return m_strUserName;
			}
			set
			{
				m_strUserName = value;
			}
		}
		static public string UserPassword
		{
			get
			{
				return m_strUserPassword;
			}
			set
			{
				m_strUserPassword = value;
			}
		}
		static public string LocalPath
		{
			get
			{
				return m_strLocalPath;
			}
			set
			{
				m_strLocalPath = value;
			}
		}
		static public string SSProjectPath
		{
			get
			{
				return m_strSSProjectPath;
			}
			set
			{
				m_strSSProjectPath = value;
			}
		}
		static public string ProjectLabel
		{
			get
			{
				return m_strProjectLabel;
			}
			set
			{
				m_strProjectLabel = value;
			}
		}
		static public string LabelComment
		{
			get
			{
				return m_strLabelComment;
			}
			set
			{
				m_strLabelComment = value;
			}
		}
		/// <summary>
		/// Written only when CheckOut, CheckIn or UndoCheckOut fails, and never cleared, so after a
		/// success it still holds the previous failure.
		/// </summary>
		static public string LastError
		{
			get
			{
				return m_strLastError;
			}
		}
		/// <summary>
		/// When true, items are still opened and every event is logged, but Get, Label, Checkout,
		/// Checkin, UndoCheckout and the ss.exe launch are skipped.
		/// </summary>
		static public bool FakeMode
		{
			get
			{
				return m_bIsFakeModeOn;
			}
			set
			{
				m_bIsFakeModeOn = value;
			}
		}
		static public void GetLatestWithSSExe()
		{
			// Any exception ends the loop: the remaining projects are skipped and "Done" is not
			// sent.
			try
			{
				// Get configuration instance for VS files (projects).
				m_buildConfigMgr = BuildConfigMgr.GetInstance();
						
				// Actual directory we're running from.
				string strPath = System.AppDomain.CurrentDomain.BaseDirectory;

				// Build full path for ss.exe.
				string strExePath = strPath + "SS.EXE";

				// Arguments to pass to ss.exe.
				string strArguments = "";

				// Event description.
				string strEvent = "";

				// ss.exe is expected in the application's base directory, and each project runs as
				// its own process.
				VSFile oVSFile = null;

				// Loop through our VS projects and tell ss.exe to get their latest
				// versions from VSS.
				for (int i = 0; i < m_buildConfigMgr.m_aryVSFiles.Count; i++)
				{
					// Get an object from our VSFile array list.
					oVSFile = (VSFile) m_buildConfigMgr.m_aryVSFiles[i];

					// Use command "SS Get AllProj_BuildMaster/BuildMaster.vcproj -GL -GWS -GL -GF -R"
					// to pass. -R = -GR = Overwrites any changes you have made to your
					// working file with the latest version. 
					strArguments = " Get " + m_strSSProjectPath + "/" + oVSFile.Project
						+ " -GWS -GF -R";

					// Log description and event to our listview.
					strEvent = "SS Getting Latest For Project " + oVSFile.Project;
					Event.Send(Event.ID.SourceSafeGet, strEvent);

					// Execute the exe.
					if (!m_bIsFakeModeOn)
						ExeLauncher.Launch(strExePath, strArguments);
				}

				// Return event.
				Event.Send(Event.ID.SourceSafeGet, "Done");
			} 
			catch (System.Exception e)
			{
				Event.Error(Event.ID.SourceSafeGet, e.GetType().ToString(), e.Message);
			}
        }
        /// <summary>
        /// Fetches one item with the same flags as the per-project loop in GetLatest(). Errors are
        /// reported as events, not thrown.
        /// </summary>
        static public void GetLatest(string strSSPath, string strLocalPath)
        {

            try
            {
                OpenSSDatabase("GET_LATEST");

				SourceSafe6Lib.VSSItem oVSSItem = null;

				// Flags for the get operation.
                int nFlags = 67133448;

				// Get VSS Item.                                   
				oVSSItem = m_vssDB.get_VSSItem(strSSPath, false);

				// Get latest version.
				if (!m_bIsFakeModeOn)
                    oVSSItem.Get(ref strLocalPath, nFlags);


            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                Event.Error(Event.ID.SourceSafeGet, e.GetType().ToString(), e.Message);
            }
            catch (System.Exception e)
            {
                Event.Error(Event.ID.SourceSafeGet, e.GetType().ToString(), e.Message);
            }
        }

        static public void GetLatest()
		{
			// Any exception ends the run at that project: later projects and the main project are
			// skipped and "Done" is not sent. In fake mode the database is still opened and every
			// item is still looked up, so a missing item fails a dry run too.
			try
			{
				m_buildConfigMgr = BuildConfigMgr.GetInstance();
				OpenSSDatabase("GET_LATEST");

				SourceSafe6Lib.VSSItem oVSSItem = null;
				VSFile oVSFile = null;
				string strVSSProjPath = "";
				// LocalPath is used as a prefix with no separator added, so it must end in a
				// backslash. LocalPath "C:\Dev\" and Project "WebMail" give "C:\Dev\WebMail\", and
				// SSProjectPath "$/Engine" gives "$/Engine/WebMail".
				string strLocalPath = "";

				// Flags for the get operation.
				int nFlags = 67133448;

				// Loop through our VS projects and tell ss.exe to get their latest
				// versions from VSS.
				for (int i = 0; i < m_buildConfigMgr.m_aryVSFiles.Count; i++)
				{
					// Get an object from our VSFile array list.
					oVSFile = (VSFile) m_buildConfigMgr.m_aryVSFiles[i];

					// Make sure its not empty.
					if (oVSFile.Project.Length > 0)
					{
						// Build path for Get()
						// Ex. $/Engine/WebMail/WebMail.vcproj
						strVSSProjPath = m_strSSProjectPath + "/" + oVSFile.Project;

						// Build local path pch_EngSolution specific, build VS specific.
						// Ex. Dev/Engine/WebMail/
						strLocalPath = m_strLocalPath + oVSFile.Project + "\\";
								
						// Get VSS Item.
						oVSSItem = m_vssDB.get_VSSItem(strVSSProjPath, false);

						// Log description and event to our listview.
						Event.Send(Event.ID.SourceSafeGet, "Getting Latest for " + oVSSItem.Name);

						// Get latest version.
						if (!m_bIsFakeModeOn)
							oVSSItem.Get(ref strLocalPath, nFlags);
					}
				}
					
				// Do our main project file now.
				nFlags = 67129352;
							
				// Get VSS Item.
				oVSSItem = m_vssDB.get_VSSItem(m_strSSProjectPath, false);

				// Log description and event to our listview.
				Event.Send(Event.ID.SourceSafeGet, "Getting Latest for " + oVSSItem.Name);

				// Passed by ref, so the Get call may write back into the LocalPath field itself.
				if (!m_bIsFakeModeOn)
					oVSSItem.Get(ref m_strLocalPath, nFlags);

				// Return event.
				Event.Send(Event.ID.SourceSafeGet, "Done");
			} 
			catch (System.Runtime.InteropServices.COMException e)
			{
				Event.Error(Event.ID.SourceSafeGet, e.GetType().ToString(), e.Message);
			}
			catch (System.Exception e)
			{
				Event.Error(Event.ID.SourceSafeGet, e.GetType().ToString(), e.Message);
			}
		}	

		// This procedure uses the Label method to tag all of an 
		// application's files with the current version number.
		static public void Label()
		{
			try
			{
				m_buildConfigMgr = BuildConfigMgr.GetInstance();
				// Each project is labeled first, then the root project. An exception stops the
				// run, so a failure can leave only some projects labeled.
				OpenSSDatabase("LABEL");

				SourceSafe6Lib.VSSItem oVSSItem = null;
				VSFile oVSFile = null;
				string strVSSProjPath = "";

				// Loop through our VS projects and label them in VSS.
				for (int i = 0; i < m_buildConfigMgr.m_aryVSFiles.Count; i++)
				{
					// Get an object from our VSFile array list.
					oVSFile = (VSFile) m_buildConfigMgr.m_aryVSFiles[i];

					// Make sure its not empty.
					if (oVSFile.Project.Length > 0)
					{
						// Build path for Label()
						// Ex. $/Engine/WebMail/WebMail.vcproj
						strVSSProjPath = m_strSSProjectPath + "/" + oVSFile.Project;

						// Get VSS Item.
						oVSSItem = m_vssDB.get_VSSItem(strVSSProjPath, false);

						// Log description and event to our listview.
						Event.Send(Event.ID.SourceSafeLabel, "Labeling " + oVSFile.Project + " with version " + m_strProjectLabel);

						if (!m_bIsFakeModeOn)
							oVSSItem.Label(m_strProjectLabel, m_strLabelComment);
					}
				}

				// Do our main project file now.
				oVSSItem = m_vssDB.get_VSSItem(m_strSSProjectPath, false);

				// Log description and event to our listview.
				Event.Send(Event.ID.SourceSafeLabel, "Labeling " + oVSSItem.Name + " with version " + m_strProjectLabel);
				if (!m_bIsFakeModeOn)
					oVSSItem.Label(m_strProjectLabel, m_strLabelComment);

				Event.Send(Event.ID.SourceSafeLabel, "Done");
			}
			catch (System.Runtime.InteropServices.COMException e)
			{
				Event.Error(Event.ID.SourceSafeLabel, e.GetType().ToString(), e.Message);
			}
			catch (System.Exception e)
			{
				Event.Error(Event.ID.SourceSafeLabel, e.GetType().ToString(), e.Message);
			}
		}
		
		static private void OpenSSDatabase(string a_strEvent)
		{
			// Opens only once; a failed open is tried again on the next call. The event name picks
			// the channel for the "Opened" message, and any name other than "GET_LATEST" or "LABEL"
			// opens without logging.
			if (m_vssDB == null)
			{
				// Connect to VSS database.
				SourceSafe6Lib.VSSDatabase vssDB = new SourceSafe6Lib.VSSDatabaseClass();
				vssDB.Open(m_strSSDBPath, m_strUserName, m_strUserPassword);
				m_vssDB = vssDB;
				string strEvent = "Opened " + m_strSSDBPath + " database";
				if (a_strEvent.Equals("GET_LATEST"))
					Event.Send(Event.ID.SourceSafeGet, strEvent);
				else if (a_strEvent.Equals("LABEL"))
					Event.Send(Event.ID.SourceSafeLabel, strEvent);
			}
		}

		// Do a VSS Checkout of a specific file
		static public SourceSafe6Lib.VSSItem CheckOut(string a_strItemPath, string a_strLocalPath)
		{
			// Stays null if the open or the item lookup throws. If the Checkout call itself fails,
			// the found item is still returned, so callers must read LastError rather than test
			// for null.
			SourceSafe6Lib.VSSItem vssItem = null;
			int nFlags = 0;

			try
			{
				// Connect to VSS database.
				OpenSSDatabase("CHECKOUT");

				// Open specified VS Item
				vssItem = m_vssDB.get_VSSItem(a_strItemPath, false);

				// Flags for the checkout.
				nFlags = 137;

				// Do the Checkout
				if (!m_bIsFakeModeOn)
					vssItem.Checkout(a_strItemPath, a_strLocalPath, nFlags);
			}
			catch (System.Runtime.InteropServices.COMException e)
			{
				m_strLastError = "Check Out " + a_strItemPath + "Failed: " + e.GetType().ToString() + " " + e.Message;
			}
			catch (System.Exception e)
			{
				m_strLastError = "Check Out " + a_strItemPath + "Failed: " + e.GetType().ToString() + " " + e.Message;
			}
			
			return vssItem;
		}
		
		// Do a checkin of a specific file
		static public SourceSafe6Lib.VSSItem CheckIn(ref SourceSafe6Lib.VSSItem vssItem, string a_strLocalPath, string a_strComment)
		{
			int nFlags = 0;

			try
			{
				// A null item does nothing and returns null without setting LastError.
				if (vssItem != null)
				{
					// Connect to VSS database.
					OpenSSDatabase("CHECKIN");

					// Flags for the checkin.
					nFlags = 137;

					// Do the checkin
					if (!m_bIsFakeModeOn)
						vssItem.Checkin(a_strComment, a_strLocalPath, nFlags);
				}
			}
			catch (System.Runtime.InteropServices.COMException e)
			{
				m_strLastError = "Check In " + a_strLocalPath + "Failed: " + e.GetType().ToString() + " " + e.Message;
			}
			catch (System.Exception e)
			{
				m_strLastError = "Check In " + a_strLocalPath + "Failed: " + e.GetType().ToString() + " " + e.Message;
			}

			return vssItem;
		}
		
		// Do an undo checkout of a specific file
		static public SourceSafe6Lib.VSSItem UndoCheckOut(ref SourceSafe6Lib.VSSItem vssItem, string a_strLocalPath)
		{
			int nFlags = 0;

			try
			{
				if (vssItem != null)
				{
					// Connect to VSS database.
					OpenSSDatabase("UNDO_CHECKOUT");

					// Flags for the undo checkout.
					nFlags = 137;

					// Do the UndoCheckout
					if (!m_bIsFakeModeOn)
						vssItem.UndoCheckout(a_strLocalPath, nFlags);
				}
			}
			catch (System.Runtime.InteropServices.COMException e)
			{
				m_strLastError = "Undo Check Out " + a_strLocalPath + "Failed: " + e.GetType().ToString() + " " + e.Message;
			}
			catch (System.Exception e)
			{
				m_strLastError = "Undo Check Out " + a_strLocalPath + "Failed: " + e.GetType().ToString() + " " + e.Message;
			}

			return vssItem;
		}

		// Get number of items in a project.
		public int GetProjectItemsCount(string strSSProjectPath)
		{
			// Instance method that uses the shared static connection. It throws if no static
			// method has opened the database yet.
			int nCount = m_vssDB.get_VSSItem(strSSProjectPath, false).get_Items(false).Count;

			return nCount;
		}
	}	
}
