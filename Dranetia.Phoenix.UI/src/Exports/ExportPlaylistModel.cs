/*
 * Serializable, observable playlist of export clips, with a helper that compares two playlists by
 * content rather than by reference. A null playlist, a null clip collection and an empty one all
 * count as the same empty playlist when compared.
 */
using System.Runtime.Serialization;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.UI.Exports
{
    [DataContract]
    public class ExportPlaylistModel : SeObservableObject
    {
        #region Members
        ExportClipsObservableCollection _clips = new ExportClipsObservableCollection();
        #endregion Members

        public ExportPlaylistModel()
        {
        }

        [DataMember]
        public ExportClipsObservableCollection Clips
        {
            get { return _clips; }
            // Only replacing the collection with a different instance raises Clips; adding or
            // removing items in place does not go through this setter.
            set { if (_clips != value)
                {
                    _clips = value;
                    NotifyPropertyChanged("Clips");
                }
            }
        }

        /// <summary>
        /// Empties the existing collection in place; does nothing when Clips has been set to null.
        /// </summary>
        internal void Clear()
        {
            if (Clips != null)
            {
                Clips.Clear();
            }
        }

        /// <summary>
        /// Example: a null playlist and one with zero clips are equivalent, since both count as
        /// empty. Two playlists holding the same clips in a different order are not, because clips
        /// are compared pairwise by index.
        /// </summary>
        internal static bool IsEquivalent(ExportPlaylistModel playlist1, ExportPlaylistModel playlist2)
        {
            if (playlist1 == playlist2)
            {
                return true;
            }
            bool playlist1IsEmpty = IsEmptyPlaylist(playlist1);
            bool playlist2IsEmpty = IsEmptyPlaylist(playlist2);
            if (playlist1IsEmpty && playlist2IsEmpty)
            {
                return true;
            }
            if (playlist1IsEmpty || playlist2IsEmpty)//one is null or empty and the other isn't...
            {
                return false;
            }

            //both playlists are not null and not empty...

            if (playlist1.Clips.Count != playlist2.Clips.Count)
            {
                return false;
            }

            for (int clipIndex = 0; clipIndex <= playlist1.Clips.Count - 1; clipIndex++)
            {
                ExportClipModel clip1 = playlist1.Clips[clipIndex];
                ExportClipModel clip2 = playlist2.Clips[clipIndex];
                if (ExportClipModel.IsEquivalent(clip1,clip2) == false)
                {
                    return false;
                }
            }

            return true;
        }

        private static bool IsEmptyPlaylist(ExportPlaylistModel playlist)
        {
            if (playlist == null || playlist.Clips == null || playlist.Clips.Count == 0)
            {
                return true;
            }
            return false;
        }
    }
}
