// Stand-in for the outside recording library's database records (namespace Base): the session
// details that HPFFileManager stores in a recording's header.
namespace Base
{
    public class DBTestRun
    {
        public DBTestRun()
        {
        }

        public DBTestRun(string testRunName, string testConfigName, long testRunId, long subjectId, long operatorId)
        {
            TestRunName = testRunName;
            TestConfigName = testConfigName;
            TestRunID = testRunId;
            SubjectID = subjectId;
            OperatorID = operatorId;
        }

        public string TestRunName { get; set; } = "";
        public string TestConfigName { get; set; } = "";
        public long TestRunID { get; set; }
        public long SubjectID { get; set; }
        public long OperatorID { get; set; }
    }

    public class DBSetRun
    {
        public DBSetRun()
        {
        }

        public DBSetRun(string setRunName, long setRunId)
        {
            SetRunName = setRunName;
            SetRunID = setRunId;
        }

        public string SetRunName { get; set; } = "";
        public long SetRunID { get; set; }
    }

    public class DBRepRun
    {
        public DBRepRun()
        {
        }

        public DBRepRun(string repRunName, long repRunId)
        {
            RepRunName = repRunName;
            RepRunID = repRunId;
        }

        public string RepRunName { get; set; } = "";
        public long RepRunID { get; set; }
    }
}
