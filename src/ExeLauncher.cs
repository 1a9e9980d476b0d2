/*
 * Starts an external program, blocks until it exits and returns its exit code.
 */
using System.Diagnostics;

namespace BuildMaster
{
	public class ExeLauncher
	{
		public ExeLauncher()
		{
		}

		public static int Launch(string strEXEPath, string strArguments)
		{
			using (Process proc = Process.Start(strEXEPath, strArguments))
			{
				proc.WaitForExit();
				return proc.ExitCode;
			}
		}
	}
}
