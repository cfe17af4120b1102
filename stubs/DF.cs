// Stand-in for the outside recording library's channel and controller classes (namespace DF).
// Only the members that RenveVo calls are here; they hold the channel settings that
// HPFFileManager (the stand-in beside this file) writes into a recording.
using System.Collections.Generic;
using System.Drawing;

namespace DF
{
    public enum EChannelCreator
    {
        SerialData
    }

    public class EventDefinitionList
    {
    }

    public class EventOccuranceList
    {
    }

    /// <summary>
    /// One shared controller for the whole program.
    /// </summary>
    public class DFController
    {
        private static readonly DFController mInstance = new DFController();

        public static DFController Get()
        {
            return mInstance;
        }

        public EventDefinitionList EDList { get; set; }
        public double SampleRate { get; set; }
    }

    public class DFStorageManager
    {
        public List<ChannelBase> InternalChannelList { get; } = new List<ChannelBase>();
    }

    public class ChannelBase
    {
        public string Name { get; set; }
        public int HardwareChannel { get; set; }
    }

    public class InputBlockChannel : ChannelBase
    {
        public InputBlockChannel(object inputBlock)
        {
        }

        public double PerChannelSampleRate { get; set; }
        public double RequestedPerChannelSampleRate { get; set; }
        public long RequestedNumberOfSamples { get; set; }
        public double PerChannelBaseFrequencyDivider { get; set; } = 1;
        public string StartTriggerSource { get; set; } = "";
        public string StopTriggerSource { get; set; } = "";
    }

    public class AnalogInputBlockChannel : InputBlockChannel
    {
        public AnalogInputBlockChannel(object inputBlock) : base(inputBlock)
        {
        }

        public string Unit { get; set; } = "";
        public double ExternalGain { get; set; } = 1;
        public double ExternalOffset { get; set; }
        public double InternalGain { get; set; } = 1;
        public double InternalOffset { get; set; }
        public double RangeMax { get; set; }
        public double RangeMin { get; set; }
        public Color Color { get; set; }
        public global::HPFInterface.HpfChannelType HpfChannelType { get; set; }
        public global::HPFInterface.ChannelDataType StoredDataType { get; set; }
    }

    /// <summary>
    /// The storage manager's wrapper of a channel; OriginChannel is the channel whose settings
    /// are stored.
    /// </summary>
    public class StorageManagerChannel : ChannelBase
    {
        public StorageManagerChannel(ChannelBase channel)
        {
            OriginChannel = channel;
            Name = channel.Name;
            HardwareChannel = channel.HardwareChannel;
        }

        public ChannelBase OriginChannel { get; set; }
        public EChannelCreator Creator { get; set; }
    }
}
