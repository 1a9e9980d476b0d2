/*
 * Holds the build tool's settings in one shared instance, drawn from two stores: per-user registry
 * keys under Software\BuildMaster hold paths and SourceSafe values, and a BuildMaster.xml file
 * beside the executable holds version numbers, component and installer project lists and e-mail
 * setup. LoadConfigurationSettings reads both stores, creating any missing registry keys, and
 * fills the fields, the three lists and the Email object. XML-backed setters change the loaded
 * document and raise a modified flag, while registry-backed setters write straight to the
 * registry. Save writes the document and all registry values back only when that flag is set.
 * Loading must come before any setter, because setters use the loaded document and open keys that
 * loading creates.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Microsoft.Win32;

namespace BuildMaster
{
	public class BuildConfigMgr
	{
		/// <summary>
		/// Version and build settings read from the XML Components element, except m_strBuildType,
		/// which comes from Email/Product.
		/// </summary>
		private bool m_bUseBuildMasterBuildOrder;
		private int m_nBuildMajor;
		private int m_nBuildMinor;
		private int m_nBuildRevision;
		private int m_nBuildNumber;
		private string m_strBuildType;
		private string m_strVSConfig;

		/// <summary>
		/// SourceSafe values kept under HKCU Software\BuildMaster\SourceSafe, read at load and
		/// rewritten by their setters and by Save.
		/// </summary>
		private string m_strSSUserID;
		private string m_strSSProject;
		private string m_strSSDatabase;
		private string m_strSSLocalPath;

		private string m_strBuildOutputPath;

		private string m_strInstallProjectsPath;

		private string m_strVSSolutionPath;

		/// <summary>
		/// Registry values under the Build key; m_strBuildSourcePath is stored as ReleasePath and
		/// also fills in component files whose iFolderSource is empty.
		/// </summary>
		private string m_strBuildTransitionPath;
		private string m_strBuildSourcePath;

		/// <summary>
		/// Read from attributes of the XML InstallShield element.
		/// </summary>
		private string m_strInstallSetupFilesSSPath;
		private string m_strInstallSetupFilesRootFolder;

		private string m_strConfigPath = "";
		/// <summary>
		/// Raised only by XML-backed setters and the Update methods; Save checks it and clears it
		/// after writing.
		/// </summary>
		private bool m_bConfigModified = false;
		private XmlDocument m_xmlDoc = null;
		/// <summary>
		/// The three lists are cleared and refilled by each LoadConfigurationSettings call, in XML
		/// document order.
		/// </summary>
		public ArrayList m_aryVSFiles = null;
		public ArrayList m_aryISFiles = null;
		public ArrayList m_aryRecipients = null;
		public Email m_Email = null;
		/// <summary>
		/// Created lazily by GetInstance; the constructor is private, so all callers share this one
		/// object.
		/// </summary>
		private static BuildConfigMgr m_gBuildConfigMgr = null;

		private BuildConfigMgr()
		{
			m_aryVSFiles = new ArrayList();
			m_aryISFiles = new ArrayList();
			m_aryRecipients = new ArrayList();
			m_Email = new Email();
			m_xmlDoc = new XmlDocument();
			// The config path is fixed to BuildMaster.xml in the application base directory; the
			// document stays empty until LoadConfigurationSettings loads it.
			m_strConfigPath = AppDomain.CurrentDomain.BaseDirectory + @"BuildMaster.xml";
		}

		public static BuildConfigMgr GetInstance()
		{
			// The first call creates the instance and later calls return the same one; creating it
			// does not load any settings.
			if (m_gBuildConfigMgr == null)
			{
				m_gBuildConfigMgr = new BuildConfigMgr();
			}
			return m_gBuildConfigMgr;
		}

		public bool UseBuildMasterBuildOrder
		{
			get { return m_bUseBuildMasterBuildOrder; }
			set 
			{ 
				m_bUseBuildMasterBuildOrder = value;
				// Each XML-backed setter follows this pattern: the field always changes, but the
				// document and the modified flag change only when the element exists, so with no
				// such element the value is lost on the next load.
				XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Components");
				if (xmNode != null)
				{
					// Written in lower case so that LoadConfigurationSettings, which accepts only
					// the exact text "true", reads it back as true.
					xmNode.Attributes["useBuildMasterBuildOrder"].InnerText = m_bUseBuildMasterBuildOrder.ToString().ToLower();
					m_bConfigModified = true;
				}
			}
		}

		public int BuildMajor
		{
			get { return m_nBuildMajor; }
			set 
			{ 
				m_nBuildMajor = value;
				XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Components");
				if (xmNode != null)
				{
					xmNode.Attributes["verMajor"].InnerText = m_nBuildMajor.ToString();
					m_bConfigModified = true;
				}
			}
		}

		public int BuildMinor
		{
			get { return m_nBuildMinor; }
			set 
			{ 
				m_nBuildMinor = value;
				XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Components");
				if (xmNode != null)
				{
					xmNode.Attributes["verMinor"].InnerText = m_nBuildMinor.ToString();
					m_bConfigModified = true;
				}
			}
		}

		public int BuildRevision
		{
			get { return m_nBuildRevision; }
			set 
			{ 
				m_nBuildRevision = value;
				XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Components");
				if (xmNode != null)
				{
					xmNode.Attributes["verRevision"].InnerText = m_nBuildRevision.ToString();
					m_bConfigModified = true;
				}
			}
		}

		public int BuildNumber
		{
			get { return m_nBuildNumber; }
			set 
			{ 
				m_nBuildNumber = value;
				XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Components");
				if (xmNode != null)
				{
					xmNode.Attributes["verBuildNumber"].InnerText = m_nBuildNumber.ToString();
					m_bConfigModified = true;
				}
			}
		}

		public string BuildType
		{
			get { return m_strBuildType; }
			set 
			{ 
				m_strBuildType = value;
				// Build type lives under Email/Product, not Components; the Email object's copy of
				// it is set only at load time, not by this setter.
				XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Email/Product");
				if (xmNode != null)
				{
					xmNode.Attributes["buildType"].InnerText = m_strBuildType;
					m_bConfigModified = true;
				}
			}
		}

		public string VSConfig
		{
			get { return m_strVSConfig; }
			set 
			{ 
				m_strVSConfig = value;
				XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Components");
				if (xmNode != null)
				{
					xmNode.Attributes["currentConfig"].InnerText = m_strVSConfig;
					m_bConfigModified = true;
				}
			}
		}		

		public string SSUserID
		{
			get { return m_strSSUserID; }
			set 
			{ 
				m_strSSUserID = value;
				// Registry-backed setters write at once and never set the modified flag.
				// OpenSubKey returns null when the key is missing, so the key must already exist,
				// as GetRegistrySettings ensures.
				RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\SourceSafe", true);
				rKey.SetValue("UserID", m_strSSUserID);
				rKey.Close();
			}
		}

		public string SSProject
		{
			get { return m_strSSProject; }
			set 
			{ 
				m_strSSProject = value;
				RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\SourceSafe", true);
				rKey.SetValue("Project", m_strSSProject);
				rKey.Close();
			}
		}
		public string SSDatabase
		{
			get { return m_strSSDatabase; }
			set 
			{ 
				m_strSSDatabase = value;
				RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\SourceSafe", true);
				rKey.SetValue("Database", m_strSSDatabase);
				rKey.Close();
			}
		}
		public string SSLocalPath
		{
			get { return m_strSSLocalPath; }
			set 
			{ 
				m_strSSLocalPath = value;
				RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\SourceSafe", true);
				rKey.SetValue("LocalPath", m_strSSLocalPath);
				rKey.Close();
			}
		}

		public string BuildOutputPath
		{
			get { return m_strBuildOutputPath; }
			set 
			{ 
				m_strBuildOutputPath = value;
				RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\Build", true);
				rKey.SetValue("OutputPath", m_strBuildOutputPath);
				rKey.Close();
			}
		}

		public string InstallProjectsPath
		{
			get { return m_strInstallProjectsPath; }
			set 
			{ 
				m_strInstallProjectsPath = value;
				RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\InstallShield", true);
				rKey.SetValue("ProjectsPath", m_strInstallProjectsPath);
				rKey.Close();
			}
		}
		public string VSSolutionPath
		{
			get { return m_strVSSolutionPath; }
			set 
			{ 
				m_strVSSolutionPath = value;
				RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\VisualStudio", true);
				rKey.SetValue("SolutionPath", m_strVSSolutionPath);
				rKey.Close();
			}
		}

		public string BuildTransitionPath
		{
			get { return m_strBuildTransitionPath; }
			set 
			{ 
				m_strBuildTransitionPath = value;
				RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\Build", true);
				rKey.SetValue("TransitionPath", m_strBuildTransitionPath);
				rKey.Close();
			}
		}
		public string BuildSourcePath
		{
			get { return m_strBuildSourcePath; }
			set 
			{ 
				m_strBuildSourcePath = value;
				RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\Build", true);
				// The source path is stored under the value name ReleasePath.
				rKey.SetValue("ReleasePath", m_strBuildSourcePath);
				rKey.Close();
			}
		}

		public string InstallSetupFilesSSPath
		{
			get { return m_strInstallSetupFilesSSPath; }
			set 
			{ 
				m_strInstallSetupFilesSSPath = value;
				XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("InstallShield");
				if (xmNode != null)
				{
					xmNode.Attributes["setupFilesSSPath"].InnerText = m_strInstallSetupFilesSSPath;
					m_bConfigModified = true;
				}
			}
		}

		public string InstallSetupFilesRootFolder
		{
			get { return m_strInstallSetupFilesRootFolder; }
			set 
			{ 
				m_strInstallSetupFilesRootFolder = value;
				XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("InstallShield");
				if (xmNode != null)
				{
					xmNode.Attributes["setupFilesRootFolder"].InnerText = m_strInstallSetupFilesRootFolder;
					m_bConfigModified = true;
				}
			}
		}

		/// <summary>
		/// True after any XML change not yet saved; registry-backed setters never change it.
		/// </summary>
		public bool ConfigModified	
		{
			get { return m_bConfigModified; }
		}

		private void GetRegistrySettings()
		{
			// Each block opens its key read-only and creates it when missing, so later writable
			// opens in setters and UpdateRegistrySettings find it; absent values default to empty
			// strings.
			RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\SourceSafe");
			if (rKey == null)
			{
				rKey = Registry.CurrentUser.CreateSubKey(@"Software\BuildMaster\SourceSafe");
			}
			m_strSSUserID = rKey.GetValue("UserID", "").ToString();
			m_strSSDatabase = rKey.GetValue("Database", "").ToString();
			m_strSSProject = rKey.GetValue("Project", "").ToString();
			m_strSSLocalPath = rKey.GetValue("LocalPath", "").ToString();
			rKey.Close();

			rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\VisualStudio");
			if (rKey == null)
			{
				rKey = Registry.CurrentUser.CreateSubKey(@"Software\BuildMaster\VisualStudio");
			}
			m_strVSSolutionPath = rKey.GetValue("SolutionPath", "").ToString();
			rKey.Close();

			rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\Build");
			if (rKey == null)
			{
				rKey = Registry.CurrentUser.CreateSubKey(@"Software\BuildMaster\Build");
			}
			m_strBuildSourcePath = rKey.GetValue("ReleasePath", "").ToString();
			m_strBuildTransitionPath = rKey.GetValue("TransitionPath", "").ToString();
			m_strBuildOutputPath = rKey.GetValue("OutputPath", "").ToString();
			rKey.Close();

			rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\InstallShield");
			if (rKey == null)
			{
				rKey = Registry.CurrentUser.CreateSubKey(@"Software\BuildMaster\InstallShield");
			}
			m_strInstallProjectsPath = rKey.GetValue("ProjectsPath", "").ToString();
			rKey.Close();
		}

		private void UpdateRegistrySettings()
		{
			// Writes every registry-held field back, not only changed ones, using the keys
			// GetRegistrySettings created.
			RegistryKey rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\SourceSafe", true);
			rKey.SetValue("UserID", m_strSSUserID);
			rKey.SetValue("Database", m_strSSDatabase);
			rKey.SetValue("Project", m_strSSProject);
			rKey.SetValue("LocalPath", m_strSSLocalPath);
			rKey.Close();

			rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\VisualStudio", true);
			rKey.SetValue("SolutionPath", m_strVSSolutionPath);
			rKey.Close();

			rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\Build", true);
			rKey.SetValue("ReleasePath", m_strBuildSourcePath);
			rKey.SetValue("TransitionPath", m_strBuildTransitionPath);
			rKey.SetValue("OutputPath", m_strBuildOutputPath);
			rKey.Close();

			rKey = Registry.CurrentUser.OpenSubKey(@"Software\BuildMaster\InstallShield", true);
			rKey.SetValue("ProjectsPath", m_strInstallProjectsPath);
			rKey.Close();
		}

		/// <summary>
		/// Rebuilds all state: lists are cleared first so repeated calls do not duplicate entries,
		/// and registry values are read before the XML so the source path is ready as the fallback
		/// for file folders.
		/// </summary>
		public void LoadConfigurationSettings(bool bUpdateVersion)
		{
			// Vaciamos los arreglos
			m_aryVSFiles.Clear();
			m_aryISFiles.Clear();
			m_aryRecipients.Clear();

			// Obtenemos los valores de registry
			// correspondientes a la configuración general
			GetRegistrySettings();

			// Se cargan los valores XML
			m_xmlDoc.Load(m_strConfigPath);

			// Settings generales
			XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Components");
			if (xmNode != null)
			{
				m_nBuildMajor = Convert.ToInt32(xmNode.Attributes["verMajor"].InnerText);
				m_nBuildMinor = Convert.ToInt32(xmNode.Attributes["verMinor"].InnerText);
				m_nBuildRevision = Convert.ToInt32(xmNode.Attributes["verRevision"].InnerText);
				m_nBuildNumber = Convert.ToInt32(xmNode.Attributes["verBuildNumber"].InnerText);
				// The raise happens in memory only; for example verBuildNumber "41" gives
				// BuildNumber 42, but the XML keeps 41 and the modified flag stays false until the
				// BuildNumber setter is used.
				if (bUpdateVersion)
				{
					m_nBuildNumber++;
				}
				m_strVSConfig = xmNode.Attributes["currentConfig"].InnerText;
				string strBuildOrder = xmNode.Attributes["useBuildMasterBuildOrder"].InnerText;
				// Only the exact lower-case text "true" counts; "True" or "1" yield false.
				if (strBuildOrder.Equals("true"))
				{
					m_bUseBuildMasterBuildOrder = true;
				}
				else
				{
					m_bUseBuildMasterBuildOrder = false;
				}
			}

			// Archivos
			xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Components/File");
			VSFile vsFile = null;
            // Starting at the first File element, the loop walks NextSibling, so every later
            // sibling inside Components is read as a file entry.
            while (xmNode != null)
            {
				vsFile = new VSFile();
				vsFile.Project = xmNode.Attributes["project"].InnerText;
				vsFile.Enabled = Convert.ToBoolean(xmNode.Attributes["enabled"].InnerText);
				vsFile.Name = xmNode.Attributes["name"].InnerText;
				vsFile.UniqueName = xmNode.Attributes["uniqueName"].InnerText;
				vsFile.BuildOrder = Convert.ToInt32(xmNode.Attributes["buildOrder"].InnerText);
				vsFile.FolderSource = xmNode.Attributes["iFolderSource"].InnerText;
				vsFile.FolderRemote = xmNode.Attributes["iFolderRemote"].InnerText;
				// An empty iFolderSource falls back to the registry ReleasePath read just before.
				if (vsFile.FolderSource.Length == 0)
				{
					vsFile.FolderSource = m_strBuildSourcePath;
				}
				m_aryVSFiles.Add(vsFile);
                xmNode = xmNode.NextSibling;
            }

			// InstallShield
			xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("InstallShield");
			if (xmNode != null)
			{
				m_strInstallSetupFilesSSPath = xmNode.Attributes["setupFilesSSPath"].InnerText;
				m_strInstallSetupFilesRootFolder = xmNode.Attributes["setupFilesRootFolder"].InnerText;
			}

			// Proyectos de instalación
			ISFile isFile = null;
			xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("InstallShield/Project");
			// Same sibling walk as the file loop; attribute names here use different capitals
			// (Description, Enabled, SetupRoot) than the file entries.
			while (xmNode != null)
			{
				isFile = new ISFile();
				isFile.Name = xmNode.Attributes["name"].InnerText;
				isFile.Description = xmNode.Attributes["Description"].InnerText;
				isFile.Enabled = Convert.ToBoolean(xmNode.Attributes["Enabled"].InnerText);
				isFile.FolderRemote = xmNode.Attributes["iFolderRemote"].InnerText;
				isFile.FolderSetup = xmNode.Attributes["iFolderSetup"].InnerText;
				isFile.FolderFTP = xmNode.Attributes["iFolderFTP"].InnerText;
				isFile.SetupRoot = xmNode.Attributes["SetupRoot"].InnerText;
				m_aryISFiles.Add(isFile);
				xmNode = xmNode.NextSibling;
			}

			// Servidor SMTP
			xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Email");
			if (xmNode != null)
			{
				m_Email.SMTPServer = xmNode.Attributes["SMTPServer"].InnerText;
			}

			// Aplicación
			xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Email/Product");
			if (xmNode != null)
			{
				m_strBuildType = xmNode.Attributes["buildType"].InnerText;
				m_Email.Product = xmNode.Attributes["name"].InnerText;
				m_Email.BuildType = m_strBuildType;
			}

			// Usuario
			xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Email/Impersonate");
			if (xmNode != null)
			{
				m_Email.UserID = xmNode.Attributes["userID"].InnerText;
			}
			// Sender, signature and recipients are read only when an impersonated user ID is set
			// and an element named after it exists under Email/Users; otherwise m_aryRecipients
			// stays empty.
			if (m_Email.UserID.Length > 0)
			{
				// The user ID is used directly as an element name in the XPath, so userID "u1"
				// selects Email/Users/u1.
				xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Email/Users/" + m_Email.UserID);
				if (xmNode != null)
				{
					m_Email.SenderName = xmNode.Attributes["name"].InnerText;
					m_Email.SenderAddress = xmNode.Attributes["address"].InnerText;
				
					xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Email/Users/" + m_Email.UserID + "/Signature");
					if (xmNode != null)
					{
						m_Email.SignatureLine1 = xmNode.Attributes["line1"].InnerText;
						m_Email.SignatureLine2 = xmNode.Attributes["line2"].InnerText;	
						m_Email.SignatureLine3 = xmNode.Attributes["line3"].InnerText;		
					}

					// Destinatarios						
					EmailRecipient recipient = null;
					xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Email/Recipients/Recipient");
					while (xmNode != null) 
					{					
						recipient = new EmailRecipient();
						recipient.Alias = xmNode.Attributes["alias"].InnerText;
						recipient.Address = xmNode.Attributes["address"].InnerText;
						recipient.Pager = xmNode.Attributes["pager"].InnerText;
						recipient.Active = Convert.ToBoolean(xmNode.Attributes["active"].InnerText);
						m_aryRecipients.Add(recipient);
						// Every recipient goes into m_aryRecipients, but only active ones are
						// handed to the Email object.
						if (recipient.Active)
						{
							m_Email.AddRecipient(recipient.Address);
						}
						xmNode = xmNode.NextSibling;
					}
				}
			}
		}

		/// <summary>
		/// Returns null when no alias matches.
		/// </summary>
		private EmailRecipient GetEmailRecipient(string strAlias)
		{
			EmailRecipient recipient = null;
			// Linear scan with case-sensitive comparison; the first alias match wins.
			for (int i=0; i<m_aryRecipients.Count; i++)
			{
				recipient = (EmailRecipient)m_aryRecipients[i];
				if (recipient.Alias.Equals(strAlias))
				{
					return recipient;
				}
			}
			return null;
		}

		/// <summary>
		/// Same lookup rule as the recipient search: no match yields null.
		/// </summary>
		private VSFile GetVSFile(string strProject)
		{
			VSFile vsFile = null;
			for (int i=0; i<m_aryVSFiles.Count; i++)
			{
				vsFile = (VSFile)m_aryVSFiles[i];
				if (vsFile.Project.Equals(strProject))
				{
					return vsFile;
				}
			}
			return null;
		}

		private ISFile GetInstallFile(string strDescription)
		{
			ISFile isFile = null;
			// Installer projects are looked up by Description, not Name, the same attribute
			// UpdateInstallProject compares in the XML.
			for (int i=0; i<m_aryISFiles.Count; i++)
			{
				isFile = (ISFile)m_aryISFiles[i];
				if (isFile.Description.Equals(strDescription))
				{
					return isFile;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns true only when the alias is found both in the list and among the XML Recipient
		/// nodes; the list entry changes even if no XML node matches. The Email object's recipients
		/// are not touched, so the change reaches mail only after the next load.
		/// </summary>
		public bool UpdateEmailRecipient(string strAlias, bool bChecked)
		{
			bool found = false;
			EmailRecipient recipient = GetEmailRecipient(strAlias);
			if (recipient != null)
			{
				// Actualizamos arreglo
				if (bChecked)
				{
					recipient.Active = true;
				} 
				else 
				{
					recipient.Active = false;
				}

				// Ahora en XML
				XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Email/Recipients/Recipient");
				while (xmNode != null)
				{
					if (strAlias.Equals(xmNode.Attributes["alias"].InnerText))
					{
						xmNode.Attributes["active"].InnerText = recipient.Active.ToString().ToLower();
						m_bConfigModified = true;
						found = true;
						break;
					}
					xmNode = xmNode.NextSibling;
				}
			}
			return found;
		}

		public bool UpdateVSProject(string strVSProject, bool bChecked) 
		{
			bool found = false;
			VSFile vsFile = GetVSFile(strVSProject);				
			if (vsFile != null)
			{
				// Actualizamos arreglo
				if (bChecked)
				{
					vsFile.Enabled = true;
				} 
				else 
				{
					vsFile.Enabled = false;
				}

				// Ahora en XML
				XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("Components/File");
				while (xmNode != null)
				{
					if (strVSProject.Equals(xmNode.Attributes["project"].InnerText))
					{
						// Every attribute except iFolderSource is rewritten from the in-memory
						// entry, so a source folder filled in from the registry at load is not
						// saved into the XML.
						xmNode.Attributes["project"].InnerText = vsFile.Project;
						xmNode.Attributes["enabled"].InnerText = vsFile.Enabled.ToString().ToLower();
						xmNode.Attributes["name"].InnerText = vsFile.Name;
						xmNode.Attributes["uniqueName"].InnerText = vsFile.UniqueName;
						xmNode.Attributes["buildOrder"].InnerText = vsFile.BuildOrder.ToString();
						xmNode.Attributes["iFolderRemote"].InnerText = vsFile.FolderRemote;
						m_bConfigModified = true;
						found = true;
						break;
					}
					xmNode = xmNode.NextSibling;
				}
			}
			return found;
		}

		public bool UpdateInstallProject(string strISProject, bool bChecked) 
		{
			bool found = false;
			ISFile isFile = GetInstallFile(strISProject);				
			if (isFile != null)
			{
				// Actualizamos arreglo
				if (bChecked)
				{
					isFile.Enabled = true;
				} 
				else 
				{
					isFile.Enabled = false;
				}

				// Ahora en XML
				XmlNode xmNode = m_xmlDoc.DocumentElement.SelectSingleNode("InstallShield/Project");
				while (xmNode != null)
				{
					// Only the Enabled attribute is written back for installer projects.
					if (strISProject.Equals(xmNode.Attributes["Description"].InnerText))
					{
						xmNode.Attributes["Enabled"].InnerText = isFile.Enabled.ToString().ToLower();
						m_bConfigModified = true;
						found = true;
						break;
					}
					xmNode = xmNode.NextSibling;
				}
			}
			return found;
		}

		public VSFile GetVSFile(int nBuildOrder) 
		{
			VSFile vsFile = null;
			int maxCount = m_aryVSFiles.Count;

			// Orders outside 1..Count return null without searching; with 5 files, 0 or 6 gives
			// null.
			if (nBuildOrder > 0 && nBuildOrder <= maxCount)
			{
				for (int i=0; i<maxCount; i++)
				{
					vsFile = (VSFile)m_aryVSFiles[i];
					if (vsFile.BuildOrder == nBuildOrder)
					{
						break;
					}
				}
			}
			return vsFile;
		}


		/// <summary>
		/// Swaps build orders between the file at list position nIndex and the file holding
		/// nBuildOrder. For example, if the file at index 2 has order 3 and another has order 1,
		/// calling with (2, 1) gives the first order 1 and the other order 3. nBuildOrder must lie
		/// within 1..Count, or the lookup returns null.
		/// </summary>
		public void SetVSFileBuildOrder(int nIndex, int nBuildOrder)
		{
			VSFile vsFileA = (VSFile)m_aryVSFiles[nIndex];
			VSFile vsFileB = GetVSFile(nBuildOrder);

			vsFileB.BuildOrder = vsFileA.BuildOrder;
			vsFileA.BuildOrder = nBuildOrder;

			// Passing each file's current Enabled keeps that flag unchanged while UpdateVSProject
			// writes the new buildOrder into the XML and marks the config modified.
			UpdateVSProject(vsFileA.Project, vsFileA.Enabled);
			UpdateVSProject(vsFileB.Project, vsFileB.Enabled);
		}

		/// <summary>
		/// Does nothing unless an XML change is pending; then writes the registry fields first and
		/// the XML document second, and clears the flag.
		/// </summary>
		public void Save()
		{
			if (m_bConfigModified)
			{
				UpdateRegistrySettings();
				m_xmlDoc.Save(m_strConfigPath);
				m_bConfigModified = false;
			}
		}
	}
}
