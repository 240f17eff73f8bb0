/*
 * Receives notice that startup has moved to a new stage.
 */
namespace Dranetia.Phoenix.UI.Startup
{
    public interface INotifyStartupStageChanged
    {
        void ChangeStage(StartupStages newStage);
    }
}
