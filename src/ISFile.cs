/*
 * Holds the settings of one installer project entry as plain get/set properties, on top of what
 * BuildFile provides. The strings start empty and Enabled starts false, so an entry stays off
 * until a caller or the loader sets it.
 */
namespace BuildMaster
{
	/// <summary>
	/// ISFile
	/// </summary>
	public class ISFile : BuildFile
	{
		private string		m_strDescription = "";
		private bool		m_bEnabled = false;
		private string		m_strFolderSetup = "";
		private string		m_strFolderFTP = "";
		private string		m_strSetupRoot = "";


		public ISFile() : base()
		{
		}

		public string Description
		{
			get { return m_strDescription; }
			set { m_strDescription = value; }
		}
		public bool Enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}
		public string FolderSetup
		{
			get { return m_strFolderSetup; }
			set { m_strFolderSetup = value; }
		}
		public string FolderFTP
		{
			get { return m_strFolderFTP; }
			set { m_strFolderFTP = value; }
		}
		public string SetupRoot
		{
			get { return m_strSetupRoot; }
			set { m_strSetupRoot = value; }
		}
	}
}
