using GalaSoft.MvvmLight;

namespace Dranetia.Phoenix.Shared.EventViewer.Models
{
    /// <summary>
    /// A system whose events the viewer shows, with what it needs to ask that system.
    /// </summary>
    public class ConnectedSystemModel : ObservableObject
    {
        private bool _isSelected;

        public string Id { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public string AuthToken { get; set; }

        public string BaseURI { get; set; }

        /// <summary>
        /// The viewer lists the events of the selected systems.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }
    }
}
