using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Infrastructure;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.Modules;
using Dranetia.Phoenix.ExportPlayer.Services.App;
using Dranetia.Phoenix.ExportPlayer.Services.FileParser;
using Dranetia.Phoenix.ExportPlayer.Services.FileParser.Parsers;
using Unity;
using Xunit;

namespace Dranetia.Phoenix.Tests.ExportPlayer
{
    /// <summary>
    /// Opening an export: the parsers and the zip model build the clip list, as the player's modules join them.
    /// </summary>
    public class OpenExportTests : IDisposable
    {
        private static readonly DateTime Recorded = new DateTime(2016, 3, 1, 1, 16, 59, DateTimeKind.Utc);

        private readonly ExportFiles _files = new ExportFiles();
        private readonly IUnityContainer _container = new UnityContainer();

        public OpenExportTests()
        {
            // As App.RunApplication: the service locator is set and the player's own module registered.
            var bootstrapper = new Bootstrapper(_container);
            // Without the player's module the Resolve calls below find none of its services.
            bootstrapper.RegisterModule<Primary>();
        }

        public void Dispose()
        {
            _files.Dispose();
        }

        private string PlaylistZip(string name)
        {
            // The camera name before "@" becomes the clip's display name.
            string clip1 = _files.Mkv("Lobby@2016-03-01T01_16_59Z.mkv", TimeSpan.FromSeconds(90), Recorded, withAudio: true);
            string clip2 = _files.Mkv("Door@2016-03-01T01_20_00Z.mkv", TimeSpan.FromSeconds(30), Recorded, withAudio: false);
            // The playlist's order decides the clip order; GetNextClip follows it and returns null
            // after the last.
            string playlist = _files.Text("export.m3u", "Lobby@2016-03-01T01_16_59Z.mkv\nDoor@2016-03-01T01_20_00Z.mkv\n");
            return _files.Zip(name, playlist, clip1, clip2);
        }

        [Fact]
        public void ZipExportOpensAsClipListFromItsPlaylist()
        {
            var factory = _container.Resolve<IExportModelFactory>();
            using (ExportZipFileModel export = factory.CreateExportZipFileModel(new FileInfo(PlaylistZip("Casino.zip"))))
            {
                export.Load();

                Assert.True(export.IsLoadSuccessful);
                Assert.False(export.IsEncrypted);
                Assert.Equal("Casino", export.Name);
                Assert.Equal(new[] { "Lobby", "Door" }, export.Clips.Select(c => c.DisplayName));
                Assert.Equal(new DateTime(2016, 3, 1, 1, 16, 59, DateTimeKind.Utc), export.Clips[0].DisplayStartTime);
                Assert.Equal(TimeSpan.FromSeconds(90), export.Clips[0].ClipDuration);
                Assert.True(export.Clips[0].Metadata.HasAudio);
                Assert.False(export.Clips[1].Metadata.HasAudio);
                Assert.Same(export.Clips[1], export.GetNextClip(export.Clips[0], 1));
                Assert.Null(export.GetNextClip(export.Clips[1], 1));
                // The zip has no signature, so tamper validation reports it missing rather than
                // failing.
                Assert.Equal(ExportZipFileModel.TamperValidationResult.SignatureMissing, export.IsSignatureValid);
            }
        }

        [Fact]
        public void UnloadingOneExportKeepsTheFilesOfAnother()
        {
            var factory = _container.Resolve<IExportModelFactory>();
            // Both models open the same zip; unloading the first must not delete the files the
            // second extracted.
            using (ExportZipFileModel first = factory.CreateExportZipFileModel(new FileInfo(PlaylistZip("First.zip"))))
            using (ExportZipFileModel second = factory.CreateExportZipFileModel(new FileInfo(_files.PathOf("First.zip"))))
            {
                first.Load();
                second.Load();
                Assert.True(second.IsLoadSuccessful);

                first.Unload();

                Assert.True(File.Exists(second.Clips[0].Metadata.FileInfo.FullName));
            }
        }

        [Fact]
        public void ClipFileNamedOnTheCommandLineIsParsed()
        {
            _files.Mkv("fisheye.mkv", TimeSpan.FromSeconds(10), Recorded, withAudio: false);
            string json = _files.Text("clips.json",
                "{\"clips\":[" +
                "{\"fileName\":\"fisheye.mkv\",\"renderType\":\"fisheye\",\"startTime\":\"2016-03-01T01:16:59Z\",\"endTime\":\"2016-03-01T01:17:09Z\",\"audio_data_source_id\":\"a1\"}," +
                "{\"name\":\"Remote\",\"videoUrl\":\"rtsp://camera/video\",\"renderType\":\"evolution\",\"startTime\":\"2016-03-01T02:00:00Z\",\"endTime\":\"2016-03-01T02:01:00Z\",\"video_data_source_id\":\"v2\"}]}");

            // As App.OnStartup: name, creation time and the clip file of a re-export.
            var launchParams = new LaunchParams(new[] { "Casino", "2016-03-02T10:00:00Z", json }, new JsonClipFileParser(null));

            Assert.False(launchParams.StandAloneMode);
            Assert.Equal("Casino", launchParams.ExportName);
            Assert.Equal(2, launchParams.Clips.Count);
            ClipMetadata first = launchParams.Clips[0];
            // fileName is resolved against the folder of clips.json.
            Assert.Equal(_files.PathOf("fisheye.mkv"), first.FileInfo.FullName);
            Assert.Equal(ClipMetadata.RenderType.Fisheye, first.RenderPipeline);
            // An audio_data_source_id marks the clip as having audio.
            Assert.True(first.HasAudio);
            Assert.Equal(TimeSpan.FromSeconds(10), first.EndTime - first.StartTime);
            ClipMetadata second = launchParams.Clips[1];
            Assert.Equal("rtsp://camera/video", second.VideoUrl);
            Assert.Equal(ExportType.Evolution, second.GetExportType());
            // A clip with only a URL takes its display name from "name".
            Assert.Equal("Remote", new ExportClipModel(second).DisplayName);
        }

        [Fact]
        public async Task SingleMkvFileOpensAsOneClipAtItsRecordingTime()
        {
            string mkv = _files.Mkv("clip.mkv", TimeSpan.FromMilliseconds(2500), Recorded, withAudio: true);
            var parser = _container.Resolve<IFileParser>();

            await parser.Open(new FileInfo(mkv));

            ClipMetadata clip = Assert.Single(parser.Clips);
            Assert.Equal(Recorded, clip.StartTime);
            // The end time is the recording time plus the header's 2500 ms duration.
            Assert.Equal(Recorded.AddMilliseconds(2500), clip.EndTime);
            Assert.True(clip.HasAudio);
            Assert.Equal(ExportType.Default, clip.GetExportType());
        }

        [Fact]
        public async Task EmptyOrUnreadableFilesDoNotOpen()
        {
            var factory = _container.Resolve<IExportModelFactory>();
            // A zero-length file named .zip fails to load and leaves the clip list empty.
            using (ExportZipFileModel empty = factory.CreateExportZipFileModel(new FileInfo(_files.Text("empty.zip", string.Empty))))
            {
                empty.Load();
                Assert.False(empty.IsLoadSuccessful);
                Assert.Empty(empty.Clips);
            }

            // A zip without a playlist has no clips to show.
            using (ExportZipFileModel noPlaylist = factory.CreateExportZipFileModel(new FileInfo(_files.Zip("noplaylist.zip", _files.Text("readme.txt", "x")))))
            {
                noPlaylist.Load();
                Assert.False(noPlaylist.IsLoadSuccessful);
            }

            var parser = _container.Resolve<IFileParser>();
            // Content that isn't Matroska raises InvalidDataException rather than giving an empty
            // clip.
            await Assert.ThrowsAsync<InvalidDataException>(() => parser.Open(new FileInfo(_files.Text("broken.mkv", "not a video"))));
            Assert.Throws<Exception>(() => new LaunchParams(new[] { "only", "two" }, new JsonClipFileParser(null)));
        }

        [Fact]
        public void EncryptedExportOpensOnlyWithItsPassword()
        {
            string encrypted = _files.Encrypt(PlaylistZip("plain.zip"), "Secret.zip", "letmein");
            var factory = _container.Resolve<IExportModelFactory>();
            using (ExportZipFileModel export = factory.CreateExportZipFileModel(new FileInfo(encrypted)))
            {
                Assert.True(export.RefreshIsEncrypted());

                // A failed load with a wrong password leaves the model usable for a later load
                // with the right one.
                export.Load("wrong password");
                Assert.False(export.IsLoadSuccessful);

                export.Load("letmein");
                Assert.True(export.IsLoadSuccessful);
                Assert.Equal(2, export.Clips.Count);
            }
        }
    }
}
