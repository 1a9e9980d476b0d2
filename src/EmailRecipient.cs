/*
 * Plain record for one recipient: alias, address, pager and an active flag.
 */
namespace BuildMaster
{
	public class EmailRecipient
	{
		private string m_strAlias;
		private string m_strAddress;
		private string m_strPager;
		private bool m_bActive;

		/// <summary>
		/// Alias and Pager start as null; Address starts empty and the recipient inactive.
		/// </summary>
		public EmailRecipient()
		{
			m_strAddress = "";
			m_bActive = false;
		}

		public string Alias		{get{return m_strAlias;}
			set{m_strAlias = value;}}
		public string Address	{get{return m_strAddress;}
			set{m_strAddress = value;}}
		public string Pager		{get{return m_strPager;}
			set{m_strPager = value;}}
		public bool Active		{get{return m_bActive;}
			set{m_bActive = value;}}
	}
}
