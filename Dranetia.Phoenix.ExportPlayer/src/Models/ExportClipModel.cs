using System;
using System.Diagnostics;
using System.IO;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.ExportPlayer.DataTypes;

// The ClipModel contains a file name, render type and start/stop time. 

namespace Dranetia.Phoenix.ExportPlayer.Models
{
    [DebuggerDisplay("{DisplayName}")]
    public class ExportClipModel : SeObservableObject
    {
        #region Fields

        private DateTime? _displayStartTime;

        private string _displayName;

        private int _cellsViewingCount;
        #endregion

        #region Properties

        public string DisplayName
        {
            get { return _displayName; }
            private set { Set(ref _displayName, value); }
        }

        public DateTime? DisplayStartTime
        {
            get { return _displayStartTime; }
            private set { Set(ref _displayStartTime, value); }
        }

        public ClipMetadata Metadata { get; private set; }

        #endregion

        #region Constructors
        public ExportClipModel(ClipMetadata metadata)
        {
            Metadata = metadata;

            if (metadata.VideoUrl != null)
            {
                DisplayName = metadata.Name;
                DisplayStartTime = metadata.StartTime;
            }
            else
            {
                ParseDisplayPropertiesFromFilename();
            }

        
        }
        #endregion

        public bool Exists => Metadata.VideoUrl != null || Metadata.AudioUrl != null || Metadata.FileInfo.Exists;

        public Uri VideoUri
        {
            get
            {
                if (Metadata.FileInfo == null)
                {
                    return new Uri(Metadata.VideoUrl);
                }
                else
                {
                    return new FileUri(Metadata.FileInfo.FullName);
                }
            }
        }

        public Uri AudioUri
        {
            get
            {
                if (Metadata.FileInfo == null)
                {
                    return new Uri(Metadata.AudioUrl);
                }
                else
                {
                    return new FileUri(Metadata.FileInfo.FullName);
                }
            }
        }

        public int CellsViewingCount
        {
            get { return _cellsViewingCount; }
            set
            {
                if (_cellsViewingCount != value)
                {
                    _cellsViewingCount = value;
                    NotifyPropertyChanged(nameof(CellsViewingCount));
                }
            }
        }

        public TimeSpan ClipDuration => Metadata.EndTime - Metadata.StartTime;


        #region Private Methods

        /// <summary>
        /// Standard file names will be of the form [file][@D@T@Z].mkv
        /// Ex: myfile@2016-03-01T01_16_59Z.mkv
        /// For the filenames that are of the standard form,
        /// add the display name (t he part before @) and add a StartTimeString
        /// (the part after @).
        /// Otherwise, just use the part before the extension as the Display Name.
        /// Format of standard names with respect to time should be:
        /// YYYY-MM-DDTHH_mm_ssZ
        /// (generally the system restricts different chars, so ':' is replaced with '_')
        /// The Z is to indicate UTC, but since all the digits are still in order,
        /// we can still sort properly in a text list.
        /// </summary>
        private void ParseDisplayPropertiesFromFilename()
        {
            string startTimeString = null;
            DateTime? startTime = null;
            int sepIndex;

            string[] parts = Metadata.FileInfo.Name.Split('@');
            if (parts.Length < 2)
            {
                // Use the filename with its extension removed (if any)
                startTimeString = Metadata.FileInfo.NameWithoutExtension();
            }
            else
            {
                startTimeString = parts[0];
                string timePart = parts[parts.Length - 1];
                for (int i = 1; i < parts.Length - 1; ++i)
                {
                    startTimeString += '@' + parts[i];
                }

                timePart = timePart.RemoveFileExtension();
                sepIndex = timePart.IndexOf('Z');
                if (sepIndex > 0 && sepIndex < timePart.Length - 1)
                {
                    timePart = timePart.Remove(sepIndex+1);
                }

                sepIndex = timePart.IndexOf('T');
                if (sepIndex >= 0 && timePart.Length >= sepIndex + 5)
                {
                    timePart = timePart.Substring(0, sepIndex) + timePart.Substring(sepIndex).Replace('_', ':');
                }
                DateTime time;
                if (DateTime.TryParse(timePart, out time))
                {
                    startTime = time.ToUniversalTime();
                }
            }

            DisplayName = startTimeString;
            DisplayStartTime = startTime;
        }
        #endregion
    }


}
