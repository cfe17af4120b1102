/*
 * Collects what one C3D export needs for a group of analog channels sharing a sample rate: the
 * rate, a frame count, the channels, an index for each channel and the sample array. AddChannel
 * fills the channel and index lists in step, AddData stores the samples, and
 * C3DFile.CreateByC3DFileInfo then reads ChannelNum, Frames, the label, unit and gain lists and
 * DataArray to split and write its files. The channel-based getters throw NullReferenceException
 * until at least one channel has been added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace RenveVo
{
    /// <summary>
    /// C3D File Information,  store data from ParsedDatafile
    /// </summary>
    class C3DFileInfo
    {
        private float mFrequency;
        private int mFrames;
        /// <summary>
        /// Kept parallel to mChannelIndex: AddChannel appends to both, so position i in each list
        /// refers to the same channel.
        /// </summary>
        private List<DF.AnalogInputBlockChannel> mChannelList;
        private List<int> mChannelIndex;
        /// <summary>
        /// Indexed as [channel][frame], the way C3DFile.WriteAnalogData reads it; null until
        /// AddData runs.
        /// </summary>
        private float[][] mData;

        public C3DFileInfo( float frequency, int frames)
        {
            mFrequency = frequency;
            mFrames = frames;
            mChannelList = new List<DF.AnalogInputBlockChannel>();
            mChannelIndex = new List<int>();
        }

        public float Frequency
        {
            get { return mFrequency; }
            set { mFrequency = value; }
        }

        public List<DF.AnalogInputBlockChannel> ChannelList
        {
            get
            {
                if (mChannelList == null || mChannelList.Count == 0)
                {
                    throw new NullReferenceException("mchannel List is null");
                }
                return mChannelList;
            }
        }

        public List<int> ChannelIndex
        {
            get
            {
                if (mChannelIndex.Count == 0 || mChannelIndex == null)
                {
                    throw new NullReferenceException("mchannel index is null");
                }
                return mChannelIndex;
            }
        }

        public int Frames
        {
            get { return mFrames; }
            set { mFrames = value; }
        }

        public int ChannelNum
        {
            get
            {
                if (mChannelList == null || mChannelList.Count == 0)
                {

                    throw new NullReferenceException("mchannel List is null");
                }

                return mChannelList.Count;
            }
        }

        /// <summary>
        /// Throws IndexOutOfRangeException for a negative position or one at or past the number of
        /// added channels, e.g. i = 3 when three channels were added.
        /// </summary>
        public int ChannelIndexAt(int i)
        {
            if (i < 0 || i >= mChannelIndex.Count)
            {
                throw new IndexOutOfRangeException("Not Valid index ");
            }
            else
            {
                return mChannelIndex[i];
            }
        }

        public Boolean IsSameFrequency(float frequency)
        {
            // Absolute tolerance of 0.00001, applied to the float difference of the two rates.
            return (Math.Abs(mFrequency - frequency) < 0.00001);

        }

        public void AddChannel(DF.AnalogInputBlockChannel inputChannel, int index)
        {
            if (mChannelList == null)
            {
                throw new NullReferenceException("mchannel list is null");
            }

            if (mChannelIndex == null)
            {
                throw new NullReferenceException("mchannel index is null");
            }

            mChannelList.Add(inputChannel);
            mChannelIndex.Add(index);
        }

        public void AddData(float[][] inputData)
        {
            // Only the first array is kept; later calls leave mData unchanged.
            if (mData == null)
            {
                mData = new float[this.ChannelNum][];
                mData = inputData;
            }
        }

        public List<string> LabelArray
        {
            get
            {
                List<string> labelArray = new List<string>();
                // Names come out in AddChannel order, which is the order C3DFile writes them to
                // ANALOG LABELS; with no channels, ChannelNum throws first.
                for (int i = 0; i < this.ChannelNum; i++)
                {
                    labelArray.Add(mChannelList[i].Name);
                }

                return labelArray;
            }
        }
        public List<string> UnitArray
        {
            get
            {
                List<string> unitArray = new List<string>();
                for (int i = 0; i < this.ChannelNum; i++)
                {
                    unitArray.Add(mChannelList[i].Unit);
                }
                return unitArray;
            }
        }
        public List<string> GainArray
        {
            get
            {
                List<string> gainArray = new List<string>();
                for (int i = 0;i <this.ChannelNum; i++)
                {
                    // Each gain is formatted with double.ToString under the current culture,
                    // because C3DFile writes GAIN as a string array.
                    gainArray.Add(mChannelList[i].ExternalGain.ToString());
                }
                return gainArray;
            }
        }

        public float[][] DataArray
        {
            get
            {
                return mData;
            }
        }
    }



}
