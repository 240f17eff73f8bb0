using System.Collections.Generic;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// An entry of the source list's saved filter menu; the filter entries (current, default,
    /// saved) wrap the filter the workspace manager stores.
    /// </summary>
    public class SavedFilterModel : SeObservableObject
    {
        private bool _isSelectable = true;

        public SavedFilterModel(ISerSavedFilter serSavedFilter)
        {
            Type = SavedFilterModelType.SOURCE;
            SerSavedFilter = serSavedFilter;
        }

        public SavedFilterModel(SavedFilterModelType type)
        {
            Type = type;
            if (type == SavedFilterModelType.CURRENT || type == SavedFilterModelType.DEFAULT)
            {
                SerSavedFilter = new SerSavedFilter();
            }
        }

        public SavedFilterModelType Type { get; }

        public ISerSavedFilter SerSavedFilter { get; }

        public string Name => SerSavedFilter?.Name;

        public bool IsSelectable
        {
            get { return _isSelectable; }
            set { Set(ref _isSelectable, value); }
        }

        public string FilterText
        {
            get { return SerSavedFilter?.FilterText; }
            set { SerSavedFilter.FilterText = value; }
        }

        public string SiteIdFilter => SerSavedFilter?.SiteIdFilter;

        public int StatusFilter => SerSavedFilter?.StatusFilter ?? 0;

        public int RecordingFilter => SerSavedFilter?.RecordingFilter ?? 0;

        public int StreamingFilter => SerSavedFilter?.StreamingFilter ?? 0;

        public int OnScreenFilter => SerSavedFilter?.OnScreenFilter ?? 0;

        public int OnboardStorageFilter => SerSavedFilter?.OnboardStorageFilter ?? 0;

        public int TypeFilter => SerSavedFilter?.TypeFilter ?? 0;

        public List<string> TagIDs => SerSavedFilter?.TagIDs;

        /// <summary>
        /// True when the filter lets every source through: no text, all sites (empty or "0"),
        /// every list filter on its first ("all") entry and no tags.
        /// </summary>
        public bool IsEmptyFilter()
        {
            var filter = SerSavedFilter;
            if (filter == null)
            {
                return true;
            }
            return string.IsNullOrEmpty(filter.FilterText)
                   && (string.IsNullOrEmpty(filter.SiteIdFilter) || filter.SiteIdFilter == "0")
                   && filter.StatusFilter == 0 && filter.RecordingFilter == 0 && filter.StreamingFilter == 0
                   && filter.OnScreenFilter == 0 && filter.OnboardStorageFilter == 0 && filter.TypeFilter == 0
                   && (filter.TagIDs == null || filter.TagIDs.Count == 0);
        }
    }
}
