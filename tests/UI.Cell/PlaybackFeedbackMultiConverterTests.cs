using System.Globalization;
using System.Windows;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Tests.Maps;
using Dranetia.Phoenix.UI.Cell.Playback;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Cell
{
    /// <summary>
    /// The feedback overlay of a cell: a playback command given here shows its feedback unless another client's command
    /// comes in. The converter is a WPF value converter, which Mono cannot load.
    /// </summary>
    public class PlaybackFeedbackMultiConverterTests
    {
        private static object Feedback(object local, object incoming)
        {
            return new PlaybackFeedbackMultiConverter().Convert(new[] { local, incoming }, typeof(PlaybackCommandFeedback), null, CultureInfo.InvariantCulture);
        }

        [WpfFact]
        public void TheLocalFeedbackShowsUnlessAnIncomingOneIsSet()
        {
            Assert.Equal(PlaybackCommandFeedback.Pause, Feedback(PlaybackCommandFeedback.Pause, PlaybackCommandFeedback.None));
            Assert.Equal(PlaybackCommandFeedback.Pause, Feedback(PlaybackCommandFeedback.Pause, DependencyProperty.UnsetValue));
            Assert.Equal(PlaybackCommandFeedback.GoLive, Feedback(PlaybackCommandFeedback.Pause, PlaybackCommandFeedback.GoLive));
        }
    }
}
