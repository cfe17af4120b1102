// Stand-in for the acquisition software's COM object that opens a recording (namespace EW4COM).
// It answers from HPFFileManager's reading code (the stand-in beside this file), so .hpf and .raw
// recordings here are in that stand-in's layout.
using DF;
using DF.HPFInterface;

namespace EW4COM
{
    public class HPFAccess
    {
        private readonly HPFFileManager mFile = new HPFFileManager(new DFStorageManager());

        public void OpenFile(string fileName)
        {
            mFile.OpenFileForRead(fileName);
        }

        public int GetChannelCount() { return mFile.ChannelInfo.Count; }
        public string GetChannelName(int channel) { return mFile.ChannelInfo[channel].Name; }
        public string GetChannelUnit(int channel) { return mFile.ChannelInfo[channel].Unit; }
        public double GetPerChannelSampleRate(int channel) { return mFile.ChannelInfo[channel].PerChannelSampleRate; }
        public double GetChannelExternalGain(int channel) { return mFile.ChannelInfo[channel].ExternalGain; }
        public double GetChannelExternalOffset(int channel) { return mFile.ChannelInfo[channel].ExternalOffset; }
        public double GetChannelInternalGain(int channel) { return mFile.ChannelInfo[channel].InternalGain; }
        public double GetChannelInternalOffset(int channel) { return mFile.ChannelInfo[channel].InternalOffset; }
        public long GetRequestedNumberOfSamples(int channel) { return mFile.ChannelInfo[channel].RequestedNumberOfSamples; }
        public double GetRequestedPerChannelSampleRate(int channel) { return mFile.ChannelInfo[channel].RequestedPerChannelSampleRate; }
        public string GetStartTrigger(int channel) { return mFile.ChannelInfo[channel].StartTrigger; }
        public string GetStopTrigger(int channel) { return mFile.ChannelInfo[channel].StopTrigger; }
        public int GetNumberOfSamples(int channel) { return mFile.ChannelInfo[channel].Samples.Count; }
        public float[] GetChannelData(int channel) { return mFile.ReadChannelData(channel); }
    }
}
