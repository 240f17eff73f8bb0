using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Disk;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Maps.Icons;
using Dranetia.Serenity.Enums;
using System;

namespace Dranetia.Phoenix.Maps.Models
{
    /// <summary>
    /// The model used for displaying a MapDrawing in the list
    /// </summary>
    public class MapDrawingModel : NotifyPropertyChangedBase, IMapResource
    {
        private string _name;
        private string _originalName;
        private string _newImageFilePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapDrawingModel"/> class.
        /// </summary>
        public MapDrawingModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapDrawingModel"/> class.
        /// </summary>
        /// <param name="id">MapDrawing's id.</param>
        /// <param name="name">MapDrawing's name.</param>
        /// <param name="provider">MapDrawing's provider.</param>
        /// <param name="imageType">MapDrawing's image type.</param>
        /// <param name="actions">All the actions and deps for performing map drawing actions.</param>
        /// <param name="numberOfCameras">MapDrawing's number of cameras.</param>
        public MapDrawingModel(string id, string name, string provider, DrawingImageType imageType, IDrawingActions actions, int numberOfCameras = 0)
        {
            // The name passed in is the saved baseline, so a fresh model starts with IsDirty
            // false.
            _originalName = name;
            ID = id;
            Name = name;
            Provider = provider;
            DrawingActions = actions;
            ImageType = imageType;
            NumberOfCameras = numberOfCameras;
        }

        string IMapResource.Id => ID;

        /// <summary>
        /// Gets or sets the name of the map drawing
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // IsDirty is computed, so it is raised by hand whenever one of its inputs changes.
                if (Set(ref _name, value))
                {
                    NotifyPropertyChanged(nameof(IsDirty));
                }
            }
        }

        /// <summary>
        /// Gets a value for this map resource
        /// </summary>
        public MapResourceType ResourceType => MapResourceType.Drawing;

        public IconTargetType MapIconTargetType => IconTargetType.Drawing;

        public string ID { get; set; }
        public string Provider { get; set; }
        public DrawingImageType ImageType { get; set; }
        public int NumberOfCameras { get; }

        /// <summary>
        /// All contextual icon/image actions
        /// </summary>
        public IDrawingActions DrawingActions { get; }

        /// <summary>
        /// Flags whether a drawing is a world map
        /// </summary>
        public bool IsWorldMap => Provider.Equals("esri", StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// Ordinal comparison; a name differing only in case counts as changed.
        /// </summary>
        public bool HasNameChanged => !string.Equals(_name, _originalName);
        /// <summary>
        /// Any non-empty pending path counts as a change, even if it names the current image.
        /// </summary>
        public bool HasImageFileChanged => !NewImageFilePath.IsNullOrEmpty();
        public bool IsDirty => HasNameChanged || HasImageFileChanged;

        public string NewImageFilePath
        {
            get => _newImageFilePath;
            set
            {
                if (Set(ref _newImageFilePath, value))
                {
                    NotifyPropertyChanged(nameof(IsDirty));
                }
            }
        }

        /// <summary>
        /// Makes the current name the new baseline, so HasNameChanged turns false without touching
        /// Name.
        /// </summary>
        public void OnDrawingNameSaved()
        {
            _originalName = _name;
            NotifyPropertyChanged(nameof(IsDirty));
        }

        public void OnImageFileSaved()
        {
            // Clearing the path goes through the setter, which raises IsDirty.
            NewImageFilePath = null;
        }

        public void DiscardChanges()
        {
            // Falls back to the current name when no baseline was ever set, as with the
            // parameterless constructor.
            Name = _originalName ?? _name;
            NewImageFilePath = null;
        }

        public override string ToString() => Name;
    }
}
