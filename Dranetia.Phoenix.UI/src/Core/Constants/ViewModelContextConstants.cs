/*
 * Shared string keys, kept as constants so every writer and reader of these context entries uses
 * identical spelling.
 */
namespace Dranetia.Phoenix.UI.Core.Constants
{
    public class ViewModelContextConstants
    {
        public const string SerTabKey = "serTab";
        public const string SerWindowKey = "serWindow";
        public const string TabDefinitionKey = "tabDefinition";
        public const string PlaybackStateKey = "playbackState";
        
        public const string SerDataSourceKey = "serDataSource";
        public const string SerClipKey = "serClip";

        /// <summary>
        /// Unlike the other constants, this one's name has no Key suffix.
        /// </summary>
        public const string MappedTabViewModelId = "mappedTabViewModelId";

    }
}
