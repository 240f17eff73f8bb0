using System;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A product version such as "3.4" or "3.4.1.200", as the installer records it.
    /// </summary>
    public struct DranetiaVersion
    {
        public DranetiaVersion(string version)
        {
            var parsed = Version.Parse(version.Trim());
            Major = parsed.Major;
            Minor = parsed.Minor;
        }

        public int Major { get; }

        public int Minor { get; }

        public override string ToString() => $"{Major}.{Minor}";
    }
}
