/*
 * Describes a recorded clip: its time span, type, framerate and encoding, together with the
 * Serenity clip and data source it comes from.
 */
using System;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Models
{
    /// <summary>
    /// Clips compare by value through IEquatable, which lets collections and lookups find a
    /// matching clip.
    /// </summary>
    public interface IClipModel : IEquatable<IClipModel>
    {
        DateTime StartTime { get; }
        DateTime EndTime { get; }
        ClipType ClipType { get; }
        RecordFramerate Framerate { get; }

        ISerClip SerClip { get; }
        ISerDataSource SerDataSource { get; }
        string DataEncodingID { get; }
    }
}
