// Stand-in for the image-rebase tool (Rebase.exe) that BuildMaster's custom steps run. It rebases
// nothing: it takes "-b <address> <file> <file>...", checks that each file is there and prints it
// with the base address given.
using System;
using System.IO;

class Rebase
{
	static int Main(string[] args)
	{
		string strBase = "";
		int nFirst = 0;
		if (args.Length > 1 && args[0] == "-b")
		{
			strBase = args[1];
			nFirst = 2;
		}
		for (int i = nFirst; i < args.Length; i++)
		{
			if (!File.Exists(args[i]))
			{
				Console.WriteLine("Rebase: cannot find " + args[i]);
				return 1;
			}
		}
		for (int i = nFirst; i < args.Length; i++)
			Console.WriteLine("Rebased " + args[i] + " to " + strBase);
		return 0;
	}
}
