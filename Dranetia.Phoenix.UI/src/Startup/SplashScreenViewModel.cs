/*
 * Splash-screen state: the product version, read once from the version provider at construction,
 * and the current startup stage, which callers advance through ChangeStage as the
 * INotifyStartupStageChanged contract requires.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.UI.Startup
{
    public class SplashScreenViewModel : NotifyPropertyChangedBase, INotifyStartupStageChanged
    {
        private string _productVersion;

        private StartupStages _startupStage;

        public SplashScreenViewModel(IVersionInformationProvider versionInfoProvider)
        {
            _productVersion = versionInfoProvider.GetVersion();
        }

        public StartupStages StartupStage
        {
            get => _startupStage;
            set => Set(ref _startupStage, value);
        }

        public void ChangeStage(StartupStages newStage)
        {
            StartupStage = newStage;
        }

        public string ProductVersion
        {
            get => _productVersion;
            // Unlike StartupStage, this setter raises PropertyChanged on every assignment without
            // comparing values.
            set
            {
                _productVersion = value;
                NotifyPropertyChanged(nameof(ProductVersion));
            }
        }
    }
}
