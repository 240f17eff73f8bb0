/*
 * Converts a mouse position inside a cell into PTZ motion values, with the cell centre as origin,
 * x growing to the east and y growing to the north after screen y is flipped. From a position it
 * derives a speed that grows with the square of the distance from centre, capped at a maximum
 * radius, and an angle in degrees in (-180, 180]. From that angle it derives per-axis speed
 * ratios, sign multipliers and one of sixteen compass directions. The half-width and half-height
 * are fixed in the constructor, so later changes to CellWidth or CellHeight do not affect any
 * calculation.
 */
using System;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Mouse
{
    public class PtzMouseHelper
    {
        /// <summary>
        /// Speed ratios below this, which means distances under about 3.2% of the maximum radius,
        /// are forced to 0, giving a dead zone at the centre.
        /// </summary>
        public const double VELOCITY_MIN_THRESHOLD = 0.001;

        /// <summary>
        /// Half-sizes captured once in the constructor and used as the centre by every calculation.
        /// </summary>
        private readonly double cellWidthHalf;
        private readonly double cellHeightHalf;
        private readonly double cellMaxSpeedRadius;

        private int _cellWidth;
        private int _cellHeight;

        public PtzMouseHelper(int cellWidth, int cellHeight, double maxSpeedRadiusInPixels)
        {
            CellWidth = cellWidth;
            CellHeight = cellHeight;
            // Integer division: a width of 641 gives 320, not 320.5.
            cellWidthHalf = CellWidth / 2;
            cellHeightHalf = CellHeight / 2;

            cellMaxSpeedRadius = maxSpeedRadiusInPixels;
        }

        /// <summary>
        /// Reassigning this later does not move the centre, because the calculations use the
        /// half-sizes captured at construction.
        /// </summary>
        public int CellWidth
        {
            get
            {
                return _cellWidth;
            }
            set
            {
                _cellWidth = value;
            }
        }

        public int CellHeight
        {
            get
            {
                return _cellHeight;
            }
            set
            {
                _cellHeight = value;
            }
        }

        /// <summary>
        /// Given a x and y value measured from the top-left of the cell, calculate the velocity proportional
        /// to distance from the center.
        /// </summary>
        public double GetVelocityForLocation(double x, double y)
        {
            // Position measured from center
            var centeredX = x - cellWidthHalf;
            var centeredY = y - cellHeightHalf;

            var distanceFromCenter = Math.Sqrt(centeredX * centeredX + centeredY * centeredY);
            // Capped at 1, so points beyond the radius run at full speed. Example with radius 100:
            // 50 px gives ratio 0.5 and speed 0.25, while 3 px gives 0.0009, below the threshold,
            // so speed 0.
            var distanceRatio = Math.Min(1, distanceFromCenter / cellMaxSpeedRadius);

            var speedRatio = distanceRatio * distanceRatio;

            if (speedRatio < VELOCITY_MIN_THRESHOLD)
            {
                speedRatio = 0;
            }
            return speedRatio;
        }

        /// <summary>
        /// Calculates angle in degrees between the positive x-axis and the point (x,y),
        /// measured with (0,0) at center. Angle is allowed to wrap from -180 to +180.
        /// Negative values denote angles below the x-axis. Rounded to nearest 0.1.
        /// (x and y are positive towards east and south)
        /// </summary>
        public double GetAngleFromCoordinates(double x, double y)
        {
            var angleInDegrees = 0.0;

            var centeredX = x - cellWidthHalf;
            var centeredY = y - cellHeightHalf;

            // Y is negated because screen y grows downward. Example in a 200x100 cell: (150, 0)
            // becomes (50, -50) from centre, and Atan2(50, 50) gives 45.
            angleInDegrees = RadianToDegree(Math.Atan2(-centeredY, centeredX));

            angleInDegrees = Math.Round(angleInDegrees, 1, MidpointRounding.AwayFromZero);
            // Rounding can land on -180, for example -179.97 becomes -180.0, so it is moved to 180
            // and due west has a single value.
            if (angleInDegrees == -180)
            {
                angleInDegrees = 180;
            }

            return angleInDegrees;
        }

        /// <summary>
        /// Given an angle (r) between the center of the cell and point (x,y),
        /// calculate the corresponding X and Y percentage. eg. for a diagonal point
        /// both are 1.0 and as you rotate the pair changes in amounts specific
        /// to factors of sin(r) and cos(r)
        /// </summary>
        public Tuple<double, double> ComputeVelocityRatioFromAngle(double angle)
        {
            var angleRadians = DegreeToRadian(angle);
            double xSpeedRatio = 1;
            double ySpeedRatio = 1;

            //horizontal
            if (angle >= -45 && angle <= 45 || angle > 135 && angle <= 180 || angle <= -135 && angle > -180)
            {
                ySpeedRatio = Math.Abs(Math.Round(Math.Tan(angleRadians), 2));
                return new Tuple<double, double>(xSpeedRatio, ySpeedRatio);
            }

            // Exactly plus or minus 90 gives (0, 1): straight up or down with no horizontal part.
            if (Math.Abs(angle) == 90)
            {
                return new Tuple<double, double>(0, ySpeedRatio);
            }

            // vertical
            if (angle > 45 && angle <= 135 || angle > -135 && angle < -45)
            {
                xSpeedRatio = Math.Abs(Math.Round(1 / Math.Tan(angleRadians), 2));
                return new Tuple<double, double>(xSpeedRatio, ySpeedRatio);
            }

            // Reached for -180, which GetAngleFromCoordinates never returns, for values outside
            // the range, and for NaN.
            return null;
        }

        /// <summary>
        /// Gives a sign per axis by quadrant: x is negative on the west half and y negative on the
        /// south half. Example: 120 gives (-1, 1) and -90 gives (1, -1); 0 and 180 fall on the
        /// positive-y side.
        /// </summary>
        public Tuple<int, int> GetDirectionMultiplierForAngle(double angle)
        {
            // angle is from 0 to 90 => x = 1, y = 1
            if (angle <= 90 && angle >= 0)
            {
                return new Tuple<int, int>(1, 1);
            }

            // angle is from 90 to 180 => x = -1, y = 1
            if (angle <= 180 && angle > 90)
            {
                return new Tuple<int, int>(-1, 1);
            }

            // angle is from 0 to -90 (down) => x = 1, y = -1
            if (angle < 0 && angle >= -90)
            {
                return new Tuple<int, int>(1, -1);
            }

            // angle is from -90 to -180 (down) => x = -1, y = -1
            if (angle < -90 && angle >= -180)
            {
                return new Tuple<int, int>(-1, -1);
            }

            return null;
        }

        /// <summary>
        /// Sixteen sectors covering 360 degrees: E, N, W and S span 24 degrees each and the others
        /// 22. Lower bounds are exclusive, so 34 gives ENE and 34.1 gives NE. Values no sector
        /// matches, such as -180 or NaN, give NONE.
        /// </summary>
        public PtzDirection GetDirectionForAngle(double angle)
        {
            if (IsAngleEast(angle))
            {
                return PtzDirection.E;
            }
            if (IsAngleEastNorthEast(angle))
            {
                return PtzDirection.ENE;
            }
            if (IsAngleNorthEast(angle))
            {
                return PtzDirection.NE;
            }
            if (IsAngleNorthNorthEast(angle))
            {
                return PtzDirection.NNE;
            }
            if (IsAngleNorth(angle))
            {
                return PtzDirection.N;
            }
            if (IsAngleNorthNorthWest(angle))
            {
                return PtzDirection.NNW;
            }
            if (IsAngleNorthWest(angle))
            {
                return PtzDirection.NW;
            }
            if (IsAngleWestNorthWest(angle))
            {
                return PtzDirection.WNW;
            }
            if (IsAngleWest(angle))
            {
                return PtzDirection.W;
            }
            if (IsAngleWestSouthWest(angle))
            {
                return PtzDirection.WSW;
            }
            if (IsAngleSouthWest(angle))
            {
                return PtzDirection.SW;
            }
            if (IsAngleSouthSouthWest(angle))
            {
                return PtzDirection.SSW;
            }
            if (IsAngleSouth(angle))
            {
                return PtzDirection.S;
            }
            if (IsAngleSouthSouthEast(angle))
            {
                return PtzDirection.SSE;
            }
            if (IsAngleSouthEast(angle))
            {
                return PtzDirection.SE;
            }
            if (IsAngleEastSouthEast(angle))
            {
                return PtzDirection.ESE;
            }
            return PtzDirection.NONE;
        }

        private bool IsAngleEast(double angleInDegrees)
        {
            return angleInDegrees <= 12 && angleInDegrees >= -12;
        }

        private bool IsAngleEastNorthEast(double angleInDegrees)
        {
            return angleInDegrees > 12 && angleInDegrees <= 34;
        }

        private bool IsAngleNorthEast(double angleInDegrees)
        {
            return angleInDegrees > 34 && angleInDegrees <= 56;
        }

        private bool IsAngleNorthNorthEast(double angleInDegrees)
        {
            return angleInDegrees > 56 && angleInDegrees <= 78;
        }

        private bool IsAngleNorth(double angleInDegrees)
        {
            return angleInDegrees > 78 && angleInDegrees <= 102;
        }

        private bool IsAngleNorthNorthWest(double angleInDegrees)
        {
            return angleInDegrees > 102 && angleInDegrees <= 124;
        }

        private bool IsAngleNorthWest(double angleInDegrees)
        {
            return angleInDegrees > 124 && angleInDegrees <= 146;
        }

        private bool IsAngleWestNorthWest(double angleInDegrees)
        {
            return angleInDegrees > 146 && angleInDegrees <= 168;
        }

        private bool IsAngleWest(double angleInDegrees)
        {
            // West wraps across plus and minus 180; -180 itself is excluded, but
            // GetAngleFromCoordinates turns it into 180 beforehand.
            return angleInDegrees > 168 && angleInDegrees <= 180 || angleInDegrees > -180 && angleInDegrees <= -168;
        }

        private bool IsAngleWestSouthWest(double angleInDegrees)
        {
            return angleInDegrees > -168 && angleInDegrees <= -146;
        }

        private bool IsAngleSouthWest(double angleInDegrees)
        {
            return angleInDegrees > -146 && angleInDegrees <= -124;
        }

        private bool IsAngleSouthSouthWest(double angleInDegrees)
        {
            return angleInDegrees > -124 && angleInDegrees <= -102;
        }

        private bool IsAngleSouth(double angleInDegrees)
        {
            return angleInDegrees > -102 && angleInDegrees <= -78;
        }

        private bool IsAngleSouthSouthEast(double angleInDegrees)
        {
            return angleInDegrees > -78 && angleInDegrees <= -56;
        }

        private bool IsAngleSouthEast(double angleInDegrees)
        {
            return angleInDegrees > -56 && angleInDegrees <= -34;
        }

        private bool IsAngleEastSouthEast(double angleInDegrees)
        {
            return angleInDegrees > -34 && angleInDegrees <= -12;
        }

        /// <summary>
        /// Unit conversions used by the angle calculation and by ComputeVelocityRatioFromAngle.
        /// </summary>
        private double RadianToDegree(double angle)
        {
            return angle * (180.0 / Math.PI);
        }

        private double DegreeToRadian(double angle)
        {
            return (Math.PI / 180.0) * angle;
        }
    }
}
