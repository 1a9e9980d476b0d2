// Stand-in for the SourceSafe command-line client (SS.EXE), for what BuildMaster's
// GetLatestWithSSExe asks of it: "Get <spec> ... [-R]". It works through the SourceSafe6Lib
// stand-in on the database in the folder named by SSDIR (the folder of srcsafe.ini) and puts the
// files in the current folder; -R takes the subprojects too.
using System;
using System.IO;
using System.Runtime.InteropServices;
using SourceSafe6Lib;

class SS
{
	static int Main(string[] args)
	{
		if (args.Length == 0 || !args[0].Equals("Get", StringComparison.OrdinalIgnoreCase))
		{
			Console.WriteLine("SS: unknown command " + string.Join(" ", args));
			return 1;
		}
		int nFlags = 0;
		foreach (string strArg in args)
		{
			if (strArg.Equals("-R", StringComparison.OrdinalIgnoreCase))
				nFlags = VSSItem.RecursiveFlag;
		}
		try
		{
			VSSDatabase vssDB = new VSSDatabaseClass();
			vssDB.Open(Path.Combine("" + Environment.GetEnvironmentVariable("SSDIR"), "srcsafe.ini"), "", "");
			string strLocal = Directory.GetCurrentDirectory();
			for (int i = 1; i < args.Length; i++)
			{
				if (!args[i].StartsWith("-"))
					vssDB.get_VSSItem(args[i], false).Get(ref strLocal, nFlags);
			}
		}
		catch (COMException e)
		{
			Console.WriteLine("SS: " + e.Message);
			return 1;
		}
		return 0;
	}
}
