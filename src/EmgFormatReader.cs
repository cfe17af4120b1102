/*
 * Converts a binary recording into the writer's output format. It checks a four-byte ASCII tag,
 * then reads a version number that picks the layout: versions 1 and 2 share a fixed header with
 * generated channel names, and version 3 carries per-channel names and scale factors. The writer
 * is driven in the order StartWrite, then one WriteBuffer call per chunk of up to kChunkSize
 * samples, then EndWrite, with progress reported to parent after each chunk.
 */
using System;
using System.Text;
using System.IO;

namespace RenveVo
{
	static public class EmgFormatReader
	{
		static public void Go(FormatConverter parent, string inputfile, FormatWriterBase writer)
		{
            Type t = writer.GetType();

			using (BinaryReader fs = new BinaryReader(File.Open(inputfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
			// A tag mismatch returns before any writer call, so nothing is written.
			if(Encoding.ASCII.GetString(fs.ReadBytes(4)) != "DEMG")
			{
				fs.Close();
				return;
			}

			ushort version = fs.ReadUInt16();
			// A version other than 1, 2 or 3 reaches neither branch, and the file is closed with
			// no output.
			if(version == 1 || version == 2)
			{
				ushort nchan = fs.ReadUInt16();
				UInt32 Fs = fs.ReadUInt32();
				UInt32 nDataSamples = fs.ReadUInt32();
                
                string[] channel_names = new string[nchan];

				for(int ch = 0; ch < nchan; ++ch)
					channel_names[ch] = "Ch" + (ch+1).ToString();
                
                // These three bytes are read for version 1 too, but only the version 2 scaling
                // uses them.
                int numBits = fs.ReadByte();
				int minVolt = fs.ReadByte();
				int maxVolt = fs.ReadByte();

                // CSV writers are started through StartWriteEmgToCsv; all other writers use
                // StartWrite.
                if (t.Equals(typeof(CsvFormatWriter)))
                    writer.StartWriteEmgToCsv(channel_names, (int)Fs, (int)nDataSamples);
                else
                    writer.StartWrite(channel_names, (int)Fs, (int)nDataSamples);

				int nSamplesPosted = 0;
				while(nSamplesPosted < nDataSamples)
				{
					// Example: with 12000 samples and a chunk size of 5000, the chunks end at
					// 5000, 10000 and 12000, so the last chunk holds 2000 samples.
					int nSamplesNextPost = Math.Min(nSamplesPosted+FormatWriterBase.kChunkSize, (int)nDataSamples);

					float[][] data = new float[nchan][];
					for(int ch = 0; ch < nchan; ++ch)
						data[ch] = new float[nSamplesNextPost-nSamplesPosted];
					int offset = 0;
					// Samples are interleaved, one value per channel for each sample, so channels
					// form the inner loop.
					for(; nSamplesPosted < nSamplesNextPost; ++nSamplesPosted)
					{
						for(int ch = 0; ch < nchan; ++ch)
						{
							// Version 2 example: numBits 16, minVolt 0, maxVolt 10 and raw 32768
							// give 32768/65536*10 = 5, minus 5 = 0, then /1000 = 0.
							if(version == 1)
								data[ch][offset] = fs.ReadSingle();	// type::= single
							else if(version == 2)
								data[ch][offset] = (float)(((double)fs.ReadUInt16() / Math.Pow(2, numBits) * (maxVolt-minVolt)) - 5) / 1000.0f;	// type::= uint16
						}
						++offset;
					}
                    
                    // MAT writers take WriteBuffer_CsvToMat; every other writer takes WriteBuffer.
                    if(t.Equals(typeof(MatFormatWriter)))
                        writer.WriteBuffer_CsvToMat(data);
                    else
                         writer.WriteBuffer(data);
					
                    nSamplesPosted = nSamplesNextPost;
				    parent.DoProgress((int)(100.0*nSamplesPosted/nDataSamples));
				}
				writer.EndWrite();
			}

			// .dfs - evrelix format streaming
			else if(version == 3)
			{
				// skip screen resolution info
                fs.BaseStream.Seek(289, SeekOrigin.Current);
				// Past the skipped block come the channel count, the sample count and an unused
				// 32-bit field, then the rate as a double.
				UInt32 numch = fs.ReadUInt32();
				UInt32 samples = fs.ReadUInt32();
                fs.ReadUInt32();

				double rate = fs.ReadDouble();
				// skip rest of parameter info
				fs.BaseStream.Seek(32, SeekOrigin.Current);

				// read freeformtext header section
				UInt32 byteLength;
				byteLength = fs.ReadUInt32();
				// The free-text block is skipped by its length prefix.
				fs.BaseStream.Seek(byteLength, SeekOrigin.Current);	// skip freeFormText block

                string[] ch_names = new string[numch];
                double[] devMax = new double[numch];
                double[] conMax = new double[numch];
                double[] conMin = new double[numch];

				// read columninfo section
				for(int c = 0; c < numch; ++c)
				{
					// skip width of column info
					fs.ReadUInt32();
					// id data
					byteLength = fs.ReadUInt32(); // header length
					string idstr = Encoding.ASCII.GetString(fs.ReadBytes((int)byteLength));
                    
					byteLength = fs.ReadUInt32(); // model length
					string modelstr = Encoding.ASCII.GetString(fs.ReadBytes((int)byteLength));
                    
					// Example: model "A" and id "7" give the channel name "A (7)".
					ch_names[c] = modelstr + " (" + idstr + ")";
					devMax[c] = fs.ReadDouble();
                    fs.ReadDouble(); // skip deviceMin value at index 5
					conMax[c] = fs.ReadDouble();
					conMin[c] = fs.ReadDouble();
                    fs.ReadDouble(); // skip sensorSF at index 8
					fs.ReadDouble(); // skip data_offsetD at index 9
				}

                // The double rate is truncated to an int here.
                writer.StartWrite(ch_names, (int)rate, (int)samples);
                int nSamplesPosted = 0;
				while(nSamplesPosted < samples)
				{
					int nSamplesNextPost = Math.Min(nSamplesPosted + FormatWriterBase.kChunkSize, (int)samples);
					float[][] data = new float[numch][];
					for(int ch = 0; ch < numch; ++ch)
						data[ch] = new float[nSamplesNextPost-nSamplesPosted];
					int offset = 0;
					for(; nSamplesPosted < nSamplesNextPost; ++nSamplesPosted)
					{
						for(int ch = 0; ch < numch; ++ch)
							data[ch][offset] = (float)((((double)fs.ReadInt16() * conMax[ch]) - conMin[ch]) / devMax[ch]);
						++offset;
					}

                    writer.WriteBuffer(data);

                    nSamplesPosted = nSamplesNextPost;
					parent.DoProgress((int)(100.0*nSamplesPosted/samples));
				}
                writer.EndWrite();
			} 
            fs.Close();
			}
		}
	}
}
