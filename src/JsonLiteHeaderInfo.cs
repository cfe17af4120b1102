using System;
using System.Collections.Generic;
using DF;

namespace RenveVo
{
    /// <summary>
    /// JSON Lite Header
    /// </summary>
    public class JsonLiteHeaderInfo
    {
        public HPFInterface.GenericHeader GenericHeader { get; set; }

        /// <summary>
        /// Introduced as part of HPF init
        /// </summary>
        public int CreatorId { get; set; }

        /// <summary>
        /// Version of the file, as read from the file. This parameter is only available when reading an HPF file.
        /// </summary>
        public long Version { get; set; }

        /// <summary>
        /// Only available when the Read/Write mode are set to Read/Write. HPF files do not buffer on the fly, all
        /// writes are made to the file after the data aquisition session is complete - the stop method is called.
        /// </summary>
        public long IndexChunkOffset { get; set; }

        //general informaiton for the reports
        /// <summary>
        /// date and time of the recording
        /// </summary>
        public String RecordingDate { get; set; }

        /// <summary>
        /// Name of the test (dubbed a 'trial' in the code the code interface in an effort to make the overall system behavior more clear),
        /// all the higher levels are optional to both tell the user what is being tested and to make overall data storage easier/smarter for the 
        /// scientists conducting the experiment
        /// </summary>
        public long TestRunID { get; set; }

        /// <summary>
        /// Name of the test run (see above)
        /// </summary>
        public String TestRunName { get; set; }

        /// <summary>
        /// ID of the set run (see above)
        /// </summary>
        public long SetRunID { get; set; }

        /// <summary>
        /// Name of the set run (see above)
        /// </summary>
        public String SetRunName { get; set; }

        /// <summary>
        /// Unique ID of the repetition run (see above). Note that all the IDs have a specific relationship, and that scientists that want to keep track of experiments
        /// need to make sure the IDs are NOT wiped out in the database.  Although the IDs can be made unique in the database, it still needs to be maintained
        /// the way the software interacts with the user, and if IDs for Test Run Sets is randomized, that portion must be removed as well.
        /// </summary>
        public long RepRunID { get; set; }
        
        /// <summary>
        /// Name of the rep run (see above)
        /// </summary>
        public String RepRunName { get; set; }
        
        /// <summary>
        /// Name of the 'protocol' meaning basically the name of the setup for the sensors and hardware when running the experiment (see above)
        /// </summary>
        public String TestConfigName { get; set; }

        /// <summary>
        /// Unique ID of the subject - a user rather than a person, can have multiple subjects per person, as well as subject is the interface name, person is the 'archival' name
        /// </summary>
        public long SubjectID { get; set; }
        /// <summary>
        /// Name of the subject.
        /// </summary>
        public String SubjectName { get; set; }

        /// <summary>
        /// ID of the operator of the software, although additional users never make the leap to the data this is for future-proof. Also, AnalyticsPro is normally assumed
        /// to be single user although the database is easily hacked/prep'ed into a single database for multiple users.
        /// </summary>
        public long OperatorID { get; set; }
        
        /// <summary>
        /// Name of the operator as included in the file.
        /// </summary>
        public String OperatorName { get; set; }

        /// <summary>
        /// Unique string provided by the user for all the stuff the higher media doesn't cover - notes and explanations are included here
        /// </summary>
        public String Comments { get; set; }

        /// <summary>
        /// a collection of ChannelInfo presented in the Channel order ascending
        /// Each channel written as "Name","Unit"......
        /// </summary>
        public List<JsonLiteChannelInfo> ChannelInfoList { get; set; }

        ///the maximum # of channels in Josn file
        public int ChannelSum { get ; set; }

        /// <summary>
        /// offset in file to start of data
        /// </summary>
        public Int32 DataOffset { get; set; }


        /// <summary>
        /// Print channel msg
        /// </summary>
        public void print()
        {
            Console.WriteLine("Version:{0},CreatorID:{1},OperatorName:{2},RepRunName:{3},Comments:{4}",
                Version, CreatorId, OperatorName, RepRunName, Comments);
            foreach (JsonLiteChannelInfo i in ChannelInfoList)
            {
                i.print();
            }
        }
    }
}
