/*
 * Wraps an ExportClipModel for a re-export selection list. It passes through the clip's display
 * name and file, and adds a check state that raises change notification through Set.
 */
using System.IO;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.ExportPlayer.Models
{
    public class ReexportClipModel : CommonViewModelBase
    {
        private bool isChecked;

        public ReexportClipModel(ExportClipModel wrappedClip)
        {
            WrappedClip = wrappedClip;
        }

        public string DisplayName
        {
            get { return WrappedClip.DisplayName; }
        }

        public FileInfo FileInfo
        {
            // Null when the wrapped clip has no metadata or when its metadata holds no file.
            get { return WrappedClip.Metadata?.FileInfo; }
        }

        public ExportClipModel WrappedClip { get; }

        public bool IsChecked
        {
            get => isChecked;
            set => Set(ref isChecked, value);
        }
    }
}
