/*
 * Opens a .raw recording through HPFAccess and passes it on: to an HpfFormatWriter channel by
 * channel, between StartWriteAllSampleRates_Units_Gains and EndWrite, or to any other writer
 * through HpfFormatReader.Post with false.
 */
using EW4COM;

namespace RenveVo
{
    /// <summary>
    /// Reads .raw recordings, opened through HPFAccess like .hpf; HPF output keeps the units
    /// and gains.
    /// </summary>
    static public class RawFormatReader
    {
        static public void Go(FormatConverter parent, string inputfile, FormatWriterBase writer)
        {
            HPFAccess hpf = new HPFAccess();
            hpf.OpenFile(inputfile);
            if (writer is HpfFormatWriter)
            {
                int nchan = hpf.GetChannelCount();
                // Keeps the longest channel's sample count, so channels of 1000 and 250 samples
                // give 1000; with no channels it stays 0.
                int total = 0;
                for (int ch = 0; ch < nchan; ch++)
                    total = System.Math.Max(total, hpf.GetNumberOfSamples(ch));
                writer.StartWriteAllSampleRates_Units_Gains(total, hpf);
                for (int ch = 0; ch < nchan; ch++)
                    HpfFormatReader.PostChannel(parent, writer, nchan, ch, hpf.GetChannelData(ch));
                writer.EndWrite();
            }
            else
                HpfFormatReader.Post(parent, hpf, writer, false);
        }
    }
}
