/*
 * Batch-converts recorded data files to a chosen output format, and also offers four single-shot
 * conversions: merging two HPF files, CSV to HPF, HPF to C3D, and jsonlite to HPF. The batch
 * Convert gathers input paths from one file or a directory tree, builds a writer for the output
 * format, and hands each file to the reader that matches its extension, passing this object along
 * so the reader can report progress. Status, progress and completion go out through three optional
 * callbacks, which are routed through the invoker control when one is set. The header and
 * up-sample flags are shared settings that the reader calls receive. The single-shot overloads log
 * to LogFile, report Completed and Done, and then end the process.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using EW4COM;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using DF.HPFInterface;

namespace RenveVo
{
	public class FormatConverter
	{
		public delegate void StatusMessageCallback(string message);
		public delegate void ProgressMessageCallback(int progress);
		public delegate void DoneMessageCallback();

		private string mInputFile;
		private OutputFormat mOutputFormat;
		private bool mRecurse;
		/// <summary>
		/// Passed to the HPF reader calls in the batch, merge and C3D conversions; the other
		/// readers never receive it.
		/// </summary>
		private bool mHeader;
		/// <summary>
		/// May be null, in which case callbacks run on the converting thread; MAT output also casts
		/// it to Form1 to read matPath.
		/// </summary>
		private Control mInvoker;
		/// <summary>
		/// The constructor does not set this, so it stays false until SetUpSampleFlag runs; only
		/// the HPF-to-C3D overload reads it.
		/// </summary>
		private bool mUpSample;

		/// <summary>
		/// Each Do* method reads these at call time, so a null listener silently drops that kind of
		/// report.
		/// </summary>
		public StatusMessageCallback Status = null;
		public ProgressMessageCallback Progress = null;
		public DoneMessageCallback Done = null;

		public FormatConverter(string inputFile, OutputFormat outputFormat, bool recurse, bool header, Control invoker)
		{
			mInputFile = inputFile;
			mOutputFormat = outputFormat;
			mRecurse = recurse;
			mHeader = header;
			mInvoker = invoker;
		}

		/// <summary>
		/// Control.Invoke runs the delegate on the control's thread and blocks until it returns, so
		/// a worker thread waits here while the UI shows each message.
		/// </summary>
		private void DoStatus(string message)
		{
			if (Status == null)
			{
				return;
			}
			if (mInvoker != null)
			{
				mInvoker.Invoke(Status, message);
			}
			else
			{
				Status(message);
			}
		}
        /// <summary>
        /// Public so readers handed this converter can report progress; it routes callbacks the
        /// same way DoStatus does.
        /// </summary>
        public void DoProgress(int progress)
        {

            if (Progress == null)
            {
                return;
            }
            if (mInvoker != null)
            {
                mInvoker.Invoke(Progress, progress);
            }
            else
            {
                Progress(progress);
            }
        }

		/// <summary>
		/// Each Convert overload calls this after its Completed status; the batch overload also
		/// calls it from its error handler, so listeners hear of the end either way.
		/// </summary>
		private void DoDone()
		{
			if (Done == null)
			{
				return;
			}
			if (mInvoker != null)
			{
				mInvoker.Invoke(Done);
			}
			else
			{
				Done();
			}
		}

		public bool UpSample {
			get { return mUpSample; }
		}

		/// <summary>
		/// Must be called before Convert(string, string) for the flag to reach ConvertC3D.
		/// </summary>
		public void SetUpSampleFlag(bool up)
		{
			mUpSample = up;
		}

		/// <summary>
		/// Per-file problems report a status and move on to the next file, but an exception thrown
		/// by a reader or writer stops the rest of the batch, reports the error and still signals
		/// Done.
		/// </summary>
		public void Convert()
		{
			List<string> fileList = new List<string>();

			DoStatus("Locating files...");
			try
			{
				// If the path does not exist, reading Attributes throws, the error is reported,
				// and the empty list turns the loop below into a no-op that ends with Completed.
				DirectoryInfo inputDir = new DirectoryInfo(mInputFile);
				if ((inputDir.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
				{
					AddDirectory(inputDir, fileList, mRecurse);
				}
				else
				{
					fileList.Add(mInputFile);
				}
			}
			catch (Exception exception)
			{
				DoStatus("Error: " + exception.Message);
			}
			try
			{
				foreach (string inputFile in fileList)
				{
					DoStatus("Processing " + inputFile);
					// Files listed from a directory are checked again here; a missing one is
					// reported and skipped.
					if (!File.Exists(inputFile))
					{
						DoStatus("File " + inputFile + " does not exist.");
						continue;
					}
					FormatWriterBase outputFile = null;
					switch (mOutputFormat)
					{
						case OutputFormat.CSV:
							// Dropping the last four characters assumes a dot and a three-letter
							// extension, so data\run.hpf becomes data\run.csv, written beside its
							// input.
							outputFile = new CsvFormatWriter(inputFile.Substring(0, inputFile.Length - 4) + ".csv");
							break;
						case OutputFormat.HPF:
							outputFile = new HpfFormatWriter(inputFile.Substring(0, inputFile.Length - 4) + ".hpf");
							break;
						case OutputFormat.MAT:
							// With a null invoker, or one that is not a Form1, this line throws,
							// and the outer catch ends the whole batch.
							outputFile = new MatFormatWriter(inputFile.Substring(0, inputFile.Length - 4) + ".mat", ((Form1)mInvoker).matPath);
							break;
						case OutputFormat.XLS:
							outputFile = new XlsFormatWriter(inputFile.Substring(0, inputFile.Length - 4) + ".xls");
							break;
                        case OutputFormat.XLSX:
                            outputFile = new XlsxFormatWriter(inputFile.Substring(0, inputFile.Length - 4) + ".xlsx");
                            break;
                        case OutputFormat.C3D:
                            outputFile = new C3DFormatWriter(inputFile.Substring(0, inputFile.Length - 4) + ".c3d");
                            break;
					}
					FileInfo inputFileInfo = new FileInfo(inputFile);
					// A mismatch skips this file only; the rest of the batch goes on.
					if (!FileFormatCheck(inputFileInfo, mOutputFormat))
					{
						DoStatus("Error: Inapproriate Input or Ouput File Format");
						continue;
					} 
					else if (inputFileInfo.Extension.Equals(".hpf", StringComparison.CurrentCultureIgnoreCase))
					{
						// Only HPF input receives the header flag.
						HpfFormatReader.Go(this, inputFile, outputFile, mHeader);
					}
					else if (inputFileInfo.Extension.Equals(".emg", StringComparison.CurrentCultureIgnoreCase))
					{
						EmgFormatReader.Go(this, inputFile, outputFile);
					}
					else if (inputFileInfo.Extension.Equals(".csv", StringComparison.CurrentCultureIgnoreCase))
					{
						CsvFormatReader.Go(this, inputFile, outputFile);
					}
                    else if (inputFileInfo.Extension.Equals(".raw", StringComparison.CurrentCultureIgnoreCase))
                    {
                        RawFormatReader.Go(this, inputFile, outputFile);
                    }
					else
					{
						// Extensions other than .hpf, .emg, .csv and .raw are reported and
						// skipped, with no Success message.
						DoStatus("File " + inputFile + " is not a known input format.");
						continue;
					}
					DoStatus("Success");
				}
				DoStatus("Completed.");
				DoDone();
			}
			catch (Exception exception)
			{
				Console.WriteLine("exception message is {0}",exception.Message);
				DoStatus("Error: " + exception.Message);
				DoDone();
			}
		}
        /// <summary>
        /// Returns false when the pair should not be converted. C3D output accepts only .hpf input,
        /// and HPF, CSV, XLS and MAT outputs refuse input that already has their own extension. For
        /// example, run.emg to C3D gives false, run.hpf to HPF gives false, and run.emg to CSV
        /// gives true.
        /// </summary>
        private bool FileFormatCheck(FileInfo inputFileInfo, OutputFormat outputFileFormat)
        {

            if (outputFileFormat.Equals(OutputFormat.C3D) & !(inputFileInfo.Extension.Equals(".hpf", StringComparison.CurrentCultureIgnoreCase)))
            {
                Console.WriteLine("File Not match, C3D take HPF file only as Input");
                return false;
            }
            else if (outputFileFormat.Equals(OutputFormat.C3D) & (inputFileInfo.Extension.Equals(".c3d", StringComparison.CurrentCultureIgnoreCase)))
            {
                Console.WriteLine("Input/Ouput File Format are Same, Skip");
                return false;
            }
            else if (outputFileFormat.Equals(OutputFormat.HPF) & (inputFileInfo.Extension.Equals(".hpf", StringComparison.CurrentCultureIgnoreCase)))
            {
                Console.WriteLine("Input/Ouput File Format are Same, Skip");
                return false;
            }
            else if (outputFileFormat.Equals(OutputFormat.CSV) & (inputFileInfo.Extension.Equals(".csv", StringComparison.CurrentCultureIgnoreCase)))
            {
                Console.WriteLine("Input/Ouput File Format are Same, Skip");
                return false;
            }
            else if (outputFileFormat.Equals(OutputFormat.XLS) & (inputFileInfo.Extension.Equals(".xls", StringComparison.CurrentCultureIgnoreCase)))
            {
                Console.WriteLine("Input/Ouput File Format are Same, Skip");
                return false;
            }
            else if (outputFileFormat.Equals(OutputFormat.MAT) & (inputFileInfo.Extension.Equals(".mat", StringComparison.CurrentCultureIgnoreCase)))
            {
                Console.WriteLine("Input/Ouput File Format are Same, Skip");
                return false;
            }
            else if (outputFileFormat.Equals(OutputFormat.C3D) & (inputFileInfo.Extension.Equals(".c3d", StringComparison.CurrentCultureIgnoreCase)))
            {
                Console.WriteLine("Input/Ouput File Format are Same, Skip");
                return false;
            }

            Console.WriteLine("File Match");
            return true;
        }       //End of method


        /// <summary>
        /// Merges two HPF files into a new HPF file. All three paths must end in .hpf and both
        /// inputs must exist; a failure is only logged and reported as Completed. An existing
        /// output is never overwritten: out.hpf becomes out_NewMerged.hpf, and then
        /// out_NewMerged_NewMerged.hpf if that name is also taken.
        /// </summary>
        public void Convert(string inputFile1, string inputFile2, string outputFile)
        {
            DoStatus("Locating files...");
            FileInfo inputFileInfo1 = new FileInfo(inputFile1);
            FileInfo inputFileInfo2 = new FileInfo(inputFile2);
            FileInfo outputFileInfo = new FileInfo(outputFile);
            LogFile.LogMsg("Merge: " + inputFile1 + " & " + inputFile2 + " to " + outputFile);
            //check the volid input and output file extension
            if (!((inputFileInfo1.Extension.Equals(".hpf", StringComparison.CurrentCultureIgnoreCase)) &&
                (inputFileInfo2.Extension.Equals(".hpf", StringComparison.CurrentCultureIgnoreCase)) && (outputFileInfo.Extension.Equals(".hpf", StringComparison.CurrentCultureIgnoreCase)) ))
            {
                Console.WriteLine("Input Must be HPF file");
                LogFile.LogMsg("Failure: Must be HPF file");
            }
            else if (!File.Exists(inputFile1))
            {
                LogFile.LogMsg("Failure: " + inputFile1 + " does not exist.");
            }
            else if (!File.Exists(inputFile2))
            {
                LogFile.LogMsg("Failure: " + inputFile2 + " does not exist.");
            }
            else
            {
                DoStatus("Processing " + inputFile1 + inputFile2);
            
                //rename the output file if the file already exsit
                while (File.Exists(outputFile))
                {
                    outputFile = outputFile.Substring(0, outputFile.Length - 4) + "_NewMerged.hpf";
                }
                FormatWriterBase outputFileHPF = new HpfFormatWriter(outputFile);
                //call here to join two input HPF files to output new HPF    
                HpfFormatReader.Go(this, inputFile1, inputFile2, outputFileHPF,mHeader);    
                LogFile.LogMsg("Succeed: OutputFile is " + outputFile);
            }
            DoStatus("Completed.");
            DoDone();

            // Ends the process whatever the outcome; without a message loop the exit code is 1
            // even after a successful merge.
            if (Application.MessageLoop) {
                // WinForms app
                Application.Exit();
            }
            else {
                // Console app
                System.Environment.Exit(1);
            }

        }
        /// <summary>
        /// Converts one CSV file to HPF and passes frequency straight to the CSV reader. The input
        /// must end in .csv, the output in .hpf, and the input must exist.
        /// </summary>
        public void Convert(float frequency, string inputFile2, string outputFile)
        {
            DoStatus("Locating files...");
            FileInfo inputFileInfo2 = new FileInfo(inputFile2);
            FileInfo outputFileInfo = new FileInfo(outputFile);
            LogFile.LogMsg("CSV to HPF: " + inputFile2 + " to " + outputFile);
            //check the volid input and output file extension
            if (!((inputFileInfo2.Extension.Equals(".csv", StringComparison.CurrentCultureIgnoreCase)) &&(outputFileInfo.Extension.Equals(".hpf", StringComparison.CurrentCultureIgnoreCase))))
            {
                Console.WriteLine("Input Must be CSV file");
                LogFile.LogMsg("Failure: Must be HPF file");
            }
            else if (!File.Exists(inputFile2))
            {
                LogFile.LogMsg("Failure: " + inputFile2 + " does not exist.");
            }
            else
            {
                DoStatus("Processing " + inputFile2);

                //rename the output file if the file already exsit
                int i = 1;
                // Suffixes pile up rather than replace one another: out.hpf becomes out(1).hpf,
                // and then out(1)(2).hpf if that name also exists.
                while (File.Exists(outputFile))
                {
                    outputFile = outputFile.Substring(0, outputFile.Length - 4) + "(" + i + ")" + ".hpf";
                    i++;
                }
                FormatWriterBase outputFileHPF = new HpfFormatWriter(outputFile);
                CsvFormatReader.GoByCommandLine(this, inputFile2, outputFileHPF, frequency);
                
                LogFile.LogMsg("Succeed: OutputFile is " + outputFile);
            }
            DoStatus("Completed.");
            DoDone();

            // Process shutdown works as in the merge overload.
            if (Application.MessageLoop)
            {
                // WinForms app
                Application.Exit();
            }
            else
            {
                // Console app
                System.Environment.Exit(1);
            }

        }

        /// <summary>
        /// Converts HPF to C3D, passing both the header and the up-sample flags, so SetUpSampleFlag
        /// has to run first. An existing output gains _NewC3D, so run.c3d becomes run_NewC3D.c3d.
        /// </summary>
        public void Convert(string inputFile1, string outputFile)
        {
            DoStatus("Locating files...");
            FileInfo inputFileInfo1 = new FileInfo(inputFile1);
            FileInfo outputFileInfo = new FileInfo(outputFile);
            LogFile.LogMsg("C3D: " + inputFile1 + " to " + outputFile);
            //check the volid input and output file extension
            if (!((inputFileInfo1.Extension.Equals(".hpf", StringComparison.CurrentCultureIgnoreCase)) &&
                (outputFileInfo.Extension.Equals(".c3d", StringComparison.CurrentCultureIgnoreCase))))
            {
                Console.WriteLine("Input Must be HPF file, Ouput must C3D");
                LogFile.LogMsg("Failure: Must be HPF file, Ouput must C3D");
            }
            else if (!File.Exists(inputFile1))
            {
                LogFile.LogMsg("Failure: " + inputFile1 + " does not exist.");
            }
            else
            {
                DoStatus("Processing " + inputFile1);
                //rename the output file if the file already exsit
                while (File.Exists(outputFile))
                {
                    outputFile = outputFile.Substring(0, outputFile.Length - 4) + "_NewC3D.c3d";
                }
                FormatWriterBase outputFileC3D = new C3DFormatWriter(outputFile);
                HpfFormatReader.ConvertC3D(this, inputFile1, outputFileC3D, mHeader, mUpSample);
                LogFile.LogMsg("Succeed: OutputFile is " + outputFile);
            }
            DoStatus("Completed.");
            DoDone();

            if (Application.MessageLoop)
            {
                // WinForms app
                Application.Exit();
            }
            else
            {
                // Console app
                System.Environment.Exit(1);
            }


        }
        /// <summary>
        /// Only the .jsonlite input and .hpf output extensions are checked. In the rename loop,
        /// Length - 4 strips the output's .hpf, so out.hpf becomes out_NewHPF.hpf.
        /// </summary>
        public void ConvertJsonLiteToHpf(string inputFile1, string outputFile)
        {
            DoStatus("Locating files...");
            FileInfo inputFileInfo1 = new FileInfo(inputFile1);
            FileInfo outputFileInfo = new FileInfo(outputFile);
            LogFile.LogMsg("C3D: " + inputFile1 + " to " + outputFile);
            //check the volid input and output file extension
            if (!((inputFileInfo1.Extension.Equals(".jsonlite", StringComparison.CurrentCultureIgnoreCase)) &&
                (outputFileInfo.Extension.Equals(".hpf", StringComparison.CurrentCultureIgnoreCase))))
            {
                Console.WriteLine("Input Must be jsonlite file, Ouput must hpf");
                LogFile.LogMsg("Failure: Input Must be jsonlite file, Ouput must hpf");
            }
            else if (!File.Exists(inputFile1))
            {
                LogFile.LogMsg("Failure: " + inputFile1 + " does not exist.");
            }
            else
            {
                DoStatus("Processing " + inputFile1);
                //rename the output file if the file already exsit
                while (File.Exists(outputFile))
                {
                    outputFile = outputFile.Substring(0, outputFile.Length - 4) + "_NewHPF.hpf";
                }
                FormatWriterBase outputFileHpf = new HpfFormatWriter(outputFile);
                JsonLiteFormatReader.Go(this, inputFile1, outputFileHpf);
            }
            DoStatus("Completed.");
            DoDone();

            // Process shutdown works as in the other single-shot overloads.
            if (Application.MessageLoop)
            {
                // WinForms app
                Application.Exit();
            }
            else
            {
                // Console app
                System.Environment.Exit(1);
            }


        }
        /// <summary>
        /// Adds the files of root before descending depth-first into subfolders when recurse is
        /// set, with no extension filter, so Convert reports unsupported files later. If GetFiles
        /// or GetDirectories throws, the exception reaches Convert's locating catch, and the files
        /// gathered so far are still processed.
        /// </summary>
        private void AddDirectory(DirectoryInfo root, List<string> fileList, bool recurse)
        {
            foreach (FileInfo file in root.GetFiles())
            {
                fileList.Add(file.FullName);
            }
            if (recurse)
            {
                foreach (DirectoryInfo dir in root.GetDirectories())
                {
                    AddDirectory(dir, fileList, recurse);
                }
            }
        }
    }
}
