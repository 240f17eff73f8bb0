using System.ComponentModel;

namespace BravaVia.Helpers
{
   
    /// <summary>
    /// NotifyPropertyChanged
    /// </summary>
    public class NotifyPropertyChanged:INotifyPropertyChanged
    {
        /// <summary>
        /// Property Changed Event Notifier
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property Changed Event Notifier
        /// </summary>
        /// <param name="name"></param>
        protected void OnPropertyChanged(string name)
        {
            
            // The null-conditional call copies the handler once, so an unsubscribe on another
            // thread between check and call cannot throw; with no subscribers nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
