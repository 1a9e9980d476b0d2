/*
 * Holds one Visual Studio project entry for BuildMaster: VisualStudioMgr adds the UniqueName of
 * each Enabled entry to its build order and skips the rest.
 */
namespace BuildMaster
{
	/// <summary>
	/// VSFile
	/// </summary>
	public class VSFile : BuildFile
	{
		private string		m_strUniqueName = "";
		private int			m_nBuildOrder = 0;
		private bool		m_bEnabled = false;


		/// <summary>
		/// A new entry starts disabled.
		/// </summary>
		public VSFile() : base()
		{
			m_bEnabled = false;
		}

		public string UniqueName
		{
			get { return m_strUniqueName; }
			set { m_strUniqueName = value; }
		}
		public int BuildOrder
		{
			get { return m_nBuildOrder; }
			set { m_nBuildOrder = value; }
		}
		public bool Enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}
	}
}
