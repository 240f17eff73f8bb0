/*
 * Supplies design-time data: an export named by a literal string with two literal clips, so views
 * bound to Export have content without any file being loaded.
 */
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;

namespace Dranetia.Phoenix.ExportPlayer.Design
{
    public class DesignExportPlaylistViewModel : CommonViewModelBase
    {
        #region Fields

        private ExportModel _export;

        #endregion

        #region Constructor

        public DesignExportPlaylistViewModel()
        {
            Export = new ExportModel("Interesting casino event", new List<ClipMetadata>
            {
                new ClipMetadata
                {
                    // Each clip sets only a name, start and end times and an rtsp URL. FileInfo,
                    // the audio fields and the data source ids stay null or false, and
                    // RenderPipeline stays Standard.
                    Name = "Robert DiNero in casino",
                    StartTime = new DateTime(1990, 10, 17, 11, 5, 4),
                    EndTime = new DateTime(1990, 10, 17, 11, 8, 33),
                    VideoUrl = "rtsp://clip1.example"
                },
                new ClipMetadata
                {
                    Name = "James Woods in casino",
                    StartTime = new DateTime(1990, 10, 17, 13, 22, 14),
                    EndTime = new DateTime(1990, 10, 17, 11, 56, 20),
                    VideoUrl = "rtsp://clip2.example"
                }
            });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Changes go through the base class Set helper with the backing field.
        /// </summary>
        public ExportModel Export { get => _export; set => this.Set(ref _export, value); }

        #endregion
    }
}
