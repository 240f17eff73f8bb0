/*
 * Holds an export estimate for binding: its size, whether it is too large, the clips it covers and
 * their total length, each raising change notification through Set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Exports
{
    public class ExportEstimateModel : SeObservableObject
    {
        /// <summary>
        /// A new model reads as an empty estimate with zero size, not too large and zero length;
        /// NewExportClips stays null until assigned.
        /// </summary>
        public ExportEstimateModel()
        {
            Size = 0;
            TooLarge = false;
            ClipLength = new TimeSpan();
        }

        private int _size;
        private bool _tooLarge;
        private List<ISerNewExportClip> _newExportClips;
        private TimeSpan _clipLength;

        public List<ISerNewExportClip> NewExportClips
        {
            get { return _newExportClips; }
            set { Set(ref _newExportClips, value); }
        }

        /// <summary>
        /// Only Size and TooLarge carry DataMember.
        /// </summary>
        [DataMember]
        public int Size
        {
            get { return _size; }
            set
            {
                Set(ref _size, value);
            }
        }

        [DataMember]
        public bool TooLarge
        {
            get { return _tooLarge; }
            set
            {
                Set(ref _tooLarge, value);
            }
        }

        public TimeSpan ClipLength
        {
            get { return _clipLength; }
            set
            {
                Set(ref _clipLength, value);
            }
        }
    }
}
