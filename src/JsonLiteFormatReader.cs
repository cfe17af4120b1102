/*
 * Converts a JSON Lite file for an HPF writer: the reader parses the whole file in its
 * constructor, the writer is started with it, the channel lists are copied into
 * float[channel][sample] arrays, and the buffer and last available time are handed over before
 * EndWrite.
 */
using System;
using DF;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenveVo
{
    public static class JsonLiteFormatReader
    {
        /// <summary>
        /// The type test is exact, so a writer of any other type, including a subclass, makes this
        /// method do nothing.
        /// </summary>
        public static void Go(FormatConverter parent, string inputfile1, FormatWriterBase writer)
        {
            //for LJson file can only convert to hpf
            if(writer.GetType().Equals(typeof(HpfFormatWriter)))
            {
                JsonLiteReader hpfhelper = new JsonLiteReader(inputfile1);
                writer.StartWriteJsonLite(hpfhelper);
                //interate all channel, store channel  data into data[][]
                //float[channel][seq]
                float[][] data = new float[hpfhelper.ChannelCount][];

                //temp add not convert to list
                List<List<float>> source = hpfhelper.Data;
                for (int channel = 0; channel < source.Count; channel++)
                {
                    List<float> temp = source[channel];
                    // Channels may hold different sample counts, so each row is sized to its own
                    // list.
                    data[channel] = new float[temp.Count];
                    for (int seq = 0; seq < temp.Count; seq++)
                    {
                        data[channel][seq] = temp[seq];
                    }
                }

                writer.WriteBufferJsonLite(data, hpfhelper.LastAvailableTime);
                writer.EndWrite();

                return;
            } 
        }
    }
}
