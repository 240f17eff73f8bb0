using GalaSoft.MvvmLight;

namespace Dranetia.Phoenix.Common.Components.ObjectDetectionDesignerControl.Models
{
    /// <summary>
    /// One shape of the object detection designer (a zone or a line), drawn at ScaleFactor times its
    /// designed size.
    /// </summary>
    public class ObjectDetectionItemModel : ObservableObject
    {
        private double _scaleFactor = 1.0;

        public ObjectDetectionItemModel(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }

        public string Name { get; }

        public double ScaleFactor
        {
            get => _scaleFactor;
            set => Set(ref _scaleFactor, value);
        }
    }
}
