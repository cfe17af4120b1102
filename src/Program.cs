/*
 * Starts the window when there are no arguments; otherwise it matches the first argument and the
 * argument count to one command-line conversion and prints the usage text when nothing matches.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace RenveVo
{
	static class Program
	{
		/// <summary>
		/// With no arguments opens the main window; otherwise runs one command-line conversion,
		/// which ends the process itself.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			if (args.Length == 0)
			{
				Application.EnableVisualStyles();
				Application.Run(new Form1());
				return;
			}
			// One converter serves every command-line mode; each Convert overload takes its paths
			// as arguments, so no input path or window is given.
			FormatConverter converter = new FormatConverter(null, OutputFormat.HPF, false, false, null);
			if (args[0] == "-merge" && args.Length == 4)
				converter.Convert(args[1], args[2], args[3]);
			else if (args[0] == "-csv" && args.Length == 4)
				converter.Convert(float.Parse(args[1], CultureInfo.InvariantCulture), args[2], args[3]);
			else if (args[0] == "-c3d" && (args.Length == 3 || (args.Length == 4 && args[3] == "-upsample")))
			{
				converter.SetUpSampleFlag(args.Length == 4);
				converter.Convert(args[1], args[2]);
			}
			else if (args[0] == "-jsonlite" && args.Length == 3)
				converter.ConvertJsonLiteToHpf(args[1], args[2]);
			else
				Console.WriteLine("Usage: RenveVo.exe (no arguments opens the window)\n" +
					"  -merge in1.hpf in2.hpf out.hpf\n" +
					"  -csv RATE in.csv out.hpf\n" +
					"  -c3d in.hpf out.c3d [-upsample]\n" +
					"  -jsonlite in.jsonlite out.hpf");
		}
	}
}
