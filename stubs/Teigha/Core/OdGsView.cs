// Stand-in for the Teigha (ODA) SDK: a view onto a device, with a target point and field size; it draws nothing.
using System;

namespace Teigha.Core
{
    public class OdGsView : OdRxObject
    {
        private double _targetX;
        private double _targetY;
        private double _fieldWidth = 100;
        private double _fieldHeight = 100;

        internal int DeviceWidth { get; set; } = 300;
        internal int DeviceHeight { get; set; } = 300;

        public OdGeMatrix3d viewingMatrix() => OdGeMatrix3d.Translation(-_targetX, -_targetY, 0);

        public OdGeMatrix3d projectionMatrix() => OdGeMatrix3d.Scaling(2 / _fieldWidth, 2 / _fieldHeight, 1);

        /// <summary>
        /// Normalised -1..1 coordinates to device pixels, y pointing down.
        /// </summary>
        public OdGeMatrix3d screenMatrix() => OdGeMatrix3d.Translation(DeviceWidth / 2.0, DeviceHeight / 2.0, 0) * OdGeMatrix3d.Scaling(DeviceWidth / 2.0, -DeviceHeight / 2.0, 1);

        public OdGeMatrix3d worldToDeviceMatrix() => screenMatrix() * projectionMatrix() * viewingMatrix();

        /// <summary>
        /// Moves the camera by a vector in eye coordinates.
        /// </summary>
        public void dolly(OdGeVector3d vector)
        {
            _targetX += vector.x;
            _targetY += vector.y;
        }

        public void zoom(double zoomFactor)
        {
            _fieldWidth /= zoomFactor;
            _fieldHeight /= zoomFactor;
        }

        /// <summary>
        /// Shows the world box, keeping the device's aspect ratio.
        /// </summary>
        internal void ShowWorldBox(double minX, double minY, double maxX, double maxY)
        {
            _targetX = (minX + maxX) / 2;
            _targetY = (minY + maxY) / 2;
            double width = Math.Max(maxX - minX, 1e-9);
            double height = Math.Max(maxY - minY, 1e-9);
            double aspect = DeviceHeight > 0 && DeviceWidth > 0 ? (double)DeviceHeight / DeviceWidth : 1;
            _fieldWidth = Math.Max(width, height / aspect);
            _fieldHeight = _fieldWidth * aspect;
        }
    }
}
