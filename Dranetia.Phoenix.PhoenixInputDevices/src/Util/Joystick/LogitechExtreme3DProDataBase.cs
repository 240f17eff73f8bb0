/*
 * Converts joystick axis readings into camera values for pan, tilt and zoom. X and Y are made
 * positive, clamped to 350, looked up in the response curve taken from PtzConfiguration, given
 * back their sign, and then scaled from the curve range -1000..1000 to the camera range by a
 * base-class helper. Z uses no curve: readings inside a fixed band around zero give the camera's
 * center, and others are rescaled in two steps. Each instance takes its ID from a static counter.
 */
using Dranetia.Phoenix.Common.Logging;
using System.Diagnostics.CodeAnalysis;

namespace Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", MessageId = "Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick")]
    public class LogitechExtreme3DProDataBase : JoystickDataBase
    {
        #region Constants
        private const int ZOOM_DEAD_ZONE = 100;
        /// <summary>
        /// Every axis reports -350..350, and this is also the largest index used in the response
        /// curve, so the curve array needs at least 351 entries.
        /// </summary>
        private const int MAX_CURVE_INDEX = 350;
        private const int CURVE_MINIMUM = -1000;
        private const int CURVE_MAXIMUM = 1000;
        #endregion

        #region Ivars
        private readonly PtzConfiguration _ptzConfiguration;
        private readonly int[] _responseCurve;
        /// <summary>
        /// Shared by all instances; each constructor takes the current value and then increments
        /// it, so IDs start at 0 and rise by one per instance.
        /// </summary>
        private static long IdCounter = 0;
        private readonly long _id;
        #endregion

        #region ContstructorsAndDestructors
        /// <summary>
        /// Takes the current response curve and dead zone (DefaultSlice); the base constructor ran
        /// before Slice was set, so the dead zone is worked out again here.
        /// </summary>
        public LogitechExtreme3DProDataBase()
        {
            _ptzConfiguration = PtzConfiguration.Instance;
            _responseCurve = _ptzConfiguration.PtzResponseCurve;
            _id = IdCounter++;
            Slice = DefaultSlice;
            DeadZone = DeadZoneRadius();
        }
        #endregion

        #region PublicProperties
        /// <summary>
        /// Read only in the constructor, so changing it affects only instances created afterwards.
        /// </summary>
        public static double DefaultSlice { get; set; } = DEFAULT_SLICE;

        public override double Slice { get; set; }

        public override long ID
        {
            get { return _id; }
        }

        public override int MinimumX
        {
            get { return -MAX_CURVE_INDEX; }
        }

        public override int MaximumX
        {
            get { return MAX_CURVE_INDEX; }
        }

        public override int MinimumY
        {
            get { return -MAX_CURVE_INDEX; }
        }

        public override int MaximumY
        {
            get { return MAX_CURVE_INDEX; }
        }

        public override int MinimumZ
        {
            get { return -MAX_CURVE_INDEX; }
        }

        public override int MaximumZ
        {
            get { return MAX_CURVE_INDEX; }
        }

        public override int MinimumU
        {
            get { return -MAX_CURVE_INDEX; }
        }

        public override int MaximumU
        {
            get { return MAX_CURVE_INDEX; }
        }

        public override bool HasU
        {
            get { return true; }
        }

        #endregion


        #region PublicMethods
        public override int MidPoint()
        {
            return 0;
        }

        public override int ConvertJoystickZValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            int returnValue;
            // Z strictly between -100 and 100 counts as centered; with a camera range of 0..1000,
            // Z = 50 gives (1000 + 0) / 2 = 500.
            if ((-ZOOM_DEAD_ZONE < Z) && (Z < ZOOM_DEAD_ZONE))
            {
                returnValue = (cameraMaximum + cameraMinimum) / 2;
            }
            else
            {
                // Two steps: the joystick range -350..350 is first mapped onto -1000..1000, and
                // that result is then mapped onto the camera range.
                returnValue = ConvertJoystickValueToCameraValue(Z, MinimumZ, MaximumZ, CURVE_MINIMUM, CURVE_MAXIMUM);
                returnValue = ConvertJoystickValueToCameraValue(returnValue, CURVE_MINIMUM, CURVE_MAXIMUM, cameraMinimum, cameraMaximum);
            }
            return returnValue;
        }

        public override int ConvertJoystickXValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            int returnValue = this.FilteredX;

            // MidPoint is 0, so only a reading of exactly zero skips the curve and gives the
            // center.
            if (returnValue != MidPoint())
            {
                int sign = 1;
                if (returnValue < 0)
                {
                    sign = -1;
                    returnValue = -returnValue;
                }

                // Clamping keeps the index inside the curve array. For example, -400 becomes 400,
                // is logged as -400 and is then clamped to 350.
                if (returnValue > MAX_CURVE_INDEX)
                {
                    Log.DebugFormat2("Warning: x out of range (abs({0}) > {1})", returnValue * sign, MAX_CURVE_INDEX);
                    returnValue = MAX_CURVE_INDEX;
                }
                // Indexing by the absolute value and then applying the sign gives a curve that is
                // symmetric about zero: -100 gives -curve[100].
                returnValue = sign * this._responseCurve[returnValue];

                returnValue = ConvertJoystickValueToCameraValueAndFilterOutDeadzone(returnValue, CURVE_MINIMUM, CURVE_MAXIMUM, cameraMinimum, cameraMaximum);
            }
            else
            {
                // Integer division truncates toward zero: 0..255 gives 127, and -100..100 gives 0.
                returnValue = (cameraMaximum + cameraMinimum) / 2;
            }
            return returnValue;
        }

        public override int ConvertJoystickYValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            int returnValue = this.FilteredY;

            if (returnValue != MidPoint())
            {
                // The sign is the reverse of X, so Y's direction is inverted: FilteredY = 100
                // gives -curve[100], and -100 gives +curve[100].
                int sign = -1;
                if (returnValue < 0)
                {
                    sign = 1;
                    returnValue = -returnValue;
                }
                if (returnValue > MAX_CURVE_INDEX)
                {
                    Log.DebugFormat2("Warning: y out of range (abs({0}) > {1})\n", returnValue * sign, MAX_CURVE_INDEX);
                    returnValue = MAX_CURVE_INDEX;
                }

                // The magnitude was clamped just above to at most 350, so this index stays inside
                // the curve.
                returnValue = sign * this._responseCurve[returnValue];

                returnValue = ConvertJoystickValueToCameraValueAndFilterOutDeadzone(returnValue, CURVE_MINIMUM, CURVE_MAXIMUM, cameraMinimum, cameraMaximum);
            }
            else
            {
                returnValue = (cameraMaximum + cameraMinimum) / 2;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns false for any object that is not this type or a type derived from it; otherwise
        /// the base class decides.
        /// </summary>
        public override bool Equals(IJoystickData other)
        {
            LogitechExtreme3DProDataBase eo = other as LogitechExtreme3DProDataBase;
            if (eo == null)
            {
                return false;
            }

            return base.Equals(other);
        }
        #endregion

        #region PublicEvents
        #endregion

        #region PublicAttributes
        #endregion

        #region ProtectedProperties
        #endregion

        #region ProtectedMethods
        #endregion

        #region ProtectedAttributes
        #endregion

        #region PrivateProperties
        #endregion

        #region PrivateMethods
        #endregion

        #region PrivateAttributes
        #endregion
    }
}
