using System;
using System.IO;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Serialization;
using Dranetia.Phoenix.DataTypes.Enum;
using Xunit;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.Tests.Communication
{
    /// <summary>
    /// The machine's WorkstationData.xml, written the way the client writes it and put back as it was afterwards.
    /// </summary>
    public sealed class WorkstationDataFile : IDisposable
    {
        /// <summary>
        /// Used as the xUnit collection name, so every test touching the file is serialised.
        /// </summary>
        public const string COLLECTION = "WorkstationData.xml";

        private readonly string _path = Path.Combine(CommonDirectories.CommonAppDataFolder, "WorkstationData.xml");
        private readonly byte[] _original;

        public WorkstationDataFile()
        {
            // null records that no file existed, so Dispose deletes rather than restores.
            _original = File.Exists(_path) ? File.ReadAllBytes(_path) : null;
        }

        public void Write(WorkstationModeOption mode, string assemblyPath)
        {
            var repository = new WorkstationDataRepository();
            // Only the mode, path and shutdown flag change; other loaded fields are saved back as
            // they were.
            var data = repository.Load();
            data.WorkstationMode = mode;
            data.AssemblyPath = assemblyPath;
            data.DidUserInitiateShutdown = false;
            repository.Save();
        }

        public void Dispose()
        {
            // The original bytes are written back unchanged; a file the test created is removed.
            if (_original != null)
            {
                File.WriteAllBytes(_path, _original);
            }
            else if (File.Exists(_path))
            {
                File.Delete(_path);
            }
        }
    }

    /// <summary>
    /// The file is machine-wide, so tests in this collection never run in parallel.
    /// </summary>
    [CollectionDefinition(WorkstationDataFile.COLLECTION, DisableParallelization = true)]
    public class WorkstationDataCollection
    {
    }
}
