using System;
using Newtonsoft.Json;
using DF;
using System.Windows.Forms;

namespace RenveVo
{
    //Class representing the information that is stored for each channel in the hpf file
    //copied from sensorlib.pyd
    public class JsonLiteChannelInfo
    {
        //name of the channel as it will appear in the file
        public string Name { get; set; }
        //hardware channel number, starting at zero
        public int HardwareChannel { get; set; }
        //the unit type of the channel data such as mm, Volts, degrees, etc.
        public string Unit { get; set; }
        //the external gain of the channel, a float number. E.g. a gain of 2.5 would amplify data by multipling it by 2.5
        public double ExternalGain { get; set; }
        //the external offset of the channel.  This number will be added to the data.
        public double ExternalOffset { get; set; }
        //the internal gain of the channel, code dependant, use at your own peril
        public double InternalGain { get; set; }
        //the internal offset of the channel, code dependant, use at your own peril
        public double InternalOffset { get; set; }
        //the number of samples per channel that go into each 'block'.  A block is a set of information for each channel. A standard size is 16 samples for
        //most types of data, accelerometer data is 4 samples.  The code generally requests 16 samples and it's up to the receiving application to reconstruct
        //the data from the block into timed seconds.
        public long RequestedNumberOfSamples { get; set; }
        //Optional (can be left blank), the valid trigger source type is HardwareDigital
        public string StartTriggerSource { get; set; }
        //Optional (can be left blank), the valid trigger source type is HardwareDigital
        public string StopTriggerSource { get; set; }
        //The internal name, often the same as Name, except in unusual circumstances.  Magnetic systems uses it to store an internal configuration variable.
        public string InternalName { get; set; }
        //Acceptable types for data IO are AnalogInput, DigitalInput, AnalogOutput and DigitalOutput
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public HPFInterface.HpfChannelType ChannelType { get; set; }
        //the possible datatype of the data in each block.  Always seems to be System.Single aka float, but can be a 32 bit signed integer value too
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public HPFInterface.ChannelDataType DataType { get; set; }
        //this is the index into the data block for this channel. If there are multiple channels per data block, a channel may be index 1 while another is index 3, depending
        //on the type.
        public int DataIndex { get; set; }
        // the min operating range for the channel
        public double RangeMin { get; set; }
        //the max operating range for the channel
        public double RangeMax { get; set; }
        //the sample rate of the channel, a typical value of 148.1481481481 is 1481.4... / 10, because some frequencies must evenly divide into 1481.4...
        public double PerChannelSampleRate { get; set; }
        //synonymous with PerChannelSampleRate, although PerChannelSampleRate is a double while this is a float
        public double RequestedPerChannelSampleRate { get; set; }
        //the divider of the base sample rate. The base sample rate for Evrelix wireless is 1481.4568... which cannot be evenly divided to either 100 or 12.854,
        //so the PerChannelBaseFrequencyDivider can be 10 and PerChannelBaseFrequencyDivider  == 12854 / 100.
        public double PerChannelBaseFrequencyDivider { get; set; }
        //the physical channel number for  the device.  A single trigno sensor or Quattro sensor is a 1, so would be a 1, while a Evrelix Grid sensor has a string of eight EMG
        //subsensors which are physical channels 1-8 while the Grid IMU subsensor would be 9.  For Trigno IM, it would be 2, for biofeedback it's two since biofeedback is currently exposed
        //as two channels for raw exp force and exp force.
        //this number is calculated when schemas are being  checked or when a file is being loaded.
        public int PhysicalChannelNumber { get; set; }
        //the overall systemChannel number. If a user in AnalyticsPro has two Quattro Wireless systems they are store in within the same system.  The first Quattro (0-7 are the EMG) is
        //system channel number 1 while the second Quattro (after channel 10 for the other Quattro) would be 11-18.  The same pertains to the Grid + IMU.  The first 
        //grid sensor would be 1-8 for the emg DeltoidAnt and 9 would be the IMU.  The second grid would then be 10-18, etc. A Quattro IM with biofeedback would be 1-11 (for the quattro), 12 for the IM
        //and 13-14 for the biofeedback.
        public int SystemChannelNumber { get; set; }
        //the majority of channels will be true for this.  If a channel is LogThisChannel set to false it's because it's : 1. internal and needed by the software but not for archival or export purposes.
        //Unknown EMG data is a good example, we must know about them in the code since they are part of the
        //packet stream, but unless video needs to get created, there's no point storing them - in the HPF.  We don't throw them away and in fact the data still gets exported to the
        //CSV file if it's used.
        public bool LogThisChannel { get; set; }
        //true if the channel is one that can have the sensor's internal data considered and used in the data calculation, false if not. So an EMG channel is not one because
        //you have to recalc EMG data to match the external gain. It would be a very costly algorithm to create and would be faster to recalc if need be.
        //However, LegacyTrigno IMU Values (InclineX, etc.) need this to be true so the code can use sensorScalingMultiplier value to recalc the data provided if the old drivers require it
        public bool UseSensorValues { get; set; }
        //the start trigger source type is HardwareDigital or Software. Optional and can be left blank
        public string StartTrigger { get; set; }
        //the stop trigger source type is HardwareDigital or Software. Optional and can be left blank
        public string StopTrigger { get; set; }
        //for sensors that are synchronized to the hardware for time, for non-synchronized sensors, they are set to the index of the time channel in the ChannelList array
        //if they are synchronized however they are set to -1 indicating that the 'system' should create it's own time channel, but NOT store it in the file. The time channel is
        //created by an external entity that we call virtual, beyond the scope of this code.
        public int AssignedTimeChannelIndex { get; set; }
        //The time a block of data starts on this actual channel. If a channel is synchronized, is a copy of the DateTime of the firstIndex of a block. The code sets this at the start of the first block.
        public DateTime StartTime { get; set; }
        //the increment of the time between each sample. A grid IMU would be 28-29 milliseconds, other synchronized sensors will be 6.75 milliseconds.
        public double TimeIncrement { get; set; }
        //The width of the data for this channel. Grid emg data is one channel per sensor wide while grid imu data is six channels wide.  All data in packets
        //from inputsystem is float based so no 'wide' types is used at this point.
        public int ChannelWidth { get; set; }

        //create a channel, encapsulating all the parameters in the input system channel info that are required so we can make a new class that can be serialized.
        public JsonLiteChannelInfo(string _name, string _internalName, string _unit, HPFInterface.HpfChannelType _type, HPFInterface.ChannelDataType _dataType, int _dataIndex,
        double _rangeMin, double _rangeMax, double _internalGain, double _internalOffset, double _externalGain, double _externalOffset,
        double _perChannelSampleRate, double _requestedSampleRate, double _perChannelBaseFrequencyDivider, int _physicalChannelNumber,
        int _systemChannelNumber, bool _useSensorValues, string _startTrig, string _stopTrig, long _requestedNumberOfSamples)
        {
            Name = _name;
            InternalName = _internalName;
            Unit = _unit;
            ChannelType = _type;
            DataType = _dataType;
            DataIndex = _dataIndex;
            RangeMin = _rangeMin;
            RangeMax = _rangeMax;
            InternalGain = _internalGain;
            InternalOffset = _internalOffset;
            ExternalGain = _externalGain;
            ExternalOffset = _externalOffset;
            PerChannelSampleRate = _perChannelSampleRate;
            RequestedPerChannelSampleRate = _requestedSampleRate;
            PerChannelBaseFrequencyDivider = _perChannelBaseFrequencyDivider;
            PhysicalChannelNumber = _physicalChannelNumber;
            SystemChannelNumber = _systemChannelNumber;
            // Every channel made here is logged, and its time channel defaults to -1, meaning
            // synchronized.
            LogThisChannel = true;
            UseSensorValues = _useSensorValues;
            StartTrigger = _startTrig;
            StopTrigger = _stopTrig;
            RequestedNumberOfSamples = _requestedNumberOfSamples;
            AssignedTimeChannelIndex = -1;
            // The start time is when this object was built, not when the recording started.
            StartTime = DateTime.Now;
            TimeIncrement = 0.0;
        }

        //print the channel info
        public void print()
        {
            Console.WriteLine("Name:{0},Unit:{1},StartTime:{2},StartTrigger:{3}", Name, Unit, StartTime, StartTrigger);
        }
    }
}
