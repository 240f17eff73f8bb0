/*
 * Builds the video-stats "mode" label for a cell from four bound values: a stream index, a
 * key-frame-only flag, the list of stream interfaces and a live flag. Convert picks the interface
 * at the index and chooses a label family from its Ordinal. For other ordinals it uses the
 * protocol, transcoding and resolution instead. ChooseText then picks within that family. In
 * playback (not live), every family collapses to the two shared playback labels, so only the
 * key-frame flag matters.
 */
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Utils;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    public class StreamInfoToModeConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert rejects any other count with ArgumentException, so the binding must supply
        /// exactly four values in the order read below.
        /// </summary>
        private const int NUM_VALUES = 4;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length != NUM_VALUES)
            {
                throw new ArgumentException($"{nameof(StreamInfoToModeConverter)} needs {NUM_VALUES} values.");
            }

            // A null or unset entry means a binding is not ready, and Binding.DoNothing leaves the
            // target's current text unchanged.
            if (values.Any(p => p == null || p.Equals(DependencyProperty.UnsetValue)))
            {
                return Binding.DoNothing;
            }

            // Convert.ToInt32 and Convert.ToBoolean also accept other convertible forms such as
            // numeric strings, whereas isLive below is unboxed directly and must be a bool.
            int streamIndex = System.Convert.ToInt32(values[0]);
            bool isKeyFrameOnlyMode = System.Convert.ToBoolean(values[1]);
            // values[2] must be a list of ISerDataInterface; any other type becomes null here, and
            // ElementAtOrDefault then throws ArgumentNullException.
            var serDataInterfaces = values[2] as System.Collections.Generic.IReadOnlyList<ISerDataInterface>;
            bool isLive = (bool)values[3];

            // An index outside the list, such as 3 for a two-entry list or -1, yields null and so
            // the unknown label.
            var serDataInterface = serDataInterfaces.ElementAtOrDefault(streamIndex);
            if (serDataInterface == null)
            {
                return PhoenixStrings.VideoStatsModeUnknown;
            }

            switch (serDataInterface.Ordinal)
            {
                case StreamOrdinal.Primary:
                    return ChooseText(
                        isLive,
                        isKeyFrameOnlyMode,
                        PhoenixStrings.VideoStatsModePrimaryFullFrame,
                        PhoenixStrings.VideoStatsModePrimaryIFrame);
                case StreamOrdinal.Secondary:
                    return ChooseText(
                        isLive,
                        isKeyFrameOnlyMode,
                        PhoenixStrings.VideoStatsModeSecondaryFullFrame,
                        PhoenixStrings.VideoStatsModeSecondaryIFrame);
                case StreamOrdinal.Tertiary:
                    return ChooseText(
                        isLive,
                        isKeyFrameOnlyMode,
                        PhoenixStrings.VideoStatsModeTertiaryFullFrame,
                        PhoenixStrings.VideoStatsModeTertiaryIFrame);
                // Other ordinals are classified by how the stream is delivered: transcoded RTSP by
                // its resolution, and JPEG as pull.
                default:
                    if (serDataInterface.Protocol == StreamProtocol.Rtsp && serDataInterface.IsTranscoded)
                    {
                        if (serDataInterface.IsD1Resolution())
                        {
                            return ChooseText(
                                isLive,
                                isKeyFrameOnlyMode,
                                PhoenixStrings.VideoStatsModeD1FullFrame,
                                PhoenixStrings.VideoStatsModeD1IFrame);
                        }
                        else if (serDataInterface.IsSIFResolution())
                        {
                            return ChooseText(
                                isLive,
                                isKeyFrameOnlyMode,
                                PhoenixStrings.VideoStatsModeSIFFullFrame,
                                PhoenixStrings.VideoStatsModeSIFIFrame);
                        }
                    }
                    else if (serDataInterface.Protocol == StreamProtocol.Jpeg)
                    {
                        return PhoenixStrings.VideoStatsModeJpegPull;
                    }
                    // Also reached for transcoded RTSP that is neither D1 nor SIF, for
                    // non-transcoded RTSP, and for any other protocol.
                    return PhoenixStrings.VideoStatsModeUnknown;
            }
        }

        /// <summary>
        /// Example: with isLive true and isKeyFrameOnlyMode true it returns liveKeyFrameText; with
        /// isLive false both passed texts are ignored and a playback label is returned.
        /// </summary>
        private string ChooseText(bool isLive, bool isKeyFrameOnlyMode, string liveFullFrameText, string liveKeyFrameText)
        {
            if (!isLive)
            {
                return GetPlaybackText(isKeyFrameOnlyMode);
            }

            if (!isKeyFrameOnlyMode)
            {
                return liveFullFrameText;
            }

            return liveKeyFrameText;
        }

        private string GetPlaybackText(bool isKeyFrameOnlyMode)
        {
            if (!isKeyFrameOnlyMode)
            {
                return PhoenixStrings.VideoStatsModePlaybackFullFrame;
            }

            return PhoenixStrings.VideoStatsModePlaybackIFrame;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
