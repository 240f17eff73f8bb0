/*
 * Builds an optical PTZ controller for a plain video source shown on a monitor wall. It creates a
 * SerenityPtzController from pan-tilt, focus, iris, lock, joystick, zoom, centre and preset
 * components that share one new cell ID, then initializes it with the data source's cached PTZ
 * controller. Callers always get a controller back: when there is no cached controller,
 * initialization fails or an exception is thrown, the result is NullPtzController.Instance.
 */
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.UI.Cell.Ptz.Serenity;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;
using Dranetia.Serenity.Interfaces;
using System;

namespace Dranetia.Phoenix.UI.Cell.Ptz.MonitorWall
{
    internal class MonitorWallSerenityPtzControllerFactory
    {
        internal static async Task<IPtzController> CreatePtzController(ISerDataSource dataSource, MonitorWallTabEnvironment tabEnvironment)
        {
            // A new GUID is made for each call, so controllers built here never share a cell ID.
            Guid cellId = Guid.NewGuid();
            var schedulerFactory = tabEnvironment.SchedulerFactory;
            var ptzAdapterProvider = new SerenityPtzAdapterProvider(dataSource);
            var serenityPtzController = new SerenityPtzController(cellId,
                schedulerFactory,
                new SerenityPtzAdapterProvider(dataSource),
                new PanTiltComponent(ptzAdapterProvider, cellId),
                new FocusComponent(ptzAdapterProvider, cellId),
                new IrisComponent(ptzAdapterProvider, cellId),
                new LockComponent(ptzAdapterProvider, cellId, schedulerFactory.GetUIScheduler(), tabEnvironment.Clock),
                new SerenityJoystickComponent(ptzAdapterProvider, cellId),
                new SerenityZoomComponent(ptzAdapterProvider, cellId, schedulerFactory),
                new CenterComponent(ptzAdapterProvider, cellId),
                new PresetsAndPatternsComponent(ptzAdapterProvider));
            IPtzController controller = await LoadControllerAsync(dataSource, serenityPtzController);
            return controller;
        }

        /// <summary>
        /// Both AggregateException and any other exception are logged as warnings using their base
        /// exception and end in NullPtzController.Instance, so callers never see a throw from this
        /// method.
        /// </summary>
        private static async Task<IPtzController> LoadControllerAsync(ISerDataSource dataSource, SerenityPtzController _opticalPtzController)
        {
            try
            {
                // A missing cached controller means PTZ is unavailable, and the built controller
                // is discarded without being initialized.
                var ptzController = await dataSource.GetPtzControllerFromCache();

                if (ptzController == null)
                {
                    return NullPtzController.Instance;
                }


                // Initialize returning false also causes the built controller to be discarded.
                if (!await _opticalPtzController.Initialize(ptzController) || ptzController == null)
                {
                    return NullPtzController.Instance;
                }

                return _opticalPtzController;
            }
            catch (AggregateException ae)
            {
                Log.WarnException("Could not get PTZ controller.", ae.GetBaseException());
            }
            catch (Exception ae)
            {
                Log.WarnException("Unexpected exception while attempting to ptz", ae.GetBaseException());
            }

            return NullPtzController.Instance;

        }
    }
}
