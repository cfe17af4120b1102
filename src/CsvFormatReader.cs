using System;
using System.IO;
using System.Windows.Forms;
using Utilities;
namespace RenveVo
{
    /// <summary>
    /// Reads delimited text recordings and streams them to a format writer in windows of 5000
    /// samples. Delimiter and naming choices come from the static flags on PromptSamplingRate,
    /// checked in the order comma, semicolon, tab, space, with comma as the fallback.
    /// </summary>
    static public class CsvFormatReader
    {
        /// <summary>
        /// Interactive path: asks for the sampling rate unless one was already saved. CSV output is
        /// skipped entirely, so nothing is written when the writer is a CsvFormatWriter.
        /// </summary>
        static public void Go(FormatConverter parent, string inputfile, FormatWriterBase writer)
        {
            Type t = writer.GetType();

            if (!t.Equals(typeof(CsvFormatWriter))) // as long as the output is not being csv, then we need to prompt sampling rate
            {
                using (StreamReader fs = new StreamReader(File.Open(inputfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {

                int Fs;

                // if command line did not save sampling Rate, prompt
                if (!PromptSamplingRate.SavedFs.HasValue)
                {
                    PromptSamplingRate prompt = new PromptSamplingRate();
                    prompt.FileName = inputfile;
                    DialogResult dr = prompt.ShowDialog();

                    if (dr == DialogResult.OK)
                    {
                        Console.WriteLine("OK Clicked");
                    }
                    else if (dr == DialogResult.Cancel)
                    {
                        Console.WriteLine("Cancel Clicked");
                        fs.Close();
                        throw new Exception("Convert Process has been cancelled");
                    }
                    else
                    {
                        fs.Close();
                        return;
                    }
                    // Fs is taken from the dialog only after OK; Cancel throws so the caller can
                    // abort the whole conversion, and any other result returns quietly with
                    // nothing written.
                    Fs = Convert.ToInt32(prompt.Fs);
                }
                else
                    Fs = Convert.ToInt32(PromptSamplingRate.SavedFs);

                int nDataSamples = 0;
                string line = null;

                int nchan = 0;
                int data_offset = 0;

                bool channelavailable = false;

                // Scans for the first line whose first field parses as a number. Every line before
                // it counts toward data_offset, so for two header lines followed by data,
                // data_offset ends at 2 before the adjustment below.
                while ((line = fs.ReadLine()) != null)
                {
                    Console.WriteLine("Reading Line {0}", data_offset);

                    string[] buf;
                    if (PromptSamplingRate.Comma == true)
                        buf = line.Split(',');
                    else if (PromptSamplingRate.Semicolon == true)
                        buf = line.Split(';');
                    else if (PromptSamplingRate.Tab == true)
                        buf = line.Split('\t');
                    else if (PromptSamplingRate.Space == true)
                        buf = line.Split((char[])null);
                    else
                        buf = line.Split(',');
                    float fbuf;
                    if (buf.Length == 0 || !(float.TryParse(buf[0], out fbuf)))
                    {
                        data_offset++;
                        continue;
                    }
                    else
                    {
                        // A trailing delimiter leaves an empty last field, so it is not counted as
                        // a channel: "1,2,3," splits into four fields but gives nchan = 3.
                        if (string.IsNullOrWhiteSpace(buf[buf.Length - 1])) // last index in a header row might be empty, we need to adjust for this
                        {
                            Console.WriteLine("last index is NULL OR WhiteSpace, not valid ");
                            nchan = buf.Length - 1;
                        }
                        else
                            nchan = buf.Length;
                        Console.WriteLine("Found Data Now, offset is {0}", data_offset);
                        Console.WriteLine("data length is {0}", nchan);
                        // Steps back one line so that data_offset points at the header row just
                        // above the first numeric row; with two leading lines it becomes 1, and
                        // the single skipped line is the one before the header.
                        data_offset = data_offset - 1;

                        // The first numeric row is counted here, and the loop below counts every
                        // remaining line, so blank trailing lines also count as samples.
                        nDataSamples++;
                        break;
                    }
                }
                while ((line = fs.ReadLine()) != null)
                    ++nDataSamples;
                Console.WriteLine("data samples is {0}", nDataSamples);
                // A file with no numeric row at all stops here, before any header or writer call.
                if(nDataSamples == 0)
                {
                    throw new Exception("Error,No Data Found in CSV File");
                }

                //seek back to pos 0 ...
                fs.BaseStream.Seek(0, SeekOrigin.Begin);
                // The reader buffers ahead, so after any seek the buffer must be discarded or
                // ReadLine would return stale text.
                fs.DiscardBufferedData();

                //skip until data starts
                for (int i = 0; i < data_offset; ++i)
                    fs.ReadLine();

                //parse header and post data
                string headers = fs.ReadLine();
                Console.WriteLine("header is {0}", headers);
                // This consumes the first data row. With the space delimiter the header is then
                // read again from the line after it, so in that mode hbuf comes from the second
                // data row, or stays on the header row when no line follows; it is only used for
                // the empty first-field check, because space mode always uses generated names.
                line = fs.ReadLine();
                Console.WriteLine("data is {0}", line);

                string[] hbuf;
                if (PromptSamplingRate.Comma == true)
                    hbuf = headers.Split(',');
                else if (PromptSamplingRate.Semicolon == true)
                    hbuf = headers.Split(';');
                else if (PromptSamplingRate.Tab == true)
                    hbuf = headers.Split('\t');
                else if (PromptSamplingRate.Space == true)
                {
                    headers = fs.ReadLine() ?? headers;
                    hbuf = headers.Split((char[])null);
                }

                else
                    hbuf = headers.Split(',');


                Console.WriteLine("last index content in header is |{0}|", hbuf[hbuf.Length - 1]);
                //we don't know if the header has the extra column
                if (hbuf.Length == 0)
                {
                    throw new Exception("Error, No Column Available in CSV file");
                }
                // An empty first header field means the row began with a delimiter, so the header
                // cannot be lined up with the columns and generated names are used instead, as they
                // are when the file has no header row (data_offset is -1).
                if (data_offset < 0 || string.IsNullOrWhiteSpace(hbuf[0]))  // if first index has only a space because file stars with delimiter, then we take out the space that is the first column
                {
                    channelavailable = false;
                }
                else
                {
                    channelavailable = true;
                }

                //write header info
                string[] channel_names = new string[nchan];

                // Rewinds to the start of the file before skipping to the header row again.
                fs.BaseStream.Seek(0, SeekOrigin.Begin);
                fs.DiscardBufferedData();

                //skip until data starts
                for (int i = 0; i < data_offset; ++i)
                    fs.ReadLine();


                if (PromptSamplingRate.Space == true)
                {
                    for (int i = 0; i < nchan; ++i)
                        channel_names[i] = "Ch" + (i + 1);
                }
                else if (PromptSamplingRate.HeaderAsChannelNames == true)
                {
                    if (channelavailable == true)
                    {
                        for (int ch = 0; ch < nchan; ++ch)
                            channel_names[ch] = hbuf[ch];
                    }
                    else
                    {
                        for (int i = 0; i < nchan; ++i)
                            channel_names[i] = "Ch" + (i + 1);
                    }

                }
                else
                {
                    for (int i = 0; i < nchan; ++i)
                        channel_names[i] = "Ch" + (i + 1);
                }

                // The sample count is passed before any data, so writers can size their output
                // from nDataSamples; this count must match the number of rows read below.
                writer.StartWrite(channel_names, Fs, nDataSamples);

                //read and write in windows of 5000 samples
                int nSamplesPosted = 0;
                fs.BaseStream.Seek(0, SeekOrigin.Begin);
                fs.DiscardBufferedData();

                //skip until data starts
                for (int i = 0; i < data_offset; ++i)
                    fs.ReadLine();
                // Skips the header row, if any, so that the next ReadLine returns the first data sample.
                if (data_offset >= 0)
                    fs.ReadLine();

                while (nSamplesPosted < nDataSamples)
                {
                    // Window end, capped at the total: 12000 samples are posted as 5000, 5000 and
                    // 2000.
                    int	nSamplesNextPost = Math.Min(nSamplesPosted + FormatWriterBase.kChunkSize, nDataSamples);

                    float[][] data = new float[nchan][];
                    string[][] temp_data = new string[nchan][];	// used to include EngineeringParse format
                    for (int c = 0; c < nchan; c++)
                    {
                        data[c] = new float[nSamplesNextPost - nSamplesPosted];
                        temp_data[c] = new string[nSamplesNextPost - nSamplesPosted];
                    }
                    // offset indexes into the current window, while nSamplesPosted counts across
                    // the whole file.
                    int offset = 0;
                    for (; nSamplesPosted < nSamplesNextPost; ++nSamplesPosted)
                    {
                        //parse
                        string row = fs.ReadLine();
                        string[] splitline;
                        if (PromptSamplingRate.Comma == true)
                            splitline = row.Split(',');
                        else if (PromptSamplingRate.Semicolon == true)
                            splitline = row.Split(';');
                        else if (PromptSamplingRate.Tab == true)
                            splitline = row.Split('\t');
                        else if (PromptSamplingRate.Space == true)
                            splitline = row.Split((char[])null);
                        else
                            splitline = row.Split(',');

                        for (int ch = 0; ch < nchan; ++ch)
                        {
                            // The raw text is kept so that locale-aware writers can reproduce the
                            // original number formatting. An empty or missing field leaves a null
                            // string and a 0 float.
                            if (ch < splitline.Length && !string.IsNullOrWhiteSpace(splitline[ch]))
                                temp_data[ch][offset] = splitline[ch];

                            if (ch < splitline.Length && !string.IsNullOrWhiteSpace(splitline[ch]))
                            {
                                try
                                {
                                    // Plain numbers are parsed with the current culture; values
                                    // that fail to parse are retried as engineering notation
                                    // through EngineeringParse.
                                    data[ch][offset] = Convert.ToSingle(splitline[ch]);	// numeral formatting
                                }
                                catch (FormatException)
                                {
                                    data[ch][offset] = Convert.ToSingle(Utilities.Utilities.EngineeringParse(splitline[ch].Trim()));		// engineering formatting
                                }
                            }
                        }
                        ++offset;


                    }

                    //write window
                    if (PromptSamplingRate.Comma == false)
                    {

                        if (t.Equals(typeof(MatFormatWriter)))
                            writer.WriteBuffer_CsvToMat(data);
                        else if (t.Equals(typeof(HpfFormatWriter)))
                            writer.WriteBuffer(data);
                        else
                            writer.WriteBufferLocale(temp_data);
                    }
                    else
                    {
                        if (t.Equals(typeof(MatFormatWriter)))
                            writer.WriteBuffer_CsvToMat(data);
                        else
                            writer.WriteBuffer(data);
                    }


                    nSamplesPosted = nSamplesNextPost;
                    // Progress is a whole percent of samples posted: 5000 of 12000 reports 41.
                    parent.DoProgress((int)(100.0 * nSamplesPosted / nDataSamples));
                }
                writer.EndWrite();
                
                fs.Close();
                }

            }

        } //end of method
        /// <summary>
        /// This method is called when the conversion is executed 
        /// </summary>
        static public void GoByCommandLine(FormatConverter parent, string inputfile, FormatWriterBase writer, float fs)
        {
            Type t = writer.GetType();


            if (!t.Equals(typeof(CsvFormatWriter))) // as long as the output is not being csv, then we need to prompt sampling rate
            {
                using (StreamReader fid = new StreamReader(File.Open(inputfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {

                //sample rate 

                float Fs;

                // if command line did not save sampling Rate, use the given one
                if (!PromptSamplingRate.SavedFs.HasValue)
                {
                    // A saved rate overrides the argument; the saved value is rounded to an
                    // integer, while the argument keeps its fraction.
                    Fs = fs;
                }
                else
                    Fs = Convert.ToInt32(PromptSamplingRate.SavedFs);

                int nDataSamples = 0;
                string line = null;

                int nchan = 0;
                int data_offset = 0;


                while ((line = fid.ReadLine()) != null)
                {
                    Console.WriteLine("Reading Line {0}", data_offset);
                    string[] buf;
                    if (PromptSamplingRate.Comma == true)
                        buf = line.Split(',');
                    else if (PromptSamplingRate.Semicolon == true)
                        buf = line.Split(';');
                    else if (PromptSamplingRate.Tab == true)
                        buf = line.Split('\t');
                    else if (PromptSamplingRate.Space == true)
                        buf = line.Split((char[])null);
                    else
                        buf = line.Split(',');

                    float fbuf;
                    if (buf.Length == 0 || !(float.TryParse(buf[0], out fbuf)))
                    {
                        data_offset++;
                        continue;
                    }
                    else
                    {
                        Console.WriteLine("Found Data Now, offset is {0}", data_offset);
                        // Same one-line step back as in Go, so data_offset names the line before
                        // the header row.
                        data_offset = data_offset - 1;
                        nDataSamples++;
                        break;
                    }

                }
                while ((line = fid.ReadLine()) != null)
                    ++nDataSamples;
                Console.WriteLine("data samples is {0}", nDataSamples);
                if(nDataSamples == 0)
                {
                    throw new Exception("Error,No Data Found in CSV File");
                }
                //seek back to pos 0 ...
                fid.BaseStream.Seek(0, SeekOrigin.Begin);
                fid.DiscardBufferedData();

                //skip until data starts
                for (int i = 0; i < data_offset; ++i)
                    fid.ReadLine();



                //parse header and post data
                string headers = fid.ReadLine();
                Console.WriteLine("header is {0}", headers);
                line = fid.ReadLine();
                Console.WriteLine("data is {0}", line);

                string[] hbuf;
                if (PromptSamplingRate.Comma == true)
                    hbuf = headers.Split(',');
                else if (PromptSamplingRate.Semicolon == true)
                    hbuf = headers.Split(';');
                else if (PromptSamplingRate.Tab == true)
                    hbuf = headers.Split('\t');
                else if (PromptSamplingRate.Space == true)
                {
                    headers = fid.ReadLine();
                    hbuf = headers.Split((char[])null);
                }

                else
                    hbuf = headers.Split(',');
                // in case the file has the extra delimiter at the end
                Console.WriteLine("last index content in header is |{0}|", hbuf[hbuf.Length - 1]);

                int ncols = 0;
                // Here the channel count comes from the header row rather than the first data row.
                // A trailing delimiter is still dropped, so "a,b," gives 2 columns.
                if (string.IsNullOrWhiteSpace(hbuf[hbuf.Length - 1])) // last index in a header row might be empty, we need to adjust for this
                {
                    Console.WriteLine("last index is NULL OR WhiteSpace, not valid ");
                    ncols = hbuf.Length - 1;
                }
                else
                    ncols = hbuf.Length;


                //write header info
                string[] channel_names = new string[ncols];




                fid.BaseStream.Seek(0, SeekOrigin.Begin);
                fid.DiscardBufferedData();

                //skip until data starts
                for (int i = 0; i < data_offset; ++i)
                    fid.ReadLine();


                if (PromptSamplingRate.Space == true)
                {
                    for (int i = 0; i < ncols; ++i)
                        channel_names[i] = "Ch" + (i + 1);
                }
                else if (PromptSamplingRate.HeaderAsChannelNames == true && data_offset >= 0)
                {
                    // Header names are used directly here, with no check for an empty first field
                    // as in Go; a file with no header row (data_offset is -1) gets generated names.
                    for (int ch = 0; ch < ncols; ++ch)
                        channel_names[ch] = hbuf[ch];
                }
                else
                {
                    for (int i = 0; i < ncols; ++i)
                        channel_names[i] = "Ch" + (i + 1);
                }

                writer.StartWrite(channel_names, Fs, nDataSamples);

                //read and write in windows of 5000 samples
                int nSamplesPosted = 0;
                fid.BaseStream.Seek(0, SeekOrigin.Begin);
                fid.DiscardBufferedData();

                //skip until data starts
                for (int i = 0; i < data_offset; ++i)
                    fid.ReadLine();
                if (data_offset >= 0)
                    fid.ReadLine();

                while (nSamplesPosted < nDataSamples)
                {
                    int nSamplesNextPost = Math.Min(nSamplesPosted + FormatWriterBase.kChunkSize, nDataSamples);

                    float[][] data = new float[ncols][];
                    string[][] temp_data = new string[ncols][];	// used to include EngineeringParse format
                    // nchan is reused as the loop counter; the loops that follow use ncols.
                    for (nchan = 0; nchan < ncols; nchan++)
                    {
                        data[nchan] = new float[nSamplesNextPost - nSamplesPosted];
                        temp_data[nchan] = new string[nSamplesNextPost - nSamplesPosted];
                    }
                    int offset = 0;
                    for (; nSamplesPosted < nSamplesNextPost; ++nSamplesPosted)
                    {
                        //parse
                        string row = fid.ReadLine();
                        string[] splitline;
                        if (PromptSamplingRate.Comma == true)
                            splitline = row.Split(',');
                        else if (PromptSamplingRate.Semicolon == true)
                            splitline = row.Split(';');
                        else if (PromptSamplingRate.Tab == true)
                            splitline = row.Split('\t');
                        else if (PromptSamplingRate.Space == true)
                            splitline = row.Split((char[])null);
                        else
                            splitline = row.Split(',');

                        for (int ch = 0; ch < ncols; ++ch)
                        {
                            if (ch < splitline.Length && !string.IsNullOrWhiteSpace(splitline[ch]))
                                temp_data[ch][offset] = splitline[ch];

                            if (ch < splitline.Length && !string.IsNullOrWhiteSpace(splitline[ch]))
                            {
                                try
                                {
                                    data[ch][offset] = Convert.ToSingle(splitline[ch]);	// numeral formatting
                                }
                                catch (FormatException)
                                {
                                    data[ch][offset] = Convert.ToSingle(Utilities.Utilities.EngineeringParse(splitline[ch].Trim()));		// engineering formatting
                                }
                            }
                        }
                        ++offset;


                    }

                    //write window
                    if (PromptSamplingRate.Comma == false)
                    {

                        if (t.Equals(typeof(MatFormatWriter)))
                            writer.WriteBuffer_CsvToMat(data);
                        else if (t.Equals(typeof(HpfFormatWriter)))
                            writer.WriteBuffer(data);
                        else
                            writer.WriteBufferLocale(temp_data);
                    }
                    else
                    {
                        if (t.Equals(typeof(MatFormatWriter)))
                            writer.WriteBuffer_CsvToMat(data);
                        else
                            writer.WriteBuffer(data);
                    }


                    nSamplesPosted = nSamplesNextPost;
                    parent.DoProgress((int)(100.0 * nSamplesPosted / nDataSamples));
                }
                writer.EndWrite();

                fid.Close();
                }

            }

        } //end of GoByCommandLine 
    }
}
