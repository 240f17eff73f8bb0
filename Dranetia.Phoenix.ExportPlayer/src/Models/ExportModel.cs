/*
 * Holds a named export and its clips, and wraps each ClipMetadata in an ExportClipModel in list
 * order when it is built. Callers use the clip list to navigate: they take the first clip, then
 * step forward or back from the current clip by an offset.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.ExportPlayer.DataTypes;

// The Export Model contains what files, render type and start/stop time for
// each file.

namespace Dranetia.Phoenix.ExportPlayer.Models
{
    public class ExportModel : SeObservableObject
    {
        private string _name;
        
        public ExportModel(string name, List<ClipMetadata> clips)
        {
            Name = name;
            // The collection has to exist before AppendClips runs, because that method adds into
            // it.
            Clips = new SynchronizedObservableCollection<ExportClipModel>();
            AppendClips(clips);
        }

        protected void AppendClips(List<ClipMetadata> clips)
        {
            // A null list adds nothing and leaves Clips empty.
            clips?.ForEach(clip => Clips.Add(new ExportClipModel(clip)));
        }
        

        public string Name
        {
            get { return _name; }
            protected set { Set(ref _name, value); }
        }

        public IList<ExportClipModel> Clips { get; }

        internal ExportClipModel GetFirstClip()
        {
            return Clips.Count > 0 ? Clips[0] : null;
        }

        // offset = 1 -- next clip
        // offset = -1 -- previous clip
        internal ExportClipModel GetNextClip(ExportClipModel currentClip, int offset)
        {
            int index = Clips.IndexOf(currentClip);

            // A clip that is not in the list gives null, whatever the offset.
            if (index != -1)
            {
                index += offset;

                // An offset past either end gives null instead of wrapping around; with 3 clips,
                // index 2 plus 1 is 3, which fails the upper bound.
                if (index >= 0 && index <= Clips.Count -1)
                {
                    return Clips[index];
                }
            }

            return null;
        }
    }
}
