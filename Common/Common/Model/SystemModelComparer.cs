using System;
using System.Collections.Generic;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// Two sites are the same when their address (case ignored) and port match.
    /// </summary>
    public class SystemModelComparer : IEqualityComparer<SystemModel>
    {
        public bool Equals(SystemModel x, SystemModel y)
        {
            return ReferenceEquals(x, y) || (x != null && x.MatchesSite(y));
        }

        public int GetHashCode(SystemModel obj)
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(obj?.Address ?? string.Empty) ^ (obj?.Port ?? 0);
        }
    }
}
