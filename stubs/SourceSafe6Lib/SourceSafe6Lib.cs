// Stand-in for the SourceSafe automation library (SourceSafe6Lib), which can't be had here.
// It keeps only the members that BuildMaster calls and does their work on a database kept as
// plain folders: the folder that holds srcsafe.ini is the database, its subfolder data/ is "$/",
// a folder under it is a project and a file is a file item. Labels are kept in labels.txt and
// checkout marks under checkedout/, both in the database folder. Failures throw COMException.
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace SourceSafe6Lib
{
	public interface VSSDatabase
	{
		void Open(string SrcSafeIni, string Username, string Password);
		VSSItem get_VSSItem(string Spec, bool Deleted);
	}

	public class VSSDatabaseClass : VSSDatabase
	{
		private string m_strDBFolder = null;

		public void Open(string SrcSafeIni, string Username, string Password)
		{
			if (!File.Exists(SrcSafeIni))
				throw new COMException("SourceSafe database not found: " + SrcSafeIni);
			m_strDBFolder = Path.GetDirectoryName(Path.GetFullPath(SrcSafeIni));
		}

		public VSSItem get_VSSItem(string Spec, bool Deleted)
		{
			if (m_strDBFolder == null)
				throw new COMException("The database is not open: " + Spec);
			string strRelative = Spec.TrimStart('$').Trim('/');
			string strPath = Path.Combine(Path.Combine(m_strDBFolder, "data"), strRelative);
			if (!File.Exists(strPath) && !Directory.Exists(strPath))
				throw new COMException("File or project not found: " + Spec);
			return new VSSItem(m_strDBFolder, "$/" + strRelative, strPath);
		}
	}

	public class VSSItem
	{
		/// <summary>
		/// The recursive bit of the Get flags: subprojects are fetched too.
		/// </summary>
		public const int RecursiveFlag = 0x2000;

		private string m_strDBFolder;
		private string m_strSpec;
		private string m_strPath;

		public VSSItem(string a_strDBFolder, string a_strSpec, string a_strPath)
		{
			m_strDBFolder = a_strDBFolder;
			m_strSpec = a_strSpec;
			m_strPath = a_strPath;
		}

		public string Name
		{
			get { return m_strSpec.Equals("$/") ? m_strSpec : m_strSpec.Substring(m_strSpec.LastIndexOf('/') + 1); }
		}

		private string CheckoutMark
		{
			get { return Path.Combine(Path.Combine(m_strDBFolder, "checkedout"), m_strSpec.Substring(2)); }
		}

		public void Get(ref string Local, int iFlags)
		{
			if (File.Exists(m_strPath))
				CopyFile(m_strPath, Local);
			else
				CopyProject(m_strPath, Local, (iFlags & RecursiveFlag) != 0);
		}

		private static void CopyFile(string a_strFile, string a_strFolder)
		{
			Directory.CreateDirectory(a_strFolder);
			File.Copy(a_strFile, Path.Combine(a_strFolder, Path.GetFileName(a_strFile)), true);
		}

		private static void CopyProject(string a_strProject, string a_strFolder, bool a_bRecursive)
		{
			Directory.CreateDirectory(a_strFolder);
			foreach (string strFile in Directory.GetFiles(a_strProject))
				CopyFile(strFile, a_strFolder);
			if (a_bRecursive)
			{
				foreach (string strDir in Directory.GetDirectories(a_strProject))
					CopyProject(strDir, Path.Combine(a_strFolder, Path.GetFileName(strDir)), true);
			}
		}

		/// <summary>
		/// Local is the working file, or the folder that holds it.
		/// </summary>
		private string LocalFile(string a_strLocal)
		{
			return Directory.Exists(a_strLocal) ? Path.Combine(a_strLocal, Name) : a_strLocal;
		}

		public void Label(string Label, string Comment)
		{
			File.AppendAllText(Path.Combine(m_strDBFolder, "labels.txt"), m_strSpec + "\t" + Label + "\t" + Comment + Environment.NewLine);
		}

		public void Checkout(string Comment, string Local, int iFlags)
		{
			if (File.Exists(CheckoutMark))
				throw new COMException("File " + m_strSpec + " is already checked out");
			File.Copy(m_strPath, LocalFile(Local), true);
			Directory.CreateDirectory(Path.GetDirectoryName(CheckoutMark));
			File.WriteAllText(CheckoutMark, Comment);
		}

		public void Checkin(string Comment, string Local, int iFlags)
		{
			if (!File.Exists(CheckoutMark))
				throw new COMException("File " + m_strSpec + " is not checked out");
			File.Copy(LocalFile(Local), m_strPath, true);
			File.Delete(CheckoutMark);
		}

		public void UndoCheckout(string Local, int iFlags)
		{
			File.Delete(CheckoutMark);
		}

		public ICollection get_Items(bool IncludeDeleted)
		{
			return Directory.GetFileSystemEntries(m_strPath);
		}
	}
}
