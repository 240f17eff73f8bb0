namespace Dranetia.Phoenix.Interfaces.Units
{
    /// <summary>
    /// A range of values.
    /// </summary>
    public interface ILimit
    {
        double Minimum { get; }

        double Maximum { get; }
    }
}
