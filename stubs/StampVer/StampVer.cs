// Stand-in for the version-stamp tool (StampVer.exe) that BuildMaster's custom steps run. It
// stamps nothing: it takes -f"<version>" <file>, checks that the file is there and prints it with
// the version.
using System;
using System.IO;

class StampVer
{
	static int Main(string[] args)
	{
		string strVersion = "";
		string strFile = "";
		foreach (string strArg in args)
		{
			if (strArg.StartsWith("-f"))
				strVersion = strArg.Substring(2).Trim('"');
			else
				strFile = strArg;
		}
		if (!File.Exists(strFile))
		{
			Console.WriteLine("StampVer: cannot find " + strFile);
			return 1;
		}
		Console.WriteLine("Stamped " + strFile + " with version " + strVersion);
		return 0;
	}
}
