using System;
using System.Windows.Controls;
using Functional.Option;

namespace Dranetia.Phoenix.UI.Cell.Plugin
{
    /// <summary>
    /// The dock parameters a plugin last asked for, kept so they can be applied again.
    /// </summary>
    public struct DockInfo : IEquatable<DockInfo>
    {
        /// <summary>
        /// Empty is the default value, with every numeric field zero.
        /// </summary>
        public static readonly DockInfo Empty = default(DockInfo);

        public DockInfo(Option<Dock> anchorPosition, double percentage, int minWidthAndHeight, int maxWidthAndHeight)
        {
            AnchorPosition = anchorPosition;
            Percentage = percentage;
            MinWidthAndHeight = minWidthAndHeight;
            MaxWidthAndHeight = maxWidthAndHeight;
        }

        public Option<Dock> AnchorPosition { get; }

        public double Percentage { get; }

        public int MinWidthAndHeight { get; }

        public int MaxWidthAndHeight { get; }

        /// <summary>
        /// Anchors are compared by presence first, so two infos without an anchor are equal.
        /// Percentage uses double.Equals, so NaN equals NaN here.
        /// </summary>
        public bool Equals(DockInfo other)
        {
            return AnchorPosition.HasValue == other.AnchorPosition.HasValue
                   && (!AnchorPosition.HasValue || AnchorPosition.Value == other.AnchorPosition.Value)
                   && Percentage.Equals(other.Percentage)
                   && MinWidthAndHeight == other.MinWidthAndHeight
                   && MaxWidthAndHeight == other.MaxWidthAndHeight;
        }

        public override bool Equals(object obj)
        {
            return obj is DockInfo other && Equals(other);
        }

        public override int GetHashCode()
        {
            // The anchor is left out of the hash. This stays consistent with Equals, because infos
            // that are equal still hash alike.
            return Percentage.GetHashCode() ^ MinWidthAndHeight ^ (MaxWidthAndHeight << 8);
        }

        public static bool operator ==(DockInfo left, DockInfo right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DockInfo left, DockInfo right)
        {
            return !left.Equals(right);
        }
    }
}
