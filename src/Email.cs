/*
 * Holds the settings for one notification message: mail server, sender, product, build type, user,
 * three signature lines and a list of recipient address strings. Recipients are added one at a
 * time and read back by index, with RecipientCount bounding the loop.
 */
using System.Collections;

namespace BuildMaster
{
	public class Email
	{
		private string m_strSMTPServer = "";
		private string m_strProduct = "";
		private string m_strBuildType = "";
		private string m_strUserID = "";
		private string m_strSenderName = "";
		private string m_strSenderAddress	= "";
		private string m_strSignatureLine1 = "";
		private string m_strSignatureLine2 = "";
		private string m_strSignatureLine3 = "";
		/// <summary>
		/// Created in the constructor, so AddRecipient and RecipientCount work straight away.
		/// </summary>
		private ArrayList m_aryToAddress = null;

		public Email()
		{
			m_aryToAddress = new ArrayList();
		}

		public string SMTPServer
		{
			get {return m_strSMTPServer;}
			set {m_strSMTPServer = value;}
		}
		public string UserID
		{
			get {return m_strUserID;}
			set {m_strUserID = value;}
		}

		public string Product
		{		
			get {return m_strProduct;}
			set {m_strProduct = value;}
		}

		public string BuildType
		{
			get {return m_strBuildType;}
			set {m_strBuildType = value;}
		}
		
		public string SenderName
		{
			get {return m_strSenderName;}
			set {m_strSenderName = value;}
		}

		public string SenderAddress
		{
			get {return m_strSenderAddress;}
			set {m_strSenderAddress = value;}
		}

		public int RecipientCount
		{get{return m_aryToAddress.Count;}}
		/// <summary>
		/// Duplicates and empty strings are stored as given.
		/// </summary>
		public void AddRecipient(string a_strRecipient)
		{m_aryToAddress.Add(a_strRecipient);}

		public string SignatureLine1
		{
			get {return m_strSignatureLine1;}
			set {m_strSignatureLine1 = value;}
		}
		public string SignatureLine2
		{
			get {return m_strSignatureLine2;}
			set {m_strSignatureLine2 = value;}
		}
		public string SignatureLine3
		{
			get {return m_strSignatureLine3;}
			set {m_strSignatureLine3 = value;}
		}

		/// <summary>
		/// Returns an empty string for any index outside 0 to RecipientCount-1 instead of throwing.
		/// </summary>
		public string GetRecipient(int a_nIndex)
		{
			string strRecipient = "";
			if(a_nIndex >= 0 && a_nIndex < m_aryToAddress.Count)
			{
				strRecipient = (string)m_aryToAddress[a_nIndex];
			}
			return strRecipient;
		}

	}
}
