namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// The category of a situation type, named by the first part of the type ("hardware/..." is
    /// HARDWARE).
    /// </summary>
    public enum SituationType
    {
        UNKNOWN,
        ADMIN,
        ANALYTIC,
        HARDWARE,
        CUSTOM,
        EXTERNAL,
        SYSTEM
    }
}
