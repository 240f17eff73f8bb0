/*
 * Tab capability to step a sequence back or forward and check for a live sequence.
 */
namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
	public interface ITabCapabilitySequencing : ITabCapability
	{
		void Previous();

		void Next();

		bool IsLiveSequence();
	}
}
