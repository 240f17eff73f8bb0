/*
 * Adapts overlay requests from the plugin host into drawing objects and forwards them to a
 * controller that is set later through Load. Draw and update convert the request first and return
 * the controller's task. Remove and remove-all are queued on the dispatcher instead, and their
 * tasks finish before the removal runs. Until Load is called, every method logs the request and
 * then does nothing. The conversion supports line, rectangle, ellipse and polygon overlays; any
 * other type throws.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Threading;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Interfaces.Log;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.UI.Tucson.Core;
using Point = System.Windows.Point;
using Rectangle = Dranetia.Phoenix.PluginHost.IPC.Services.Rectangle;
using Dranetia.Phoenix.DataTypes.Overlays;

namespace Dranetia.Phoenix.UI.Cell.Plugin
{
    public class OverlayDrawer : ICanDrawOverlays
    {
        private readonly ILogger _logger;
        private readonly IDispatcher _dispatcher;

        /// <summary>
        /// Stays null until Load is called; every caller uses a null-conditional call on it, so
        /// requests made before Load are dropped rather than failing.
        /// </summary>
        private ITucsonController _tucsonController = null;

        public OverlayDrawer(ILogger logger, IDispatcher dispatcher)
        {
            _logger = logger;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Can be called again to switch controllers; later requests go to the latest one, and
        /// nothing already drawn is moved across.
        /// </summary>
        public void Load(ITucsonController tucsonController)
        {
            _tucsonController = tucsonController;
        }

        /// <summary>
        /// The request is converted before the controller is checked, so an unsupported type throws
        /// ArgumentException even when no controller is loaded.
        /// </summary>
        public Task DrawOverlay(DrawOverlayRequest request)
        {
            _logger.Debug($"Received request to draw overlay (ID={request.OverlayId}, Type={request.Type})");

            // With no controller, ?? turns the null result into an already completed task, so
            // callers can always await the result.
            return _tucsonController?.DrawOverlay(ToOverlayDrawing(request)) ?? Task.CompletedTask;
        }

        public Task UpdateOverlay(DrawOverlayRequest request)
        {
            _logger.Debug($"Received overlay update request for overlay (ID={request.OverlayId}, Type={request.Type})");

            return _tucsonController?.UpdateOverlay(ToOverlayDrawing(request)) ?? Task.CompletedTask;
        }

        /// <summary>
        /// The removal is posted at DataBind priority and is not awaited, so the returned task is
        /// already complete before the overlay is actually removed.
        /// </summary>
        public Task RemoveOverlay(string overlayId)
        {
            _logger.Debug($"Received request to remove overlay with ID='{overlayId}'");

            _dispatcher.InvokeAsync(() =>
            {
                return _tucsonController?.RemoveOverlay(overlayId);
            }, DispatcherPriority.DataBind);
            
            return Task.FromResult(false);
        }

        /// <summary>
        /// Works like RemoveOverlay: the call is queued on the dispatcher and the method returns a
        /// completed task right away, without waiting for the removal.
        /// </summary>
        public Task RemoveAllOverlays()
        {
            _logger.Debug("Received request to remove all overlays");

            _dispatcher.InvokeAsync(() =>
            {
                return _tucsonController?.RemoveAllOverlays();
            }, DispatcherPriority.DataBind);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Reads only the sub-message that matches request.Type. For example, a RECTANGLE request
        /// uses request.Rectangle and ignores the line, ellipse and polygon fields.
        /// </summary>
        private OverlayDrawing ToOverlayDrawing(DrawOverlayRequest request)
        {
            switch (request.Type)
            {
                case DrawOverlayRequest.Types.OverlayType.LINE:
                    var line = request.Line;
                    return new LineOverlay(request.OverlayId)
                    {
                        StartPoint = ToPoint(line.Start),
                        EndPoint = ToPoint(line.End),
                        LineColor = ToColor(line.Color)
                    };
                case DrawOverlayRequest.Types.OverlayType.RECTANGLE:
                    var rectangle = request.Rectangle;
                    return new RectangleOverlay(request.OverlayId)
                    {
                        UpperLeft = ToPoint(rectangle.UpperLeft),
                        BottomRight = ToPoint(rectangle.BottomRight),
                        BorderColor = ToColor(rectangle.BorderColor),
                        FillColor = ToColor(rectangle.FillColor)
                    };
                case DrawOverlayRequest.Types.OverlayType.ELLIPSE:
                    var ellipse = request.Ellipse;
                    return new EllipseOverlay(request.OverlayId)
                    {
                        UpperLeft = ToPoint(ellipse.UpperLeft),
                        BottomRight = ToPoint(ellipse.BottomRight),
                        BorderColor = ToColor(ellipse.BorderColor),
                        FillColor = ToColor(ellipse.FillColor)
                    };
                case DrawOverlayRequest.Types.OverlayType.POLYGON:
                    var polygon = request.Polygon;
                    return new PolygonOverlay(request.OverlayId)
                    {
                        BorderColor = ToColor(polygon.BorderColor),
                        FillColor = ToColor(polygon.FillColor),
                        NormalizedPoints = polygon.Points.Select(p => new Point {X = p.X, Y = p.Y}).ToArray()
                    };
                default:
                    throw new ArgumentException(string.Format($"Overlay type '{request.Type}' not supported"));
            }
        }

        /// <summary>
        /// A null colour becomes Transparent, so an omitted fill or border draws nothing instead of
        /// throwing. Each channel is cast to byte one by one.
        /// </summary>
        private Color ToColor(ArgbColor argbColor)
        {
            var color = System.Windows.Media.Colors.Transparent;
            if (argbColor != null)
            {
                color = Color.FromArgb((byte)argbColor.A, (byte) argbColor.R, (byte) argbColor.G, (byte)argbColor.B);
            }

            return color;
        }

        /// <summary>
        /// No null check here, so a request whose line or rectangle is missing a point throws
        /// NullReferenceException when X is read.
        /// </summary>
        private Point ToPoint(NormalizedPoint point)
        {
            return new Point
            {
                X = point.X,
                Y = point.Y
            };
        }
    }
}
