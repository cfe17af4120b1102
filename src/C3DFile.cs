using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
namespace RenveVo
{
    // References
    // C3D specification at http://www.c3d.org/docs/C3D_User_Guide.pdf
    // .cs file created based on http://www.c3d.org/HTML/default.htm
    // Avoid using nullable types
    // see c3d.cs in the Sandbox for some additional information
    // Added extra data for the fptr, not sure what it is for but it wasn't working without adding it to the front of the file.
    /// <summary>
    /// C3D File Writer.
    /// Currently class only implemented for Analog channel data only
    /// </summary>

    // a little bit note on C3DC# class
    // 1. first caracters c3dfile indicates position of parameter section
    // 2. following parameter section follow all the group and following all the parameter in that group, each group parameter ends with a zero
    // 3. do not need to care about  the C3DFileInfo's extra data ANLABELS, where is the label of our channel data
    // 4. last thing do not forget to change frame number,  it should be updated in pointf inD

    class C3DFile
    {
        /// <summary>
        /// C3D Header
        /// </summary>
        private C3DHEADER mHeader;

        /// <summary>
        /// C3D Parameter Header
        /// </summary>
        private C3DPHEADER mPheader;

        /// <summary>
        /// The c3d File
        /// </summary>
        private FileStream mFile;

        /// <summary>
        /// List of all the needed Parameters
        /// </summary>
        private List<CParameter> mParameters;
        /// <summary>
        /// Added to the frame numbers written in the header; with 0 the first frame is 1 and the
        /// last equals the sample count.
        /// </summary>
        private ushort mFrameOffset = 0;
        /// <summary>
        /// Frames per output file. The header frame fields are ushort, so one file can hold at most
        /// 65535 frames.
        /// </summary>
        private const int DATA_MAX_SIZE = 65535;

        /// <summary>
        /// Constructor of C3D File
        /// </summary>
        public C3DFile()
        {
            // The header is a struct, so this only zeroes its fields; Create fills them for each
            // file.
            mHeader = new C3DHEADER();

            // Group ids are handed out by decrementing this static counter, so the first group
            // gets -1, the next -2, and so on.
            CParameter.NextGroupID = -1;
            mParameters = new List<CParameter>();
        }

        /// <summary>
        /// Opens the file and builds the header and the POINT and ANALOG groups. Nothing is written
        /// to disk until WriteHeaderAndParameters is called. Returns false only when opening the
        /// file throws an IOException.
        /// </summary>
        public bool Create(string fileName, int channels, float frequency, int samples, List<String> labelArray, List<String> unitArray)
        {
            try
            {
                mFile = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            }
            catch (IOException e)
            {
                MessageBox.Show(e.ToString());
                return false;
            }

            // Resetting the list and the group counter lets one instance write several part files,
            // each with group ids starting again at -1.
            mParameters.Clear();
            CParameter.NextGroupID = -1;

            //write general informations
            mHeader.pParams = 0x02;
            // ID used by some nexus routines, MUST be 80!!
            mHeader.key = 80;
            // No 3D points are written; the file carries analog channels only.
            mHeader.nPoints = 0;
            // The cast truncates channel counts above 65535.
            mHeader.nAnalog = (ushort)channels;
            mHeader.first3dDataFrame = (ushort)(mFrameOffset + 1);
            // samples + offset must stay within ushort range; DATA_MAX_SIZE keeps each part at
            // 65535 or fewer.
            mHeader.last3dDataFrame = (ushort)(samples + mFrameOffset);
            mHeader.maxInterpolationGap = 0;
            // A negative scale factor marks the sample data as floating point.
            mHeader.scaleFactor = -1.0f;
            // One analog sample per frame, so the frame rate equals the channel sample frequency.
            mHeader.analogSamplesPerFrame = 1;
            mHeader.frameRate = frequency;

            //parameter header
            mPheader.reserved = 0;
            //ID == 84 > C3D File with INTEL-BINARY FLOATING-POINT data
            mPheader.processorType = 84;

            // Groups must be created before their parameters, because GetGroupID only finds groups
            // already in the list.
            CreateGroupParameter("POINT", "Point Parameter");
            CreateGroupParameter("ANALOG", "Analog Parameter");

            // Declares zero points, matching nPoints.
            CreateIntegerParameter("POINT", "USED", "", 0);
            
            // SetStrings throws if labelArray is null or empty.
            CreateStringArrayParameter("ANALOG", "LABELS", "", labelArray);
           

            return true;
        }

        /// <summary>
        /// Splits the recording into files of at most DATA_MAX_SIZE frames. Example: 150000 frames
        /// gives fileNum 3, two files of 65535 frames and a last one of 18930. The name must end in
        /// a four-character extension such as ".c3d", which is replaced.
        /// </summary>
        public void CreateByC3DFileInfo(string fileName,C3DFileInfo inputC3DFileInfo)
        {
            int channels = inputC3DFileInfo.ChannelNum;
            float frequency = inputC3DFileInfo.Frequency;
            List<string> labelArray = inputC3DFileInfo.LabelArray;
            // An exact multiple of 65535 fills its last file; no frames at all still gives one file.
            int fileNum = (inputC3DFileInfo.Frames - 1) / DATA_MAX_SIZE + 1;
            int lastOne = inputC3DFileInfo.Frames - (fileNum - 1) * DATA_MAX_SIZE;
            Console.WriteLine(" Frequency {0} contains {1} data, needs {2} files,last one is {3} ",frequency,inputC3DFileInfo.Frames,fileNum, lastOne);
            for (int i = 0; i < fileNum; i++)
            {
                int fileIndex = 1 + i;
                String fileNameTemp;
                // A single file keeps the base name; multiple files get "_part1", "_part2" and so
                // on, starting at 1.
                if (fileNum == 1)
                {
                    fileNameTemp = fileName.Substring(0, fileName.Length - 4) + ".c3d";
                }
                else
                {
                    fileNameTemp = fileName.Substring(0, fileName.Length - 4) + "_part"+fileIndex+".c3d";
                }
                int samples,start,end;           
                if (i == fileNum-1)
                {
                    // The last file holds the remainder. The earlier files are full, so end is
                    // always start + samples.
                    samples = lastOne;
                    start = i * DATA_MAX_SIZE;
                    end = inputC3DFileInfo.Frames;
                }
                else
                {
                    samples = DATA_MAX_SIZE;
                    start = i * DATA_MAX_SIZE;
                    end = (i + 1) * DATA_MAX_SIZE;
                }

                // unitArray is passed as null and ignored; units are added below as their own
                // parameter.
                if (Create(fileNameTemp, channels, frequency, samples, labelArray, null))
                {
                    // These parameters must be added after Create, which clears the list, and
                    // before WriteHeaderAndParameters, which sizes the parameter blocks from the
                    // list.
                    CreateStringArrayParameter("ANALOG", "UNITS", "", inputC3DFileInfo.UnitArray);
                    CreateStringArrayParameter("ANALOG", "GAIN", "", inputC3DFileInfo.GainArray);

                    // This method always returns true, so a failure shows up as a thrown exception
                    // rather than this else branch.
                    if (WriteHeaderAndParameters())
                    {
                        if (WriteAnalogData(channels, start, end, inputC3DFileInfo.DataArray))
                        {
                            Close();
                            Console.WriteLine(" Writing C3D File Complete");
                            LogFile.LogMsg(" Writing C3D File Complete");
                        }
                        else
                        {
                            // Error writing to the file
                            Console.WriteLine("Error Writing C3D File Data");
                            LogFile.LogMsg("Error Writing C3D File Data");
                        }
                    }
                    else
                    {
                        // Error writing header
                        Console.WriteLine("Error Writing C3D File Header And Parameter");
                        LogFile.LogMsg("Error Writing C3D File Header And Parameter");
                    }
                }
                else
                {
                    // Error creating file
                    Console.WriteLine("Error Creating C3D File ");
                    LogFile.LogMsg("Error Creating C3D File");
                }
            }

        }

        public Boolean Close()
        {
            // Flushes and releases the stream; Create must have succeeded first, or mFile is null
            // or still points to an earlier file.
            mFile.Close();
            return true;
        }

        /// <summary>
        /// Converts the c3d header structure into a byte array
        /// </summary>
        /// <param name="str">C3DHeader structure to be converted</param>
        /// <returns>byte array of the structure</returns>
        public byte[] getBytes(C3DHEADER str)
        {
            // Marshals the struct into a byte array using its sequential layout. The result is in
            // the machine's little-endian order.
            int size = Marshal.SizeOf(str);
            byte[] arr = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(str, ptr, true);
            Marshal.Copy(ptr, arr, 0, size);
            Marshal.FreeHGlobal(ptr);
            return arr;
        }

        /// <summary>
        /// Converts the c3d parameter header into a byte array
        /// </summary>
        /// <param name="str">C3DPHEADER structure to be converted</param>
        /// <returns>byte array of the structure</returns>
        public byte[] getBytes(C3DPHEADER str)
        {
            int size = Marshal.SizeOf(str);
            byte[] arr = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(str, ptr, true);
            Marshal.Copy(ptr, arr, 0, size);
            Marshal.FreeHGlobal(ptr);
            return arr;
        }

        /// <summary>
        /// Write Header and all the parameter
        /// </summary>
        public bool WriteHeaderAndParameters()
        {
            // With this struct's fields, the parameter header is 4 bytes.
            int pHeaderSize = Marshal.SizeOf(mPheader);
            Console.WriteLine("size of Param PHeader is {0}", pHeaderSize);
            //must be a multiple of 512 bytes
            mPheader.nParamBlocks = (byte) ((pHeaderSize + GetTotalParameterSize()) / 512);
            if (((pHeaderSize + GetTotalParameterSize()) % 512) != 0)
            {
                mPheader.nParamBlocks++;
            }

            // Block 1 is the header and parameters start at block 2, so sample data begins at the
            // block that follows the parameter blocks.
            mHeader.dataStart = (ushort)(mPheader.nParamBlocks + 2);

            // The header struct is shorter than 512 bytes; the zero padding below fills it out to
            // a full block.
            mFile.Write(getBytes(mHeader), 0, Marshal.SizeOf(mHeader));

            byte[] empty = new byte[512 - Marshal.SizeOf(mHeader)];
            for (int i = 0; i < (512 - Marshal.SizeOf(mHeader)); i++)
            {
                empty[i] = 0;
            }
            mFile.Write(empty, 0, 512 - Marshal.SizeOf(mHeader));

            //write all parameter headers
            mFile.Write(getBytes(mPheader), 0, Marshal.SizeOf(mPheader));

            //write all the parameters
            for (int i = 0; i < mParameters.Count; i++)
            {
                // An offset of 0 on the last parameter marks the end of the parameter list.
                if (i == (mParameters.Count - 1))
                {//this has to be done for the last parameter
                    mParameters[i].mOffset = 0;
                }
                mParameters[i].Write(mFile);
            }

            //write fill bytes at end

            byte[] fillByte = { 85 }; // each file needs a parameter 'end' flag
            int realPSize = Marshal.SizeOf(typeof(C3DPHEADER));
            // Pads the parameter section to the block boundary computed above. A fill of 512 means
            // the section already ends on a boundary, so nothing is written.
            int fill = 512 - ((realPSize + GetTotalParameterSize()) % 512);
            if (fill != 512)
            {
                for (int i = 0; i < fill; i++)
                {
                    mFile.WriteByte(fillByte[0]);
                }
            }

            return true;
        }

        /// <summary>
        /// Writes interleaved frames, one 4-byte float per channel for each sample, starting at
        /// index 0.
        /// </summary>
        public bool WriteAnalogData(int channels, int samples, float[][] YDataArray)
        {
            int frameIndex = 0;

            for (int i = 0; i < samples; i++)
            {
                for (int j = 0; j < channels; j++)
                {
                    byte[] value = BitConverter.GetBytes(YDataArray[j][frameIndex]);
                    mFile.Write(value, 0, 4);
                }
                frameIndex++;
            }
            return true;
        }

        /// <summary>
        /// Writes frames start through end-1, with channels interleaved in each frame. Every
        /// channel array must hold at least end samples.
        /// </summary>
        public bool WriteAnalogData(int channels, int start, int end, float[][] YDataArray)
        {
            for (int i = start; i < end; i++)
            {
                for (int j = 0; j < channels; j++)
                {
                    byte[] value = BitConverter.GetBytes(YDataArray[j][i]);
                    mFile.Write(value, 0, 4);
                }
            }
            return true;
        }

        /// <summary>
        /// Used to create a c3d Byte Parameter
        /// </summary>
        /// <param name="gName">name of the group this parameter should be inside</param>
        /// <param name="pName">name of this parameter</param>
        /// <param name="pDescription">description of the parameter</param>
        /// <param name="b">value of the parameter</param>
        /// <returns>true if created, false if error</returns>
        public bool CreateByteParameter(string gName, string pName, string pDescription, byte b)
        {
            //get the group id
            sbyte groupID = GetGroupID(gName);
            // Zero means the group was not found. Group ids start at -1, so a real group id is
            // never 0.
            if (groupID == 0)
            {
                return false;
            }
            // Groups are stored with negative ids and their parameters use the matching positive
            // id.
            groupID = (sbyte)(-groupID);

            CParameter parameter = new CParameter(pName, pDescription, groupID);
            parameter.SetByte(b);
            mParameters.Add(parameter);
            return true;
        }

        /// <summary>
        /// Used to create a c3d Short Parameter
        /// </summary>
        /// <param name="gName">name of the group this parameter should be inside</param>
        /// <param name="pName">name of this parameter</param>
        /// <param name="gDescription">description of the parameter</param>
        /// <param name="s">value of the parameter</param>
        /// <returns>true if created, false if error</returns>
        public bool CreateIntegerParameter(string gName, string pName, string gDescription, Int16 s)
        {
            //get the group id
            sbyte groupID = GetGroupID(gName);
            if (groupID == 0)
            {
                return false;
            }
            groupID = (sbyte)(-groupID);

            CParameter parameter = new CParameter(pName, gDescription, groupID);
            parameter.SetShort(s);
            mParameters.Add(parameter);
            return true;
        }

        /// <summary>
        /// Used to create a c3d Single Parameter
        /// </summary>
        /// <param name="gName">name of the group this parameter should be inside</param>
        /// <param name="pName">name of this parameter</param>
        /// <param name="gDescription">description of the parameter</param>
        /// <param name="f">value of the parameter</param>
        /// <returns>true if created, false if error</returns>
        public bool CreateFloatParameter(string gName, string pName, string gDescription, float f)
        {
            //get the group id
            sbyte groupID = GetGroupID(gName);
            if (groupID == 0)
            {
                return false;
            }
            groupID = (sbyte)(-groupID);

            CParameter parameter = new CParameter(pName, gDescription, groupID);
            parameter.SetFloat(f);
            mParameters.Add(parameter);
            return true;
        }

        public bool CreateStringArrayParameter(string gName, string pName, string gDescription, List<String> sa)
        {
            //get the group id
            sbyte groupID = GetGroupID(gName);
            if (groupID == 0)
            {
                return false;
            }
            groupID = (sbyte)(-groupID);

            CParameter parameter = new CParameter(pName, gDescription, groupID);
            parameter.SetStrings(sa);
            mParameters.Add(parameter);
            return true;
        }

        /// <summary>
        /// Used to create a c3d Group Parameter
        /// </summary>
        /// <param name="gName">name of the group</param>
        /// <param name="gDescription">description of the group</param>
        /// <returns>true if created, false if error</returns>
        public bool CreateGroupParameter(string gName, string gDescription)
        {
            // Takes the next negative group id from NextGroupID.
            CParameter parameter = new CParameter(gName, gDescription);
            mParameters.Add(parameter);
            return true;
        }

        /// <summary>
        /// Gets the group id when passed a group name
        /// </summary>
        /// <param name="gName">name of the group</param>
        /// <returns>positive id if found, 0 if not found</returns>
        private sbyte GetGroupID(string gName)
        {
            // Returns the first group whose name matches exactly, comparing case-sensitively.
            foreach (CParameter p in mParameters)
            {
                if (p.IsGroup() && (p.GetName() == gName))
                {
                    return p.GetId();
                }
            }
            return 0;
        }

        /// <summary>
        /// Gets the total size of all the parameters stored.  Takes into account
        /// the different types of data.
        /// </summary>
        /// <returns>total number of bytes</returns>
        private int GetTotalParameterSize()
        {
            int total = 0;
            foreach (CParameter p in mParameters)
            {
                total += p.GetSize();
            }
            return total;
        }

        /// <summary>
        /// Structure of the C3D file header
        /// </summary>
        public struct C3DHEADER
        {
            public byte pParams; // 1
            public byte key; // 2
            public ushort nPoints; // 3-4
            public ushort nAnalog; // 5-6
            public ushort first3dDataFrame; // 7-8
            public ushort last3dDataFrame; // 9-10
            public ushort maxInterpolationGap; // 11-12
            public float scaleFactor; // 13-16
            public ushort dataStart; //17-18
            public ushort analogSamplesPerFrame; // 19-20
            public float frameRate; //21-24
        };

        /// <summary>
        /// Structure of the C3D Parameter Header
        /// </summary>
        public struct C3DPHEADER
        {
            public ushort reserved;
            public byte nParamBlocks;
            public byte processorType;
        };

        /// <summary>
        /// This nested class is to create a parameter object.  Each parameter has a
        /// Name, Description and Value part.  Each part is written out depending
        /// on the size of the name, size of the description and the data length.
        /// </summary>
        public class CParameter
        {
            /// <summary>
            /// the next group id to give out when CreateGroupParameter is called
            /// </summary>
            public static sbyte NextGroupID;

            /// <summary>
            /// true - the parameter is the "group" parameter in the c3d
            /// false - otherwise
            /// </summary>
            private bool mGroup;

            /// <summary>
            /// the id that the parameter is given, this id should correspond to
            /// the group the parameter is in
            /// </summary>
            private sbyte mID; //signed byte, valid values are from positive to negative numbers

            /// <summary>
            /// name of this parameter
            /// </summary>
            private String mName;

            /// <summary>
            /// byte offset to the next parameter
            /// </summary>
            public short mOffset;

            /// <summary>
            /// description of this parameter
            /// </summary>
            private String mDescription;

            /// <summary>
            /// length of the value of this parameter
            /// </summary>
            private sbyte mDataLength; //1 for byte, 2 for short, 4 for float, -1 for string

            /// <summary>
            /// Max number of characters in a string value
            /// </summary>
            private byte mMaxStringLength;

            //available data types
            /// <summary>
            /// byte value
            /// </summary>
            private byte mBdata;

            /// <summary>
            /// word value
            /// </summary>
            private Int16 mSdata;

            /// <summary>
            /// float value
            /// </summary>
            private float mFdata;

            /// <summary>
            /// array of stiring values
            /// </summary>
            private List<String> mSa;

            /// <summary>
            /// This is the total size in bytes of this parameter
            /// </summary>
            private int mTotalParameterSize;

            /// <summary>
            /// Constructor called when the parameter is a Group
            /// </summary>
            /// <param name="pName">name of the group</param>
            /// <param name="pDescription">description of the group</param>
            public CParameter(String pName, String pDescription)
            {
                // Each record is name length, id, name, 2-byte offset, an optional typed value,
                // then description length and description. The offset counts the bytes from the
                // offset field itself to the next record.
                this.mSa = new List<string>();
                this.mGroup = true;
                this.mName = pName;
                this.mDescription = pDescription;
                this.mID = NextGroupID--; // groups have negative ids
                // The 3 bytes are the 2-byte offset and the 1-byte description length. Example:
                // with "Point Parameter", 15 bytes, the offset is 18.
                this.mOffset = (short)(3 + mUTF8Encoding.GetByteCount(mDescription));
                // The total adds the name-length and id bytes to the offset: 5 + name +
                // description. For "POINT" this is 5 + 5 + 15 = 25.
                this.mTotalParameterSize = 5 + mUTF8Encoding.GetByteCount(mName) + mUTF8Encoding.GetByteCount(mDescription);
            }

            /// <summary>
            /// Constructor called when the parameter is a normal parameter
            /// </summary>
            /// <param name="pName">name of the parameter</param>
            /// <param name="pDescription">description of the parameter</param>
            /// <param name="pID">parameters are assiciated with the group there inside, get the
            /// group id to pass in when creating the parameter</param>
            public CParameter(String pName, String pDescription, sbyte pID)
            {
                this.mSa = new List<string>();
                this.mGroup = false;
                this.mName = pName;
                this.mDescription = pDescription;
                this.mID = pID;
            }

            /// <summary>
            /// Sets the parameter to contain a byte value 
            /// </summary>
            /// <param name="b">byte value</param>
            public void SetByte(byte b)
            {
                this.mDataLength = 1;
                this.mBdata = b;
                // The 5 counts the offset (2), type (1), dimension count (1) and description
                // length (1). For a short with an empty description, the offset is 5 + 2 = 7.
                this.mOffset = (short)(5 + this.mDataLength + mUTF8Encoding.GetByteCount(this.mDescription));
                this.mTotalParameterSize = this.mOffset + 2 + mUTF8Encoding.GetByteCount(this.mName);
            }

            /// <summary>
            /// Sets the parameter to contain a short value
            /// </summary>
            /// <param name="s">short value</param>
            public void SetShort(Int16 s)
            {
                this.mDataLength = 2;
                this.mSdata = s;
                this.mOffset = (short)(5 + this.mDataLength + mUTF8Encoding.GetByteCount(this.mDescription));
                this.mTotalParameterSize = this.mOffset + 2 + mUTF8Encoding.GetByteCount(this.mName);
            }

            /// <summary>
            /// Sets the parameter to contain a Float value
            /// </summary>
            /// <param name="f">Float value</param>
            public void SetFloat(float f)
            {
                this.mDataLength = 4;
                this.mFdata = f;
                this.mOffset = (short)(5 + this.mDataLength + mUTF8Encoding.GetByteCount(this.mDescription));
                this.mTotalParameterSize = this.mOffset + 2 + mUTF8Encoding.GetByteCount(this.mName);
            }

            /// <summary>
            /// Sets the parameter to contain a list of strings
            /// </summary>
            /// <param name="sap">array of strings</param>
            public void SetStrings(List<String> sap)
            {
                // This throws NullReferenceException for both a null and an empty list.
                if (sap == null)
                {
                    throw new NullReferenceException("Set String cannot be null");
                }
                if (sap.Count == 0)
                {
                    throw new NullReferenceException("Set String cannot be 0");
                }

                this.mDataLength = -1;
                int maxLength = 0;
                int sapSize = sap.Count;
                // calculate the max length of the strings
                for (int i = 0; i < sapSize; i++)
                {
                    // Strings are appended, so calling this twice accumulates both lists.
                    this.mSa.Add(sap[i]);
                    maxLength = Math.Max(maxLength, mUTF8Encoding.GetByteCount(sap[i]));
                }
                // The length is cast to a byte; strings longer than 255 UTF-8 bytes would wrap.
                this.mMaxStringLength = (byte)maxLength;
                // The 7 is the offset (2), type (1), two dimension counts (2), the dimension-count
                // byte (1) and description length (1). Example: 3 labels of up to 4 bytes with an
                // empty description give 7 + 12 = 19.
                this.mOffset = (short)(7 + maxLength * sapSize + mUTF8Encoding.GetByteCount(this.mDescription));
                this.mTotalParameterSize = 2 /* for length and location of dataType */ + this.mOffset + mUTF8Encoding.GetByteCount(this.mName);
            }

            /// <summary>
            /// True if the parameter is a group
            /// </summary>
            /// <returns>true if group, false otherwise</returns>
            public bool IsGroup()
            {
                return mGroup;
            }

            /// <summary>
            /// Name of this parameter
            /// </summary>
            /// <returns>name of parameter</returns>
            public String GetName()
            {
                return mName;
            }

            /// <summary>
            /// Id of the parameter
            /// </summary>
            /// <returns>parameter id</returns>
            public sbyte GetId()
            {
                return mID;
            }

            /// <summary>
            /// Total size of this parameter
            /// </summary>
            /// <returns>Size in bytes of this parameter</returns>
            public int GetSize()
            {
                return mTotalParameterSize;
            }

            /// <summary>
            /// Writes this parameter to the FileStream
            /// </summary>
            /// <param name="file">The c3d file to write the parameter to</param>
            public void Write(FileStream file)
            {
                //writing of parameter
                byte nameLength = (byte)mUTF8Encoding.GetByteCount(mName);
                // write name length
                file.WriteByte(nameLength);
                // write id
                file.WriteByte((byte)this.mID);
                // write name
                byte[] name = mUTF8Encoding.GetBytes(mName);
                // The name is written as raw UTF-8 bytes; its byte count must fit in a byte.
                file.Write(name, 0, (int)nameLength);
                //write offset
                byte[] offset = BitConverter.GetBytes(this.mOffset);
                file.Write(offset, 0, 2);
                //parameters are not groups
                if (!IsGroup())
                {
                    byte[] emptyByte = { 0 };
                    byte[] typeByte = { 2 };
                    byte[] backfill = { 0x20 };
                    // The type is written as a signed byte: -1 means character data, and 1, 2 or 4
                    // is the element size.
                    file.WriteByte((byte)this.mDataLength);
                    switch (this.mDataLength)
                    {
                        case -1:
                            byte length = (byte)this.mSa.Count;
                            // A dimension count of 2 describes a character array as string length
                            // × string count.
                            file.WriteByte(typeByte[0]);
                            file.WriteByte(mMaxStringLength);
                            file.WriteByte(length);
                            foreach (string s in mSa)
                            {
                                byte slength = (byte)mUTF8Encoding.GetByteCount(s);
                                byte[] sbyte1 = mUTF8Encoding.GetBytes(s);
                                file.Write(sbyte1, 0, slength);
                                // Each string is padded with spaces to the longest length, so
                                // every string takes exactly mMaxStringLength bytes.
                                for (int i = 0; i < mMaxStringLength - slength; i++)
                                {
                                    file.WriteByte(backfill[0]);
                                }
                            }
                            break;
                        case 1:
                            // A dimension count of 0 marks a scalar value.
                            file.WriteByte(emptyByte[0]);
                            file.WriteByte(this.mBdata);
                            break;
                        case 2:
                            file.WriteByte(emptyByte[0]);
                            byte[] sbyte2 = BitConverter.GetBytes(this.mSdata);
                            file.Write(sbyte2, 0, 2);
                            break;
                        case 4:
                            file.WriteByte(emptyByte[0]);
                            byte[] fbyte = BitConverter.GetBytes(this.mFdata);
                            file.Write(fbyte, 0, 4);
                            break;
                    }
                }
                //write description
                byte descLength = (byte)mUTF8Encoding.GetByteCount(this.mDescription);
                file.WriteByte(descLength);
                if (descLength > 0)
                {
                    byte[] desc = mUTF8Encoding.GetBytes(this.mDescription);
                    file.Write(desc, 0, descLength);
                }
            }
        }

        /// <summary>
        /// Static and declared last. It is initialized before any CParameter runs, because nested
        /// types use it through the outer class's static initializer.
        /// </summary>
        private static Encoding mUTF8Encoding = Encoding.UTF8;
    };
}
