/*
 * Pairs an already-created ExportClipModel with observable display state: thumbnail, loading flag,
 * data source and clip collection. Each setter raises a change notification only when the value
 * actually changes. IsRecordingAvailable is derived: it is recalculated when Clips changes or when
 * IsLoading turns false, and becomes true only when a DataSource is set and Clips holds at least
 * one item. Setting DataSource alone does not recalculate it.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Cell.Models;

namespace Dranetia.Phoenix.UI.Exports
{
    //Class used to hold SerDataSource for ExportClip
    //Because ExportClip to represent an export is already created at a early stage this class is a match made create
    //for when we need to attach a TimebasedVersion to it
    public class ExportClipSerDataModel : SeObservableObject
    {
        private ImageSource _thumbnail;
        private bool _isLoading;
        private readonly ExportClipModel _exportClipModel;
        private IReadOnlyCollection<IClipModel> _clips;
        private DataSourceViewModel _dataSource;
        /// <summary>
        /// Starts true, so the flag reads available until the first recalculation.
        /// </summary>
        private bool _isRecordingAvailable = true;
        public ExportClipSerDataModel(ExportClipModel exportClipModel)
        {
            _exportClipModel = exportClipModel;
        }

        public ExportClipModel ExportClipModel => this._exportClipModel;

        public ImageSource Thumbnail
        {
            get { return this._thumbnail; }
            set
            {
                if (this._thumbnail != value)
                {
                    this._thumbnail = value;
                    this.NotifyPropertyChanged("Thumbnail");
                }
            }
        }

        public bool IsLoading
        {
            get { return this._isLoading; }
            set
            {
                if (this._isLoading != value)
                {
                    this._isLoading = value;
                    this.NotifyPropertyChanged("IsLoading");

                    // Recalculates only on the transition to not loading, so the flag reflects the
                    // DataSource and Clips present when loading ends.
                    if (!_isLoading)
                    {
                        SetIsRecordingAvailable();
                    }
                }
            }
        }
        //Relevant Data Source containing Start and End Time
        public DataSourceViewModel DataSource
        {
            get { return this._dataSource; }
            set
            {
                if (this._dataSource != value)
                {
                    this._dataSource = value;
                    this.NotifyPropertyChanged("DataSource");
                }
            }
        }

        public IReadOnlyCollection<IClipModel> Clips
        {
            get { return this._clips; }
            set
            {
                // Compares by reference, so assigning a different collection with the same items
                // still notifies and recalculates.
                if (this._clips != value)
                {
                    this._clips = value;
                    this.NotifyPropertyChanged("Clips");

                    SetIsRecordingAvailable();
                }
            }
        }

        public bool IsRecordingAvailable
        {
            get => this._isRecordingAvailable;
            set
            {
                if(this._isRecordingAvailable != value)
                {
                    this._isRecordingAvailable = value;
                    this.NotifyPropertyChanged("IsRecordingAvailable");
                }
            }
        }
        private void SetIsRecordingAvailable()
        {
            // Example: DataSource set and Clips empty gives false; DataSource set and two clips
            // gives true; no DataSource gives false regardless of Clips.
            IsRecordingAvailable = DataSource != null && Clips != null && Clips.Count > 0;
        }
    }
}
