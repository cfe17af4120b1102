/*
 * Loads a JSON Lite recording fully in the constructor: the first JSON object is read as the
 * header, then the file is reopened at the header's DataOffset and each JSON array is taken as one
 * frame row. Row values are spread over channels by ChannelWidth, so a channel of width 6 collects
 * six values per row. Data, ChannelCount, BaseSampleRate and LastAvailableTime are ready once
 * construction returns, and both streams are closed by then.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenveVo
{
    public class JsonLiteReader
    {
        private string _filePath;
        /// <summary>
        /// Reused by both passes of ReadHeader and by ReadData and Close.
        /// </summary>
        FileStream _fs;
        StreamReader _sr;

        private JsonLiteHeaderInfo _header;
        //store all channel data as list
        private List<List<float>> _dataList;
        //store sequence num
        private int _frameIndex;
        //calculate the latest time index
        private int _lastAvailableTime;
        //the max frequency, other channel can be calculated using this number
        private float _baseSampleRate;

        //return data
        public List<List<float>> Data
        {
            get
            {
                return _dataList;
            }
        }

        //return lastAvailableTime
        public int LastAvailableTime
        {
            get
            {
                return _lastAvailableTime;
            }
        }

        //return base sample rate
        public float BaseSampleRate
        {
            get
            {
                return _baseSampleRate;
            }
        }

        //return channel count
        public int ChannelCount
        {
            get
            {
                return _header.ChannelInfoList.Count;
            }
        }

        public JsonLiteReader(string path)
        {
            _filePath = path;
            _dataList = new List<List<float>>();
            ReadHeader();
        }

        public JsonLiteHeaderInfo Header
        {
            get
            {
                return _header;
            }
        }

        private void ReadHeader()
        {
            using (_fs = new System.IO.FileStream(_filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            using (_sr = new System.IO.StreamReader(_fs))
            {
                using (JsonTextReader jsonReader = new JsonTextReader(_sr))
                {
                    jsonReader.SupportMultipleContent = true;
                    JsonSerializer serializer = new JsonSerializer();
                    // Tokens before the first object are skipped; that object is deserialized as
                    // the header and the first pass stops there.
                    while (jsonReader.Read())
                    {
                        if (jsonReader.TokenType == JsonToken.StartObject)
                        {
                            _header = serializer.Deserialize<JsonLiteHeaderInfo>(jsonReader);
                            jsonReader.Close();
                            _sr.Close();
                            _fs.Close();
                            break;
                        }
                    }
                }
            }

            //read data based on information in header
            if (_header != null)
            {
                //define a array record the channel index for each data
                int[] data_index = new int[_header.ChannelSum];
                // data_index maps each value position in a row to its channel: widths 1 and 6 send
                // position 0 to channel 0 and positions 1 to 6 to channel 1, a total of 7
                // positions, and each row must then hold ChannelSum values.
                int totalIndex = 0;

                // Tracks the widest ChannelWidth and the highest PerChannelSampleRate over all
                // channels.
                int base_width = 0;
                for (int i = 0; i < _header.ChannelInfoList.Count; i++)
                {
                    if (_header.ChannelInfoList[i].ChannelWidth >= base_width)
                    {
                        base_width = _header.ChannelInfoList[i].ChannelWidth;
                    }

                    if(_header.ChannelInfoList[i].PerChannelSampleRate >= _baseSampleRate)
                    {
                        _baseSampleRate = (float)_header.ChannelInfoList[i].PerChannelSampleRate;
                    }

                    for(int j = 0; j < _header.ChannelInfoList[i].ChannelWidth; j++)
                    {
                        data_index[totalIndex] = i;
                        totalIndex++;
                    }
                }

                //init _dataList for each channel
                for (int i = 0; i < _header.ChannelInfoList.Count; i++)
                {
                    List<float> channelData = new List<float>();
                    _dataList.Add(channelData);
                }

                // The header pass closed its stream, so a new one is opened; seeking the base
                // stream before the StreamReader has read anything makes the first read start at
                // byte DataOffset.
                using (_fs = new System.IO.FileStream(_filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                using (_sr = new System.IO.StreamReader(_fs))
                {
                    _sr.BaseStream.Seek(_header.DataOffset, SeekOrigin.Begin);
                    using (JsonTextReader jsonReader = new JsonTextReader(_sr))
                    {
                        jsonReader.SupportMultipleContent = true;
                        JsonSerializer serializer = new JsonSerializer();
                        while (jsonReader.Read())
                        {
                            if (jsonReader.TokenType == JsonToken.StartArray)
                            {
                                //frameData is buffer for each line
                                List<float> frameData = serializer.Deserialize<List<float>>(jsonReader);
                                // A row with any count other than ChannelSum stops the whole load
                                // with an exception.
                                if(frameData.Count != _header.ChannelSum) { throw new Exception("Data Channel Num Not Match"); } //possible this is mytrigno device special case
                                //add every channel data
                                for(int i=0; i<frameData.Count; i++)
                                {       
                                    _dataList[data_index[i]].Add(frameData[i]);
                                }
                                _frameIndex++;
                                
                            } else
                            {
                                // Any token other than an array start between rows, such as a
                                // stray object or value, rejects the file.
                                throw new Exception("No Data Found, Invalid File");
                            }
                        }
                        
                        // Row count times the widest channel, e.g. 100 rows with a width-6 channel
                        // give 600.
                        _lastAvailableTime = _frameIndex * base_width;

                        jsonReader.Close();
                        _sr.Close();
                        _fs.Close();
                        return;
                    }
                }
            }
            else
            {
                // A file with no JSON object before its end has no header and is rejected.
                throw new Exception("No Header found, Invalid File");
            }
        }

        /// <summary>
        /// Reopens the file from its start when the stream reader is missing or its stream is no
        /// longer readable, as it is after the constructor closes it.
        /// </summary>
        public void ReadData(List<float> dataList)
        {
            if (_sr == null || _sr.BaseStream == null || !_sr.BaseStream.CanRead)
            {

                _fs = new System.IO.FileStream(_filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                _sr = new System.IO.StreamReader(_fs);
            }
        }

        public void Close()
        {
            _sr.Close();
            _fs.Close();
        }
    }
}
