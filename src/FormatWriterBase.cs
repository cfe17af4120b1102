/*
 * Sets out the writer contract that readers drive: an output path plus virtual start, write and
 * end hooks whose base bodies do nothing. Each format's writer overrides the hooks it supports, so
 * a reader calling a hook its writer does not override gets no output and no error. Some start
 * overloads take an HPF or jsonlite source object instead of channel names and sample rates.
 */
using EW4COM;
using DF.HPFInterface;


namespace RenveVo
{
	public class FormatWriterBase
	{
		/// <summary>
		/// Set once by the constructor from the path that FormatConverter derives; public so
		/// subclasses and other code can read it.
		/// </summary>
		public string mFilePath;
		public const int kChunkSize = 5000;

		public FormatWriterBase(string filePath)
		{
			mFilePath = filePath;
		}

		public virtual void StartWrite(string[] channels, float Fs, int totalSamples)
		{
		}
        public virtual void StartWriteEmgToCsv(string[] channels, float Fs, int totalSamples)
        {
        }
        public virtual void StartWriteAllSampleRates(string[] channels, float[] Fs, int totalSamples)
        {
        }
        public virtual void StartWriteAllSampleRates_Header(HPFAccess hpf, int totalSamples)
        {
        }
        public virtual void StartWriteAllSampleRates_Units_Gains(int totalSamples, HPFAccess hpf)
        {
        }
        public virtual void StartWriteMatlab(string[] channels, HPFAccess hpf, int totalSamples)
        {
        }
        public virtual void StartWrite_CsvToMatlab(string[] channels, float [] Fs, int totalSamples)
        {
        }
		public virtual void StartWrite(HPFFileManager hpfFileManager)
		{
		}
        public virtual void StartWriteUpSample(HPFFileManager inputHpfManager)
        {
        }
        public virtual void StartWrite(HPFFileManager inputHpfManager1, HPFFileManager inputHpfManager2)
        {
        }
        public virtual void StartWriteJsonLite(JsonLiteReader jlr)
        {
        }
		public virtual void WriteBuffer(float[][] data)
		{
		}
        public virtual void WriteBufferJsonLite(float[][] data,int size)
        {
        }
        public virtual void WriteBufferMerge(float[][] data)
        {
        }
        public virtual void WriteBufferAllSampleRates(float[][] data)
        {
        }
        public virtual void WriteBufferAllSampleRates(float[][] data,int index)
        {
        }
        public virtual void WriteBufferAllSampleRates_Header(float[][] data)
        {
        }
        public virtual void WriteBufferAllSampleRates_Header(float[][] data,int index)
        {
        }
        public virtual void WriteBuffer_CsvToMat(float[][] data)
        {
        }
        /// <summary>
        /// The Locale variants take cell values as strings instead of floats.
        /// </summary>
        public virtual void WriteBufferLocale(string[][] data)
        {
        }
        public virtual void WriteBuffer_CsvToMatLocale(string[][] data)
        {
        }
        public virtual void EndWrite()
		{
		}
	}
}
