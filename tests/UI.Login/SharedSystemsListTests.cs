using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Login;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Login
{
    /// <summary>
    /// The shared (master) systems list: system files in a shared folder are merged into one list and
    /// cached on the workstation; a file that cannot be read is reported by name.
    /// </summary>
    [Collection("ConfigurationFile")]
    public class SharedSystemsListTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test instance, so files from one test never reach another.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "shared-systems-" + Guid.NewGuid().ToString("N"));

        public SharedSystemsListTests()
        {
            Directory.CreateDirectory(_folder);
            // Asked before any file is written; after a successful load the same call answers
            // true.
            SharedSystemsConfigurationHelper.HaveCachedSystemFiles(_folder, false);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static SystemConfigurationModel Site(string address)
        {
            // Every site uses port 443, so a site listed in two files differs in nothing.
            return new SystemConfigurationModel { ServerAddress = address, ServerPort = 443, ServerAlias = address };
        }

        [Fact]
        public async Task SystemFilesOfTheFolder_AreMergedWithoutDuplicates_AndCached()
        {
            // The second address is in both files; the merged list must hold it once, three sites
            // in all.
            SerializationUtils.SerializeToFile(Path.Combine(_folder, "east.xml"), new List<SystemConfigurationModel> { Site("10.0.0.1"), Site("10.0.0.2") }, true);
            SerializationUtils.SerializeToFile(Path.Combine(_folder, "west.xml"), new List<SystemConfigurationModel> { Site("10.0.0.2"), Site("10.0.0.3") }, true);

            var result = await SharedSystemsConfigurationHelper.LoadSharedSystemsListAsync(_folder, null, null, false);

            Assert.Equal(GET_FILES_RESULT.SUCCESS, result.Result);
            // The order across files is not fixed, so the addresses are sorted before comparing.
            Assert.Equal(new[] { "10.0.0.1", "10.0.0.2", "10.0.0.3" }, result.Sites.Select(s => s.ServerAddress).OrderBy(a => a));
            Assert.True(SharedSystemsConfigurationHelper.HaveCachedSystemFiles(_folder, false));
            Assert.True(File.Exists(SharedSystemsConfigurationHelper.GetCacheFileName(Path.Combine(_folder, "west.xml"))));
        }

        [Fact]
        public async Task UnreadableFile_IsNamed_AndAMissingFolderIsNotFound()
        {
            SerializationUtils.SerializeToFile(Path.Combine(_folder, "good.xml"), new List<SystemConfigurationModel> { Site("10.0.0.1") }, true);
            // Cut off in the middle of an element, so reading it fails.
            File.WriteAllText(Path.Combine(_folder, "broken.xml"), "<ArrayOfSystemConfigurationModel><Sys");

            var result = await SharedSystemsConfigurationHelper.LoadSharedSystemsListAsync(_folder, null, null, false);

            // One bad file makes the whole result a deserialize error, yet the good file's site is
            // still returned.
            Assert.Equal(GET_FILES_RESULT.DESERIALIZE_ERROR, result.Result);
            Assert.Equal(new[] { "broken.xml" }, result.CorruptFiles);
            Assert.Single(result.Sites);

            // A folder that does not exist gives FILE_NOT_FOUND rather than an exception.
            var missing = await SharedSystemsConfigurationHelper.LoadSharedSystemsListAsync(Path.Combine(_folder, "nowhere"), null, null, false);
            Assert.Equal(GET_FILES_RESULT.FILE_NOT_FOUND, missing.Result);
        }
    }
}
