using System.IO;
using System.Xml.Serialization;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.Common.Serialization
{
    /// <summary>
    /// Reads and writes WorkstationData.xml in the common application data folder.
    /// </summary>
    public class WorkstationDataRepository : IWorkstationDataRepository
    {
        private const string FILE_NAME = "WorkstationData.xml";
        /// <summary>
        /// Built once for all instances, since building an XmlSerializer is costly.
        /// </summary>
        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(WorkstationData));
        private readonly object _sync = new object();

        private WorkstationData _workstationData;

        /// <summary>
        /// The workstation's data, read from the file on first use.
        /// </summary>
        public WorkstationData WorkstationData
        {
            get
            {
                lock (_sync)
                {
                    // Monitor locks are reentrant, so Load can take _sync again here.
                    return _workstationData ?? Load();
                }
            }
            private set => _workstationData = value;
        }

        private static string FilePath => Path.Combine(CommonDirectories.CommonAppDataFolder, FILE_NAME);

        /// <summary>
        /// Reads the file again; without a file the data is new and empty.
        /// </summary>
        public WorkstationData Load()
        {
            lock (_sync)
            {
                if (File.Exists(FilePath))
                {
                    using (var stream = File.OpenRead(FilePath))
                    {
                        // A malformed file throws here and the previous data stays.
                        WorkstationData = (WorkstationData)_serializer.Deserialize(stream);
                    }
                }
                else
                {
                    WorkstationData = new WorkstationData();
                }
                return WorkstationData;
            }
        }

        public void Save()
        {
            lock (_sync)
            {
                // Before any load there is nothing to write; the getter would otherwise read the
                // file only to write it back.
                if (_workstationData == null)
                {
                    return;
                }

                Directory.CreateDirectory(CommonDirectories.CommonAppDataFolder);
                // File.Create empties an existing file before writing.
                using (var stream = File.Create(FilePath))
                {
                    _serializer.Serialize(stream, WorkstationData);
                }
            }
        }
    }
}
