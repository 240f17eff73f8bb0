/*
 * Creates ExportCellViewModel instances on demand and holds the six services they need, so callers
 * don't have to supply them. The services are captured once in the constructor without null checks
 * and passed unchanged, in the same order, to every view model created.
 */
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.Services.Video;
using Dranetia.Phoenix.UI.Tucson.Core;
using NodaTime;

namespace Dranetia.Phoenix.ExportPlayer.ViewModels
{
    public class ExportCellViewModelFactory : IExportCellViewModelFactory
    {
        private readonly ITucsonControllerFactory _tucsonControllerFactory;
        private readonly IAudioPlayer _audioPlayer;
        private readonly IClock _clock;
        private readonly ICommonGlobalWindowManager _windowMgr;
        private readonly ISchedulerFactory _schedulerFactory;
        private readonly IDispatcher _dispatcher;
        public ExportCellViewModelFactory(
            ITucsonControllerFactory tucsonControllerFactory,
            IAudioPlayer audioPlayer,
            IClock clock,
            ICommonGlobalWindowManager wm,
            ISchedulerFactory sf,
            IDispatcher disp)
        {
            _tucsonControllerFactory = tucsonControllerFactory;
            _audioPlayer = audioPlayer;
            _clock = clock;
            _windowMgr = wm;
            _schedulerFactory = sf;
            _dispatcher = disp;
        }

        public ExportCellViewModel CreateExportCellViewModel()
        {
            // Each call builds a new view model, but every one shares the same service instances
            // held by this factory.
            return new ExportCellViewModel(_tucsonControllerFactory,
                _audioPlayer,
                _clock,
                _windowMgr,
                _schedulerFactory,
                _dispatcher);
        }
    }
}
