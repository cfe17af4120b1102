/*
 * Appends timestamped lines to MyLogFile.txt in the user's application-data folder, printing that
 * path to the console on every call.
 */
using System;
using System.IO;

namespace RenveVo
{
	public class LogFile
	{
		static readonly string LOG_FILENAME = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MyLogFile.txt");
		public static void LogMsg(string msg)
		{

			msg = string.Format("{0:G}: {1}{2}", System.DateTime.Now, msg, System.Environment.NewLine);
			Console.WriteLine("log file path is" + LOG_FILENAME);
			File.AppendAllText(LOG_FILENAME, msg);
		}
	}
}
