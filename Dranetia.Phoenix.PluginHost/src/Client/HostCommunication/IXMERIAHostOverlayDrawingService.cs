/*
 * Translates plugin overlay shapes into IPC drawing messages and sends them to the host to draw,
 * update, remove or clear. Draw and Update build the same DrawOverlayRequest through
 * PopulateRequestMsg and differ only in the service call they make. That method picks a branch
 * from the overlay's declared type, casts to the matching shape, and converts points, colors,
 * rectangles and text alignment through small private helpers. Null arguments and unknown enum
 * values raise ArgumentException, and every host reply passes through ThrowIfFailed.
 */
using System;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;
using Dranetia.Phoenix.PluginHostInterfaces.Drawing;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    internal class IXMERIAHostOverlayDrawingService : ClientBase, IOCCHostOverlayDrawingService
    {
        private readonly IPluginClientIpc _pluginToHostIpc;

        public IXMERIAHostOverlayDrawingService(IPluginClientIpc ipcClient, string id) :base(id)
        {
            // A null client is rejected here, so the service calls below never dereference a null
            // field.
            if (ipcClient == null)
            {
                throw new ArgumentException("Plugin ipc client cannot be null");
            }
            _pluginToHostIpc = ipcClient;
        }

        public void ClearOverlays()
        {
            // An empty Request asks the host to remove all overlays.
            _pluginToHostIpc.ContainerStateService.RemoveAllOverlays(new Request(), Headers).ThrowIfFailed();
        }

        public void Draw(Overlay overlay)
        {
            if (overlay == null)
            {
                throw new ArgumentException("Cannot process Draw request, overlay is null");
            }

            var type = overlay.TypeOfOverlay;

            DrawOverlayRequest req;
            PopulateRequestMsg(out req, overlay);
            // Same message as Update with only the RPC differing, so changes to shape conversion
            // apply to both.
            _pluginToHostIpc.ContainerStateService.DrawOverlay(req, Headers).ThrowIfFailed();
        }

        public void RemoveOverlay(string overlayId)
        {
            // Only null is rejected; an empty id is sent to the host as it is.
            if (overlayId == null)
            {
                throw new ArgumentException("Cannot process Remove request, overlay id is null");
            }
            
            var req = new RemoveOverlayRequest()
                          {
                              OverlayId = overlayId
                          };
            _pluginToHostIpc.ContainerStateService.RemoveOverlay(req, Headers).ThrowIfFailed();

        }

        public void Update(Overlay overlay)
        {
            if (overlay == null)
            {
                throw new ArgumentException("Cannot process Update request, overlay is null");
            }

            var type = overlay.TypeOfOverlay;

            DrawOverlayRequest req;
            PopulateRequestMsg(out req, overlay);
            _pluginToHostIpc.ContainerStateService.UpdateOverlay(req, Headers).ThrowIfFailed();

        }

        /// <summary>
        /// Fills exactly one shape field of the request plus its Type tag, keyed on TypeOfOverlay.
        /// That property must match the object's real class, because the as casts below give null
        /// on a mismatch.
        /// </summary>
        private void PopulateRequestMsg(out DrawOverlayRequest req, Overlay overlay)
        {
            req = new DrawOverlayRequest()
                      {
                          OverlayId = overlay.ID  
                      };

            switch (overlay.TypeOfOverlay)
            {
                case OverlayType.LINE:
                    var lineIn = overlay as Dranetia.Phoenix.PluginHostInterfaces.Drawing.Line;

                    // A line carries a single color, sent as Color.
                    req.Line = new IPC.Services.Line()
                                   {
                                       Start = ToNormalizedPoint(lineIn.StartPoint),
                                       End = ToNormalizedPoint(lineIn.EndPoint),
                                       Color = ToIpcColor(lineIn.LineColor)
                                   };
                    req.Type = DrawOverlayRequest.Types.OverlayType.LINE;
                    break;
                
                case OverlayType.RECTANGLE:
                    var rectIn = overlay as Dranetia.Phoenix.PluginHostInterfaces.Drawing.Rectangle;
                    
                    req.Rectangle = ToIpcRectangle(rectIn);
                    req.Type = DrawOverlayRequest.Types.OverlayType.RECTANGLE;
                    break;

                case OverlayType.ELLIPSE:
                    var elipseIn = overlay as Dranetia.Phoenix.PluginHostInterfaces.Drawing.Ellipse;
                    // An ellipse is sent as its bounding corners plus border and fill colors, the
                    // same layout as a rectangle.
                    req.Ellipse = new IPC.Services.Ellipse()
                    {
                        UpperLeft = ToNormalizedPoint(elipseIn.UpperLeft),
                        BottomRight = ToNormalizedPoint(elipseIn.BottomRight),
                        BorderColor = ToIpcColor(elipseIn.LineColor),
                        FillColor = ToIpcColor(elipseIn.FillColor)
                    };
                    req.Type = DrawOverlayRequest.Types.OverlayType.ELLIPSE;
                    break;

                case OverlayType.TEXT_BOX:
                    var textBox = overlay as Dranetia.Phoenix.PluginHostInterfaces.Drawing.TextBox;

                    req.TextBox = new Dranetia.Phoenix.PluginHost.IPC.Services.TextBox()
                                      {
                                          Text = textBox.Text,
                                          FontSize = (uint) textBox.FontSize,
                                          TextColor = ToIpcColor(textBox.TextColor),
                                          ShouldWrap = textBox.TextWrapping == Dranetia.Phoenix.PluginHostInterfaces.Drawing.TextWrap.WRAP,
                                          HAlign = ToHAlign(textBox.H_Alighnment),
                                          VAlign = ToVAlign(textBox.V_Alighnment),
                                          Box = ToIpcRectangle(textBox.Box)
                                      };
                    // The plugin enum's TEXT_BOX maps to the IPC name TEXTBOX.
                    req.Type = DrawOverlayRequest.Types.OverlayType.TEXTBOX;

                    break;

                case OverlayType.POLYGON:
                    var poly = overlay as Dranetia.Phoenix.PluginHostInterfaces.Drawing.Polygon;

                    req.Polygon = new Dranetia.Phoenix.PluginHost.IPC.Services.Polygon()
                                      {
                                          BorderColor = ToIpcColor(poly.LineColor),
                                          FillColor = ToIpcColor(poly.FillColor)
                                      };
                    
                    // A lambda cannot capture the out parameter req, so the polygon message is
                    // held in a local that the ForEach callback can use.
                    var polyout = req.Polygon;

                    // Points are copied in array order with X and Y unchanged, the same mapping
                    // ToNormalizedPoint performs.
                    Array.ForEach(poly.Points, p => polyout.Points.Add(new Dranetia.Phoenix.PluginHost.IPC.Services.NormalizedPoint() { X = p.X, Y = p.Y }));

                    req.Type = DrawOverlayRequest.Types.OverlayType.POLYGON;
                    break;

                default:
                    // Any TypeOfOverlay value without a branch above ends here.
                    throw new ArgumentException($"Unsupported overlay type '{overlay.TypeOfOverlay}'");
            }
        }

        /// <summary>
        /// Maps alignment names one to one, with CENTER becoming H_CENTER; a value outside the
        /// three cases falls out of the switch and throws.
        /// </summary>
        private IPC.Services.TextBox.Types.HorizontalAlignmentType ToHAlign(Dranetia.Phoenix.PluginHostInterfaces.Drawing.HorizontalAlignment halign)
        {
            switch (halign)
            {
                case Dranetia.Phoenix.PluginHostInterfaces.Drawing.HorizontalAlignment.CENTER:
                    return IPC.Services.TextBox.Types.HorizontalAlignmentType.H_CENTER;

                case Dranetia.Phoenix.PluginHostInterfaces.Drawing.HorizontalAlignment.LEFT:
                    return IPC.Services.TextBox.Types.HorizontalAlignmentType.LEFT;

                case Dranetia.Phoenix.PluginHostInterfaces.Drawing.HorizontalAlignment.RIGHT:
                    return IPC.Services.TextBox.Types.HorizontalAlignmentType.RIGHT;
            }

            throw new ArgumentException($"Unsupported horizontal alignment '{halign}'");
        }
        
        /// <summary>
        /// Same scheme as ToHAlign for the vertical axis: CENTER becomes V_CENTER, and any other
        /// unlisted value throws.
        /// </summary>
        private IPC.Services.TextBox.Types.VerticalAlignmentType ToVAlign(Dranetia.Phoenix.PluginHostInterfaces.Drawing.VerticalAlignment valign)
        {
            switch (valign)
            {
                case Dranetia.Phoenix.PluginHostInterfaces.Drawing.VerticalAlignment.BOTTOM:
                    return IPC.Services.TextBox.Types.VerticalAlignmentType.BOTTOM;

                case Dranetia.Phoenix.PluginHostInterfaces.Drawing.VerticalAlignment.CENTER:
                    return IPC.Services.TextBox.Types.VerticalAlignmentType.V_CENTER;

                case Dranetia.Phoenix.PluginHostInterfaces.Drawing.VerticalAlignment.TOP:
                    return IPC.Services.TextBox.Types.VerticalAlignmentType.TOP;
            }

            throw new ArgumentException($"Unsupported vertical alignment '{valign}'");
        }
        
        /// <summary>
        /// Shared by RECTANGLE and by the text box's Box, so both send corners and colors the same
        /// way.
        /// </summary>
        private IPC.Services.Rectangle ToIpcRectangle(Dranetia.Phoenix.PluginHostInterfaces.Drawing.Rectangle rect)
        {
            return new IPC.Services.Rectangle()
                       {
                           UpperLeft = ToNormalizedPoint(rect.UpperLeft),
                           BottomRight = ToNormalizedPoint(rect.BottomRight),
                           BorderColor = ToIpcColor(rect.LineColor),
                           FillColor = ToIpcColor(rect.FillColor)
                       };
        }

        /// <summary>
        /// Copies X and Y without scaling or range checks, so the host receives the plugin's
        /// normalized values as given.
        /// </summary>
        private IPC.Services.NormalizedPoint ToNormalizedPoint(Dranetia.Phoenix.PluginHostInterfaces.Drawing.NormalizedPoint point)
        {
            return new IPC.Services.NormalizedPoint()
                       {
                           X = point.X,
                           Y = point.Y
                       };
        }

        private IPC.Services.ArgbColor ToIpcColor(Dranetia.Phoenix.PluginHostInterfaces.Drawing.ArgbColor color)
        {
            // A missing color stays null in the message instead of becoming a default, so a shape
            // may leave out its fill or border color.
            if (color == null)
            {
                return null;
            }
            return new IPC.Services.ArgbColor()
                       {
                           A = color.A,
                           B = color.B,
                           G = color.G,
                           R = color.R
                       };
        }
    }
}
