/*
 * Holds a build item's project, file name and source and remote folders, and splits the name into
 * base and extension at its last dot.
 */
using System;

namespace BuildMaster
{
	public class BuildFile
	{
		protected string m_strProject = "";
		protected string m_strName = "";
		protected string m_strFolderSource = "";
		protected string m_strFolderRemote = "";

		public BuildFile()
		{

		}
		public string Project
		{
			get { return m_strProject; }
			set { m_strProject = value; }
		}
		public string Name
		{
			get { return m_strName; }
			set { m_strName = value; }
		}
		/// <summary>
		/// Includes the dot; a dot only at position 0, or none, gives empty, so "app.exe.config"
		/// yields ".config" and ".config" yields "".
		/// </summary>
		public string Extension
		{
			get 
			{ 
				string extension = "";
				int pos = m_strName.LastIndexOf('.');
				if ( pos > 0 )
				{
					extension = m_strName.Substring(pos);
				}

				return extension;
			}
		}
		/// <summary>
		/// Mirrors Extension: "app.exe.config" gives "app.exe", and a name with no dot after its
		/// first character is returned unchanged.
		/// </summary>
		public string NameNoExtension
		{
			get 
			{ 
				string noExtensionName = m_strName;
				int pos = m_strName.LastIndexOf('.');
				if ( pos > 0 )
				{
					noExtensionName = m_strName.Substring(0, pos);
				}
				return noExtensionName;
			}
		}
		public string FolderSource
		{
			get { return m_strFolderSource; }
			set { m_strFolderSource = value; }
		}
		public string FolderRemote
		{
			get { return m_strFolderRemote; }
			set { m_strFolderRemote = value; }
		}
	}
}
