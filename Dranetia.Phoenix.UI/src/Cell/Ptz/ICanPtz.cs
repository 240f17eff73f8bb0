using System.Windows;
using Dranetia.Phoenix.DataTypes.Video;
using System;
using Dranetia.Phoenix.UI.Tucson.Core;
using Functional.Option;
using Dranetia.Phoenix.UI.Tucson.Controls;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Phoenix.UI.Tucson.Core.Immersive;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    /// <summary>
    /// A cell that can drive a PTZ camera.
    /// </summary>
    public interface ICanPtz
    {
        /// <summary>
        /// Gets the handler for primary Ptz Commands
        /// </summary>
        IPtzController PtzController { get; }

        /// <summary>
        /// State whether or not ptz mode is on
        /// </summary>
        bool IsInPtzMode { get; }

        /// <summary>
        /// Reports the cell's PTZ status.
        /// </summary>
        bool IsPtzStatus { get; }
        
        Guid Id { get; }

        /// <summary>
        /// Gets the indicator whether the ptz state is synchronized from the primary player.
        /// </summary>
		bool IsPrimaryControllerActive { get; }

        /// <summary>
        /// Gives PTZ failures to the cell so it can report them.
        /// </summary>
        void OnException(Exception exception);

        VideoRotation VideoRotation { get; }

        /// <summary>
        /// Turns Ptz On, if possible. If not nothing will happen
        /// </summary>
        void TurnPtzOn();

        /// <summary>
        /// Linked PTZ and zoom-to-box are modes apart from plain PTZ; CenterLinkedPtzCameras sends
        /// the point to every camera linked to this one.
        /// </summary>
        bool IsPtzAvailable { get; }

        bool IsInLinkedPtzMode { get; }

        bool IsZoomToBoxActive { get; }

        void CenterLinkedPtzCameras(Point point);

        ILinkedPtzOperations LinkedPtzOperations { get; }
    }
}
