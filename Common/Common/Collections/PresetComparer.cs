using System.Collections.Generic;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.Common.Collections
{
    /// <summary>
    /// Orders presets by their index, so the home preset (index 1) comes first.
    /// </summary>
    public class PresetComparer : IComparer<IPreset>
    {
        public int Compare(IPreset x, IPreset y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            return x.Index.CompareTo(y.Index);
        }
    }
}
