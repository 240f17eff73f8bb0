using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Dranetia.Phoenix.UI.Core
{
    /// <summary>
    /// Animates a GridLength between From and To, and always yields a Star length.
    /// </summary>
    public class GridLengthAnimation : AnimationTimeline
    {
        /// <summary>
        /// Identifies the From dependency property.
        /// </summary>
        public static readonly DependencyProperty FromProperty = DependencyProperty.Register("From", typeof(GridLength), typeof(GridLengthAnimation));

        /// <summary>
        /// Identifies the To dependency property.
        /// </summary>
        public static readonly DependencyProperty ToProperty = DependencyProperty.Register("To", typeof(GridLength), typeof(GridLengthAnimation));

        public override Type TargetPropertyType => typeof (GridLength);

        public GridLength From
        {
            get { return (GridLength) GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        public GridLength To
        {
            get { return (GridLength) GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new GridLengthAnimation();
        }

        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock)
        {
            var animationFrom = ((GridLength) GetValue(FromProperty)).Value;
            // A From of exactly 1 means start from the destination value instead.
            if (animationFrom == 1)
            {
                animationFrom = ((GridLength) defaultDestinationValue).Value;
            }

            var animationTo = ((GridLength) GetValue(ToProperty)).Value;

            // For performance improvements, use the currentProgress value
            //   1) When expanding, uses the value directly
            //        eg. uses currentProgress
            //   2) When collapsing, the from value and the to value is switched, we switch back here.
            //        eg. uses 1- currentProgress
            if (animationFrom > animationTo)
            {
                return new GridLength((1 - animationClock.CurrentProgress.Value) * (animationFrom - animationTo) + animationTo, GridUnitType.Star);
            }

            return new GridLength((animationClock.CurrentProgress.Value) * (animationTo - animationFrom) + animationFrom, GridUnitType.Star);
        }
    }
}
